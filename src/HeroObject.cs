/*
 * Runs the player character during a level. On enable it subscribes to collisions, triggers, the
 * inherited isActive flag and its own height, and each subscription ends when the object is
 * disabled. Touching an enemy or dropping below a set height plays the death sequence. Touching a
 * portal once nothing is left to collect pulls the hero into the portal. When the hero becomes
 * active, physics is switched on and two coroutines start by name: a spawn flash, which
 * AnimationDie can stop, and an endless eye blink whose sprites change when an enemy is near.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class HeroObject : WorldObject
{
    [Header("Главный герой")]
    public CircleCollider2D collider;
    public Rigidbody2D rigid;

    [Header("Ресурсы")]
    public System.Collections.Generic.List<Image> startAnimationImageList;
    public Image eyesImage;
    public System.Collections.Generic.List<Sprite> eyesAnimationSpriteList;

    public GameObject deathPrefab;
    public GameObject particleObj;

    [Header("Настройки")]
    public float enemyDistanceChangeFace = 1;

    private void OnEnable()
    {
        //Проверка столкновения с любым объектом
        gameObject.OnCollisionEnter2DAsObservable().TakeUntilDisable(this).Subscribe(c =>
        {
            if (c.gameObject.layer == LayerMask.NameToLayer("enemy"))
            {
                AnimationDie();
            }
            else
            {
                // One ground sound plays per contact point, with volume scaled by that contact's
                // impulse, so an impulse of 5 gives volume 0.5; the integer Range picks a suffix
                // from 1 to 6.
                for (int i = 0; i < c.contacts.Length; i++)
                {
                    var audio = VSound.Play("ground" + UnityEngine.Random.Range(1, 7));
                    audio.source.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
                    audio.source.volume = c.contacts[i].normalImpulse/10;
                }
            }
        });

        gameObject.OnTriggerEnter2DAsObservable().TakeUntilDisable(this).Subscribe(c =>
        {
            if (c.gameObject.layer == LayerMask.NameToLayer("collect"))
                c.GetComponent<CollectObject>().Activate();
            
            // The portal only counts once needCollect is zero or below; before that, passing
            // through it does nothing.
            if (c.gameObject.layer == LayerMask.NameToLayer("portal") && GameMode.Inst.currentLevel.needCollect.Value <= 0)
            {
                Level.heroPortalEvent.OnNext(gameObject);
                Activate();
            }
        });

        //Проверка неактивности
        isActive.TakeUntilDisable(this).Subscribe(b =>
        {
            // The body is simulated only while active, so an inactive hero takes no part in
            // physics.
            rigid.simulated = b;
            if(b)
            { 
                StartCoroutine("SpawnAnimation");
                StartCoroutine("EyesAnimation");
            }
        });

        //Испарение
        transform.ObserveEveryValueChanged(t => t.localPosition.y).TakeUntilDisable(this).Where(y =>  y < -520).Where(y => collider.enabled).Take(1).Subscribe(y => AnimationDie());
    }

    private IEnumerator SpawnAnimation()
    {
        float t0 = 0.25f;
        float t1 = 0.25f;

        // This resets the frames so every spawn starts the same way: the first frame is shown for
        // t0, then the second for t1, then the final body and the eyes appear, about 0.5 s in
        // total.
        startAnimationImageList[1].gameObject.SetActive(false);
        startAnimationImageList[2].enabled = false;
        eyesImage.enabled = false;

        startAnimationImageList[0].gameObject.SetActive(true);
        startAnimationImageList[0].color = Color.white;

        yield return new WaitForSeconds(t0);

        startAnimationImageList[1].gameObject.SetActive(true);
        startAnimationImageList[0].gameObject.SetActive(false);

        yield return new WaitForSeconds(t1);

        startAnimationImageList[2].enabled = true;
        eyesImage.enabled = true;

        startAnimationImageList[1].gameObject.SetActive(false);
    }

    private IEnumerator EyesAnimation()
    {
        // Both durations are drawn once per coroutine run, so the blink rhythm stays fixed until
        // the coroutine restarts.
        float timeOpen = UnityEngine.Random.Range(1, 5f);
        float timeClosed = UnityEngine.Random.Range(0.1f, 0.2f);

        yield return new WaitForEndOfFrame();

        // The enemy list is taken once after the first frame ends, so enemies created later are
        // never checked.
        var enemyList = FindObjectsOfType<EnemyObject>().ToList();

        while (true)
        {
            // Sprites 0 and 1 are open and closed normally, and 2 and 3 are used when an enemy is
            // in range, so the list needs at least four entries.
            eyesImage.sprite = eyesAnimationSpriteList[IsRangeEnemy(enemyList) ? 2 : 0];
            yield return new WaitForSeconds(timeOpen);
            eyesImage.sprite = eyesAnimationSpriteList[IsRangeEnemy(enemyList) ? 3 : 1];
            yield return new WaitForSeconds(timeClosed);
        }
    }

    private bool IsRangeEnemy(System.Collections.Generic.List<EnemyObject> list)
    {
        foreach (var element in list)
        {
            // The check needs a strict distance below the threshold, 1 unit by default; an empty
            // list returns false.
            if (Vector3.Distance(element.transform.position, transform.position) < enemyDistanceChangeFace)
                return true;
        }
        return false;
    }

    public override void Activate()
    {
        base.Activate();
        
        float t = 0.5f;
        
        // Reparenting first makes the local move to zero end at the portal's centre. The collider
        // is then turned off so no further triggers fire.
        mainRect.SetParent(GameMode.Inst.currentLevel.portal.transform);

        mainRect.DOLocalMove(Vector3.zero, t);
        image.DOFade(0f, t).SetEase(Ease.InOutQuad);
        mainRect.DOScale(0.5f, t).SetEase(Ease.InOutQuad);
        eyesImage.DOFade(0, t).SetEase(Ease.InOutQuad);

        collider.enabled = false;
    }

    public void AnimationDie()
    {
        // Only the spawn coroutine is stopped; the blink keeps running behind the faded eyes.
        StopCoroutine("SpawnAnimation");

        startAnimationImageList[0].gameObject.SetActive(false);
        startAnimationImageList[1].gameObject.SetActive(false);
        startAnimationImageList[2].enabled = true;
        startAnimationImageList[2].color = new Color(1,1,1,0);

        // The pause comes 0.75 s later and is dropped if the hero is disabled first.
        Observable.Timer(TimeSpan.FromSeconds(0.75f)).TakeUntilDisable(this).Subscribe(_ =>
        {
            GameMode.Inst.pause.PauseOn(1);
        });

        particleObj.SetActive(false);
        collider.enabled = false;
        rigid.isKinematic = true;

        startAnimationImageList[2].DOFade(0, 0.1f);
        eyesImage.DOFade(0, 0.1f);

        var obj = VLab.spawnObj(deathPrefab, GameMode.Inst.heroPath, transform.position, Vector3.one);
        
        // The spawned death effect removes itself after 1.5 s.
        Destroy(obj, 1.5f);

        var audio = VSound.Play("new/fx_hit");
        audio.source.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
    }
}
