/*
 * Shows a paused confirmation popup whose message depends on the popup type, and reports a
 * confirmation through the shared static eventOk subject. Init finds the scene instance and calls
 * init, which saves and zeroes timeScale, drops earlier subscriptions and subscribes a handler
 * that hides the popup on eventOk. The No button, Escape or a confirmation deactivates the object,
 * and OnDisable then restores the saved timeScale. For the ad types, btnYes waits for the first
 * result pushed into getResult by the rewarded video call.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;
using UniRx;

public class VAdsPopup : MonoBehaviour
{
	public bool isScene;
	public Text messageText;
	[HideInInspector]
	public int typePopup;

	public static Subject<bool> eventOk = new Subject<bool> ();
	public static CompositeDisposable disPopup = new CompositeDisposable();

	ISubject<Ads.ShowResult> getResult = new Subject<Ads.ShowResult> ();
	ISubject<ShowResult> getResultUnity = new Subject<ShowResult> ();

	float timeScaleTemp;

	public static void Init(int num = 3, int reward = 0, int cost = 0, int coin = 0)
	{
		// FindObjectsOfTypeAll also returns inactive objects and assets, so the scene name filter
		// keeps only instances that live in a scene.
		var vads = Resources.FindObjectsOfTypeAll<VAdsPopup> ().FirstOrDefault(x => x.gameObject.scene.name != null);

		if (vads != null)
			vads.init(num, reward, cost, coin);
		else
			Debug.LogError ("Не могу найти popup с рекламой");
	}

	public void init(int num, int reward, int cost, int coin)
	{		
		// Saved here so that OnDisable can restore it.
		timeScaleTemp = Time.timeScale;
		Time.timeScale = 0;
		// Disposes the hide handler and any pending ad result handler from an earlier showing, so
		// they do not stack.
		disPopup.Clear ();

		gameObject.SetActive (true);
		typePopup = num;

		eventOk.Subscribe(_ => { gameObject.SetActive(false); }).AddTo(disPopup);


		bool rus = Application.systemLanguage == SystemLanguage.Russian;

		if(num == 0)
			messageText.text = (rus ? "Посмотреть рекламу и получить <b>" + reward + "</b> монет?" : "View ads and get <b>" + reward + "</b> coins?");

		// Example: cost 150 and coin 100 show 50 missing coins.
		if(num == 1)
			messageText.text = (rus ? "Не хватает <b>" + (cost - coin) + "</b> монет.\nПосмотреть рекламу и получить <b>" + reward + "</b> монет?" : "Not enough <b>" + (cost - coin) + "</b> coins.\nView ads and get <b>" + reward + "</b> coins?");
		
		if(num == 2)
			messageText.text = (rus ? "Купить выбранный элемент за <b>" + cost + "</b> монет?" : "Buy the selected item for <b>" + cost + "</b> coins?");

		if(num == 3)
			messageText.text = (rus ? "Открыть следующий уровень за просмотр рекламы?" : "Open next level for viewing ads?");
	}

	/// <summary>
	/// Runs however the popup is closed, so the game is always unpaused on close.
	/// </summary>
	void OnDisable()
	{
		Time.timeScale = timeScaleTemp;
		gameObject.SetActive (false);
	}

	public void btnNo()
	{
		VSound.Click ();
		gameObject.SetActive (false);
	}

	public void btnYes()
	{
		VSound.Click ();
		// A purchase with coins confirms at once; the ad types confirm when the ad has finished.
		if (typePopup == 2)
		{
			eventOk.OnNext (true);
			return;
		}
		// Only the first result is handled; anything but Finished shows a toast and leaves the
		// popup open.
		getResult.Take (1).Subscribe (result =>
		{
			if (result == Ads.ShowResult.Finished)
				eventOk.OnNext (true);
			else
				VToast.showEvent.OnNext (LanguageController.GetString ("unity_failed"));
		}).AddTo (disPopup);
		Ads.AdmobController.ShowRewardedVideo (getResult);
	}

	void show_ads_test()
	{
		GameObject go = new GameObject ();
		go.AddComponent<Canvas> ();
		go.GetComponent<Canvas> ().renderMode = RenderMode.ScreenSpaceOverlay;	

		GameObject img = new GameObject ();
		img.transform.SetParent (go.transform);
		img.AddComponent<Image> ();
		img.GetComponent<RectTransform> ().anchorMin = Vector2.zero;
		img.GetComponent<RectTransform> ().anchorMax = Vector2.one;
		img.transform.localPosition = Vector3.zero;

		img.GetComponent<Image> ().color = new Color (0, 0, 0, 0.9f);

		GameObject tg = new GameObject ();
		tg.transform.SetParent (go.transform);
		tg.AddComponent<Text> ();
		tg.transform.localScale = Vector3.one;
		tg.transform.localPosition = Vector3.zero;
		tg.GetComponent<RectTransform> ().anchorMin = Vector2.zero;
		tg.GetComponent<RectTransform> ().anchorMax = Vector2.one;
		tg.GetComponent<Text> ().font = Resources.GetBuiltinResource<Font> ("Arial.ttf");
		tg.GetComponent<Text> ().text = "ADS SHOW"; 
		tg.GetComponent<Text> ().fontSize = 50;
		tg.GetComponent<Text> ().color = Color.green;
		tg.GetComponent<Text> ().alignment = TextAnchor.MiddleCenter;

		// This uses a scheduler that ignores timeScale, so the overlay is still removed after one
		// second while the game is paused.
		Observable.Timer (TimeSpan.FromSeconds (1), Scheduler.MainThreadIgnoreTimeScale).Subscribe (_ => { Destroy (go); });
	}

	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape))
			gameObject.SetActive (false);
	}
}
