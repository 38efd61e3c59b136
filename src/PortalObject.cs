/*
 * Drives a portal's visuals from two reactive flags. While the inherited isActive is true, a
 * coroutine pulses the scale of the inner pair of images and an interval stream spins the outer
 * images one way and the inner pair the other way; when isActive turns false, both stop. The
 * isOpen flag scales the two main images to 1 or 0.7, swaps their sprites, and fades images 2 and
 * 3 in or out, and opening also plays a sound. Subscriptions end when the object is disabled, and
 * disabling also stops the animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class PortalObject : WorldObject
{
    
    [Header("Портал")] 
    public CircleCollider2D collider;
    
    [Header("Состояния")]
    public BoolReactiveProperty isOpen;
    
    [Header("Анимация")]
    public List<Image> imagePortalList;
    public List<Image> imagePortal2List;
    
    [Header("Ресурсы")] 
    public List<Sprite> portalSpriteList1;
    public List<Sprite> portalSpriteList2;

    /// <summary>
    /// Holds the interval subscription, so StopAnimation can cancel the spinning without disabling
    /// the object.
    /// </summary>
    private CompositeDisposable disAnima;
    private CompositeDisposable disInkAnima;
    private List<Sequence> inkSeqList;

    /// <summary>
    /// The subscriptions use TakeUntilDisable, so each enable adds a fresh set without stacking. A
    /// reactive property pushes its current value on subscribe, so the current states are applied
    /// at once.
    /// </summary>
    private void OnEnable()
    {
        disAnima = new CompositeDisposable();
        disInkAnima = new CompositeDisposable();
        
        //Anima
        isActive.TakeUntilDisable(this).Subscribe(b =>
        {
            if (b)
            {
                Animation();
            }
            else
            {
                StopAnimation();
            }
        });
        
        //isOpen
        isOpen.TakeUntilDisable(this).Subscribe(b =>
        {
            //Clear ink anima
            if (b)
            {
                // Opening disposes anything held in disInkAnima.
                disInkAnima.Clear();
                
                //Anima
                float animaTime = 1f;
                VSound.Play("new/fx_portal",false,true,true);
                
                imagePortalList[0].transform.DOScale(1f, animaTime);
                imagePortalList[1].transform.DOScale(1f, animaTime);
            }
            else
            {
                //Anima
                float animaTime = 0.5f;
                
                imagePortalList[0].transform.DOScale(0.7f, animaTime);
                imagePortalList[1].transform.DOScale(0.7f, animaTime);
            }

            // Index 1 is the open sprite and index 0 the closed one, so each sprite list needs two
            // entries and imagePortalList needs at least four images.
            imagePortalList[0].sprite = portalSpriteList1[b ? 1 : 0];
            imagePortalList[1].sprite = portalSpriteList2[b ? 1 : 0];
            
            // Opening fades images 2 and 3 in over 2 s, and closing hides them within 0.1 s.
            imagePortalList[2].DOFade(b ? 1f : 0f,b? 2f : 0.1f);
            imagePortalList[3].DOFade(b ? 1f : 0f,b? 2f : 0.1f);

        });
    }
    

    public override void Activate()
    {
        base.Activate();
    }

    public override void ResetObject()
    {
        base.ResetObject();
    }

    #region Animation

    /// <summary>
    /// StartWith(0) fires the first spin at once instead of after 0.5 s. Each tick rotates by a
    /// random 6 to 12 degrees, relative to the current angle, over exactly one tick, so the linear
    /// tweens chain into continuous turning. The outer images turn toward -z, each by its own
    /// angle, and the inner pair share one angle toward +z. For example, 9 degrees per 0.5 s is 18
    /// degrees per second.
    /// </summary>
    public void Animation()
    {
        float timeAnima = 0.5f;
        
        // The coroutine is started by name so that StopCoroutine("AnimationPortal") can stop it.
        StartCoroutine("AnimationPortal");

        Observable.Interval(TimeSpan.FromSeconds(timeAnima)).TakeUntilDisable(this).StartWith(0).Subscribe(_ =>
        {
            for (int i = 0; i < imagePortalList.Count; i++)
            {
                imagePortalList[i].transform.DOLocalRotate(Vector3.back * UnityEngine.Random.Range(6f, 12f), timeAnima).SetRelative().SetEase(Ease.Linear);
            }
            
            float rotation = UnityEngine.Random.Range(6f, 12f);
            
            imagePortal2List[0].transform.DOLocalRotate(Vector3.forward * rotation, timeAnima).SetRelative().SetEase(Ease.Linear);
            imagePortal2List[1].transform.DOLocalRotate(Vector3.forward * rotation, timeAnima).SetRelative().SetEase(Ease.Linear);
            
        }).AddTo(disAnima);
    }

    /// <summary>
    /// Runs while isActive holds, checked once per pass. Each inner image alternates: above scale 1
    /// it tweens to a random 0.8 to 1, otherwise to 1 to 1.2. For example, a scale of 1.1 shrinks
    /// to about 0.9, then grows again. Both images share one random duration of 0.5 to 1 s, and the
    /// wait uses that same duration, so the next target starts as the previous tween ends.
    /// </summary>
    IEnumerator AnimationPortal()
    {
        while (isActive.Value)
        {
            float time = UnityEngine.Random.Range(0.5f, 1f);
            float scale = 0;
            
            if (imagePortal2List[0].transform.localScale.x >1)
            { 
                scale = UnityEngine.Random.Range(0.8f, 1f);
            }
            else
            {
                scale = UnityEngine.Random.Range(1f, 1.2f);
            }
            
            imagePortal2List[0].transform.DOScale(scale, time).SetEase(Ease.InOutSine);
            
            if (imagePortal2List[1].transform.localScale.x > 1)
            { 
                scale = UnityEngine.Random.Range(0.8f, 1f);
            }
            else
            {
                scale = UnityEngine.Random.Range(1f, 1.2f);
            }
            
            imagePortal2List[1].transform.DOScale(scale, time).SetEase(Ease.InOutSine);
            
            yield return new WaitForSeconds(time);
        }
    }
    
    /// <summary>
    /// Stops the coroutine and disposes the interval, but tweens already running are not killed and
    /// finish on their own.
    /// </summary>
    public void StopAnimation()
    {
        StopCoroutine("AnimationPortal");
        disAnima.Clear();
    }


    #endregion

    /// <summary>
    /// The reactive subscriptions end through TakeUntilDisable, so only the animation needs
    /// stopping here.
    /// </summary>
    private void OnDisable()
    {
        StopAnimation();
    }
    
    
}
