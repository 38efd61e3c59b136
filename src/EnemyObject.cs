/*
 * Spins enemy id 0 for as long as the inherited isActive is true and stops it when isActive turns
 * false, using the same disAnima pattern as collectibles. Activate and ResetObject only defer to
 * the base class, and DestroyObject skips the base destroy when isNotDestroy is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class EnemyObject : WorldObject
{
    [Header("Враги")]
    public int id;
    public CircleCollider2D collider;

    public bool isNotDestroy;

    CompositeDisposable disAnima;

    private void OnEnable()
    {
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
    }

    public override void ResetObject()
    {
        base.ResetObject();
    }

    public void Animation()
    {
        float timeAnima = 0.1f;

        if (id == 0)
        {
            // Every 0.1 s a relative 0.1 s tween adds -15 degrees on z, which chains into a steady
            // turn of 150 degrees per second.
            Observable.Interval(System.TimeSpan.FromSeconds(timeAnima)).TakeUntilDisable(this).StartWith(0).Subscribe(_ =>
            {
                image.transform.DOLocalRotate(Vector3.back * 15, timeAnima).SetEase(Ease.Linear).SetRelative();
            }).AddTo(disAnima);
        }
    }

    public void StopAnimation()
    {
        disAnima.Clear();
    }

    public override void DestroyObject()
    {
        if (!isNotDestroy)
        {
            base.DestroyObject();
        }
    }
}
