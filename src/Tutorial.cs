/*
 * A tutorial overlay that pulses a hand ring with looping tweens. It removes itself once
 * GameMode's left or right button has been held for timeTutor seconds, fading out over
 * timeTutorDestroy.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;

public class Tutorial : MonoBehaviour
{
    [Header("Объекты")]
    public CanvasGroup canvasGroup;
    public List<Image> handRingList;

    [Header("Настройки")]
    public float timeRing = 0.5f;
    public float timeTutor = 0.3f;
    public float timeTutorDestroy = 0.3f;

    void Start()
    {
        // The ring grows to 1.5 and fades to 0, while its first child moves 50 units down, each
        // looping back and forth forever over timeRing seconds.
        handRingList[0].transform.DOScale(1.5f, timeRing).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        handRingList[0].DOFade(0, timeRing).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        handRingList[0].transform.GetChild(0).DOLocalMoveY(-50, timeRing).SetEase(Ease.InOutSine).SetRelative().SetLoops(-1, LoopType.Yoyo);

        //Обработка нажатия на кнопки
        GameMode.Inst.leftBtn.isPush.Subscribe(b =>
        {
            // Releasing before timeTutor elapses stops the coroutine, so a short tap leaves the
            // tutorial in place.
            if (b) StartCoroutine("TutorOff");
                else StopCoroutine("TutorOff");
        }).AddTo(this);
        GameMode.Inst.rightBtn.isPush.Subscribe(b =>
        {
            if (b) StartCoroutine("TutorOff");
                else StopCoroutine("TutorOff");
        }).AddTo(this);
    }

    IEnumerator TutorOff()
    {
        yield return new WaitForSeconds(timeTutor);
        canvasGroup.DOFade(0, timeTutorDestroy);
        Destroy(this.gameObject, timeTutorDestroy);
    }
}
