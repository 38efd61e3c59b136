/*
 * Shows a short on-screen message. Any code pushes a string into the static showEvent subject, and
 * every enabled toast subscribes to it, fades its canvas group in over 0.2 s, then fades it out
 * after showTime. The fades and the timer ignore time scale, so toasts still appear while the game
 * is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.Advertisements;
using UniRx;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using Random = UnityEngine.Random;

public class VToast : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Text uiText;

    private CompositeDisposable disTimer;
    
    public static Subject<string> showEvent = new Subject<string>();
    
    public float showTime = 1.0f;
    float animaTime = 0.2f;


    private void OnEnable()
    {
        if (canvasGroup == null)
            canvasGroup = GetComponent<CanvasGroup>();

        canvasGroup.alpha = 0;
        
        if(disTimer == null)
            disTimer = new CompositeDisposable();
        
        if (uiText == null)
            uiText = GetComponentInChildren<Text>();
        
        showEvent.TakeUntilDisable(this).Subscribe(Show);
    }

    /// <summary>
    /// Clearing disTimer cancels any pending fade-out, so each new message stays visible for a full
    /// showTime counted from its own arrival.
    /// </summary>
    void Show(string msg)
    {
        disTimer.Clear();
        
        uiText.text = msg;
        canvasGroup.DOFade(1, animaTime).SetUpdate(true);

        Observable.Timer(TimeSpan.FromSeconds(showTime),Scheduler.MainThreadIgnoreTimeScale).TakeUntilDisable(this).Subscribe(_ =>
        {
           canvasGroup.DOFade(0, animaTime).SetUpdate(true);
        }).AddTo(disTimer);
    }
}
