/*
 * Runs the idle animations and pickup effects of a collectible world object. On each enable a
 * fresh disposable container is made and the inherited isActive property is watched: true starts
 * Animation and false calls StopAnimation. Animation starts a wing-flap coroutine plus one extra
 * motion chosen by id (a head bob for 0, a whole-image swing for 1), driven by UniRx intervals and
 * DOTween tweens whose subscriptions go into disAnima so they can be cancelled together. Activate
 * shows the ink effect, reports the object on Level.collectEvent, hides the image and plays a
 * pickup sound, and ResetObject shows the image again.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class CollectObject : WorldObject
{
    [Header ("Собирать")]
    public CapsuleCollider2D collider;
    public int id;
    public GameObject inkEffectObj;

    [Header ("Ресурсы")]
    public Image headImage;
    public Image wingLeftImage;
    public Image wingRightImage;

    CompositeDisposable disAnima;

    float swingAngle;

    private void OnEnable()
    {
        // A new container on every enable; the interval subscriptions that Animation adds land
        // here, while the isActive subscription itself ends through TakeUntilDisable.
        disAnima = new CompositeDisposable();

        isActive.TakeUntilDisable(this).Subscribe(b => {
            if (b)
            {
                Animation();
            }
            else
            {
                StopAnimation(); 
            }
        });
    }

    public override void Activate()
    {
        base.Activate();

        inkEffectObj.SetActive(true);
        Level.collectEvent.OnNext(gameObject);

        // The image stays hidden after pickup until ResetObject re-enables it.
        image.gameObject.SetActive(false);

        VSound.VAudioSource source = VSound.Play("new/fx_pickup");
        // Pitch is randomised between 0.8 and 1.2; Play may hand back a reused source, and that
        // source keeps this pitch.
        source.source.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
    }

    public override void ResetObject()
    {
        image.gameObject.SetActive(true);

        base.ResetObject();
    }

    public void Animation()
    {
        float timeAnima = 1;

        StartCoroutine("AnimationFairy");

        if (id == 0)
        {
            headImage.transform.localPosition = Vector3.zero;
            // StartWith(0) makes the first move happen at once, and Delay shifts every tick by a
            // random 0 to 0.5 s, giving each object its own phase.
            Observable.Interval(System.TimeSpan.FromSeconds(timeAnima)).TakeUntilDisable(gameObject).StartWith(0).Delay(System.TimeSpan.FromSeconds(UnityEngine.Random.value / 2)).Subscribe(_ =>
            {
                // Alternates direction: if the head sits above -5 it heads for [-15, -5],
                // otherwise for [-5, 10]. From y 0 it might go to -10; on the next tick -10 is not
                // above -5, so it rises again. Each tween lasts as long as the 1 s interval.
                float tempPos = headImage.transform.localPosition.y > -5 ? UnityEngine.Random.Range(-15f, -5f) : UnityEngine.Random.Range(-5f, 10f);
                headImage.transform.DOLocalMoveY(tempPos, timeAnima).SetEase(Ease.InOutSine);
                headImage.transform.DOLocalMoveX(UnityEngine.Random.Range(-5f, 5f), timeAnima).SetEase(Ease.InOutSine);
            }).AddTo(disAnima);
        }
        if (id == 1)
        {
            // Amplitude is 10 to 30 degrees with a random sign, and the image starts at +angle.
            swingAngle = UnityEngine.Random.Range(10f, 30f) * (UnityEngine.Random.value < 0.5f ? 1f : -1f);
            image.transform.localRotation = Quaternion.Euler(Vector3.forward * swingAngle);
            Observable.Interval(System.TimeSpan.FromSeconds(timeAnima * 2)).TakeUntilDisable(gameObject).StartWith(0).Delay(System.TimeSpan.FromSeconds(UnityEngine.Random.value / 2)).Subscribe(_ =>
            {
                // Each 2 s tick turns to -angle over 1 s and yoyos back over 1 s, so the swing
                // fills the period.
                image.transform.DOLocalRotate(Vector3.back * swingAngle, timeAnima).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
            }).AddTo(disAnima);
        }
    }

    IEnumerator AnimationFairy()
    {
        while (isActive.Value)
        {
            float timeAnima = UnityEngine.Random.Range(0.25f, 0.35f);
            float rotationRandom = 0;

            // eulerAngles.z lies in [0, 360), so (0, 180) means a positive tilt. A wing at +22
            // gets a negative target; after reaching -30 it reads 330, which is outside that
            // range, so the next target is positive again.
            if (wingRightImage.transform.localRotation.eulerAngles.z > 0 && wingRightImage.transform.localRotation.eulerAngles.z < 180)
                rotationRandom = UnityEngine.Random.Range(-40f, -20f);
            else
                rotationRandom = UnityEngine.Random.Range(20f, 25f);

            wingRightImage.transform.DOLocalRotate(Vector3.forward * rotationRandom, timeAnima).SetEase(rotationRandom < 0 ? Ease.InOutQuad : Ease.OutQuad);
            // The left wing gets the mirrored angle of the right one. The wait below matches the
            // tween time, so flaps chain back to back until isActive turns false.
            wingLeftImage.transform.DOLocalRotate(Vector3.back * rotationRandom, timeAnima).SetEase(rotationRandom < 0 ? Ease.InOutQuad : Ease.OutQuad);
            yield return new WaitForSeconds(timeAnima);
        }
    }

    public void StopAnimation()
    {
        // A coroutine started by its string name can only be stopped by that name.
        StopCoroutine("AnimationFairy");
        disAnima.Clear();
    }

    private void OnDisable()
    {
        // Disposes the interval subscriptions; Clear leaves the container usable.
        disAnima.Clear();
    }
}
