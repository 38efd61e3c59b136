/*
 * Runs a menu scene with three screens held in screenCanvasGroup, where index 0 acts as the start
 * screen and index 1 as the level-choice screen. Awake sets the static instance, initializes
 * Setting.Inst, wires every button and property stream in rxSubscribe, and starts looping music
 * only if it is not already playing. Clicks, the level page arrows and the Escape key in Update
 * all go through changeScreen and MoveLevelRect. These fade or slide canvas groups, swap particle
 * objects and animator states, and save the current level page in PlayerPrefs under "page".
 * ShowLevels compares saved level times with per-level thresholds to choose a star sprite for each
 * unlocked level button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UniRx;
using DG.Tweening;
using UniRx.Triggers;
using UnityEngine.SceneManagement;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Assigned in every Awake, so it points to the most recently awakened Game.
    /// </summary>
    public static Game instance;

    /// <summary>
    /// When true, "play" calls LoadScreen.Load directly instead of opening screen 1.
    /// </summary>
    public bool isNotChoose;
    [Header("Настройки")]
    public bool isGameScene = true;

    [Header("Экраны")]
    public List<CanvasGroup> screenCanvasGroup;
    public RectTransform mainCanvasRect;

    /// <summary>
    /// Indexed in parallel with Setting.Inst.ds.levelDataList and Setting.Inst.db.levelList in
    /// ShowLevels, so both lists need at least as many entries as this one.
    /// </summary>
    public List<Transform> levelList;
    [Header("Уровни")]
    public int countLevelPage = 2;
    public int countLevelsInPage = 12;
    /// <summary>
    /// Page n is shown by moving mainLevelRect to x = -n * widthPage, so with 720, page 1 sits at
    /// -720.
    /// </summary>
    public float widthPage = 720;
    /// <summary>
    /// Only changes after the initial value animate the page; see the Skip(1) subscription.
    /// </summary>
    public IntReactiveProperty levelPage;
    public Button leftBtn;
    public Button rightBtn;
    public RectTransform mainLevelRect;

    [Header("Состояния")]
    public BoolReactiveProperty isSetting;

    [Header("Партиклы")]
    public GameObject particleObjStart;
    public GameObject particleObjLevel;


    /// <summary>
    /// Time.timeScale is reset so time runs at normal speed here even if another scene changed it.
    /// </summary>
    void Awake()
    {
        instance = this;

        Setting.Inst.Init();
        rxSubscribe();

        Time.timeScale = 1;

        // The music check stops a second copy from starting when the scene loads again while music
        // continues.
        if (!VSound.IsPlaying("new/play_music"))
        {
            var source = VSound.Play("new/play_music", true, true, false);
            source.isMusic = true;
        }

        VUIAnimator.SetDefault("start");
        VUIAnimator.SetState("start", 1);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void rxSubscribe()
    {
        // Holds only the cheat timer subscription, so cd.Clear on pointer up cancels a hold that
        // has not lasted 5 seconds.
        CompositeDisposable cd = new CompositeDisposable();

        if (GameObject.Find("cheatBtn"))
        {
            var image = GameObject.Find("cheatBtn").GetComponent<Image>();
            // Holding cheatBtn for 5 seconds runs OnLockAllItem. Releasing it clears cd, which
            // disposes the pending timer, so a shorter hold does nothing.
            image.OnPointerDownAsObservable().Subscribe((_) => Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe((__) =>
            {
                Setting.Inst.OnLockAllItem();
            })
                .AddTo(cd))
                .AddTo(this);
            image.OnPointerUpAsObservable().Subscribe((_) =>
            {
                cd.Clear();
            })
                .AddTo(this);
        }

        // Either loads straight away or cross-fades from screen 0 to screen 1, depending on
        // isNotChoose.
        VButton.onClick.Where(x => x.nameObject == "play").Subscribe((_) =>
        {
            if (isNotChoose)
                LoadScreen.Load();
            else
                changeScreen(screenCanvasGroup[1], screenCanvasGroup[0], 1);
        }).AddTo(this);

        VButton.onClick.Where(x => x.nameObject == "more").Subscribe((_) =>
        {
            Analytics.CustomEvent("more_games");
            Application.OpenURL("market://search?q=pub:" + Setting.Inst.ab.GetAccounts().value[1]);
        }).AddTo(this);

        VButton.onClick.Where(x => x.nameObject == "policy").Subscribe((_) =>
        {
            Application.OpenURL(Setting.Inst.ab.GetAccounts().value[4]);
        }).AddTo(this);

        VButton.onClick.Where(x => x.nameObject == "back_choose").Subscribe((_) =>
        {
            changeScreen(screenCanvasGroup[0], screenCanvasGroup[1] ,1);
        }).AddTo(this);

        VButton.onClick.Where(x => x.nameObject == "back_play").Subscribe((_) =>
        {
            changeScreen(screenCanvasGroup[0], screenCanvasGroup[2], 1);
        }).AddTo(this);

        // Stores the chosen id first. Outside the game scene it then fades to screen 2; inside it
        // plays a click and loads after a 0.1 s delay.
        VButtonLock.onClickLockButton.Where(x => x.nameObject == "choose").Subscribe((x) =>
        {
            Setting.Inst.gb.choose = x.id;
            if (!isGameScene)
                changeScreen(screenCanvasGroup[2], screenCanvasGroup[1], 1);
            else
            {
                VSound.Click();
                Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe((_) =>
                {
                    LoadScreen.Load();
                });
            }
        }).AddTo(this);

        VButton.onClick.Where(x => x.nameObject == "setting").Subscribe((_) =>
        {
            isSetting.Value = !isSetting.Value;
            VSound.Play(isSetting.Value ? VSound.TAP_CLIP_NAME : "back", false, true, true);
        }).AddTo(this);

        leftBtn.OnPointerClickAsObservable().Subscribe((_) =>
        {
            // The clamp keeps the page within 0..countLevelPage-1. With 2 pages, pressing left on
            // page 0 sets 0 again, and ReactiveProperty does not re-emit an equal value, so
            // nothing moves.
            levelPage.Value = Mathf.Clamp(levelPage.Value - 1, 0, countLevelPage - 1);
        }).AddTo(this);

        rightBtn.OnPointerClickAsObservable().Subscribe((_) =>
        {
            levelPage.Value = Mathf.Clamp(levelPage.Value + 1, 0, countLevelPage - 1);
        }).AddTo(this);

        // Skip(1) drops the value replayed on subscribe. Restoring the saved page on the next line
        // therefore animates over 0.3 s only when it differs from the current value.
        levelPage.Skip(1).Subscribe((x) =>
        {
            MoveLevelRect(levelPage.Value, 0.3f);
        }).AddTo(this);
        levelPage.Value = PlayerPrefs.GetInt("page", 0);

        
        // The current value is delivered on subscribe, so the "setting" animator state matches
        // isSetting from the start. TakeUntilDisable ends the subscription when this object is
        // disabled.
        isSetting.TakeUntilDisable(this).Subscribe((b) =>
        {
            VUIAnimator.SetState("setting", b ? 1 : 0);
        }).AddTo(this);
    }

    /// <summary>
    /// Both groups stay non-interactable until the transition ends. Mode 0 switches instantly, mode
    /// 1 cross-fades over 0.3 s and mode 2 slides over 0.3 s; other modes leave them
    /// non-interactable. Update checks interactable, so Escape is ignored mid-transition.
    /// </summary>
    public void changeScreen(CanvasGroup show, CanvasGroup hide, int mode = 0)
    {
        Ads.AdmobController.SceneLoading();
        hide.interactable = false;
        show.interactable = false;
        show.alpha = 1;

        switch (mode)
        {
            case 0:
                hide.gameObject.SetActive(false);
                show.gameObject.SetActive(true);
                hide.interactable = true;
                show.interactable = true;
                break;
            case 1:
                show.alpha = 0;
                show.gameObject.SetActive(true);
                show.DOFade(1, 0.3f);
                hide.DOFade(0, 0.3f);
                Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe((_) =>
                {
                    hide.gameObject.SetActive(false);
                    hide.interactable = true;
                    show.interactable = true;
                });
                break;
            case 2:
                // isFirst is true when show comes later in the list than hide. For example, with
                // show at index 2 and hide at index 1, show starts one canvas width to the right
                // while hide slides left; otherwise both directions flip.
                bool isFirst = screenCanvasGroup.FindIndex(x => x == show) > screenCanvasGroup.FindIndex(x => x == hide);
                show.transform.localPosition = new Vector3(mainCanvasRect.rect.width * (isFirst ? 1 : -1), 0);
                show.gameObject.SetActive(true);
                show.transform.DOLocalMoveX(0, 0.3f);
                hide.transform.DOLocalMoveX(-mainCanvasRect.rect.width * (isFirst ? 1: -1), 0.3f);
                Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe((_) =>
                {
                    hide.gameObject.SetActive(false);
                    // Resetting hide's position lets it appear centred when it is shown again
                    // later.
                    hide.transform.localPosition = Vector3.zero;
                    hide.interactable = true;
                    show.interactable = true;
                });
                break;
            default:
                break;
        }

        // The animator is reset at once and set after 0.3 s, matching the fade duration.
        if (show == screenCanvasGroup[0])
        {
            particleObjLevel.SetActive(false);
            particleObjStart.SetActive(true);
            VUIAnimator.SetDefault("start");
            Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe((_) =>
            {
                VUIAnimator.SetState("start", 1);
            });
        }

        if (show == screenCanvasGroup[1])
        {
            particleObjStart.SetActive(false);
            particleObjLevel.SetActive(true);
            VUIAnimator.SetDefault("choose");
            // Entering level choice always closes the settings panel and resets its animator.
            isSetting.Value = false;
            VUIAnimator.SetDefault("setting");
            Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe((_) =>
            {
                VUIAnimator.SetState("choose", 1);
            });

            ShowLevels();
            // A duration of 0 snaps straight to the saved page instead of animating.
            MoveLevelRect(PlayerPrefs.GetInt("page", 0), 0);
        }
        
    }

    /// <summary>
    /// Locked levels lose raycast hits and hide their label. Unlocked ones show the number i + 1
    /// and a star sprite.
    /// </summary>
    void ShowLevels()
    {
        for (int i = 0; i < levelList.Count; i++)
        {
            var text = levelList[i].GetComponentInChildren<Text>();
            var image = levelList[i].GetComponent<Image>();
            if (Setting.Inst.ds.levelDataList[i].isLock)
            {
                image.raycastTarget = false;
                if (text != null)
                    text.gameObject.SetActive(false);
            }
            else
            {
                image.raycastTarget = true;
                if (text != null)
                {
                    text.gameObject.SetActive(true);
                    text.text = (i + 1).ToString();
                    var img = text.transform.GetComponentInChildren<Image>();
                    // A negative time or one above timeStar[2] gives star sprite 0. Otherwise the
                    // three checks run in order, each later one overwriting. For example, with
                    // timeStar {30, 60, 90} and time 45, the result is sprite 1, then sprite 2,
                    // and it stays 2 because 45 is not below 30.
                    if (Setting.Inst.ds.levelDataList[i].time < 0 || Setting.Inst.ds.levelDataList[i].time > Setting.Inst.db.levelList[i].timeStar[2])
                    {
                        img.sprite = Setting.Inst.db.GetSprite("star", 0);
                    }
                    else
                    {
                        if (Setting.Inst.ds.levelDataList[i].time < Setting.Inst.db.levelList[i].timeStar[2])
                        {
                            img.sprite = Setting.Inst.db.GetSprite("star", 1);
                        }
                        if (Setting.Inst.ds.levelDataList[i].time < Setting.Inst.db.levelList[i].timeStar[1])
                        {
                            img.sprite = Setting.Inst.db.GetSprite("star", 2);
                        }
                        if (Setting.Inst.ds.levelDataList[i].time < Setting.Inst.db.levelList[i].timeStar[0])
                        {
                            img.sprite = Setting.Inst.db.GetSprite("star", 3);
                        }
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Saves the page, animates to it and disables the arrow at each end. With countLevelPage 2 and
    /// value 1, the right arrow is disabled.
    /// </summary>
    public void MoveLevelRect(int value, float timeAnimation)
    {
        PlayerPrefs.SetInt("page", value);
        mainLevelRect.DOLocalMoveX(-value * widthPage, timeAnimation);
        leftBtn.interactable = value != 0;
        rightBtn.interactable = value != (countLevelPage-1);
        
    }

    /// <summary>
    /// Editor-only context action that wipes all PlayerPrefs, including the saved page.
    /// </summary>
    [ContextMenu("Очистить Prefs")]
    void deletePrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    public void btnShowAds()
    {
        VSound.Click();
        
        VAdsPopup.Init(0, Setting.Inst.db.coinForAds, 0, 0);

        // Take(1) credits coinForAds at most once per popup and saves progress. The subscription
        // is tied to VAdsPopup.disPopup.
        VAdsPopup.eventOk.Take(1).Subscribe((_) =>
        {
            Setting.Inst.COIN.Value += Setting.Inst.db.coinForAds;
            Setting.Inst.SaveProgress();
        })
            .AddTo(VAdsPopup.disPopup);
    }

    /// <summary>
    /// On the start screen Escape quits. Otherwise it fades from screen 1 or 2 back to the start
    /// screen, but only when that screen is active and interactable.
    /// </summary>
    void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (screenCanvasGroup[0].gameObject.activeSelf)
                Application.Quit();
            if(!screenCanvasGroup[0].gameObject.activeSelf && screenCanvasGroup[1].gameObject.activeSelf && screenCanvasGroup[1].interactable)
            {
                VSound.Click();
                changeScreen(screenCanvasGroup[0], screenCanvasGroup[1], 1);
            }

            if (!screenCanvasGroup[0].gameObject.activeSelf && screenCanvasGroup[2].gameObject.activeSelf && screenCanvasGroup[2].interactable)
            {
                VSound.Click();
                changeScreen(screenCanvasGroup[0], screenCanvasGroup[2], 1);
            }
        }
    }
}
