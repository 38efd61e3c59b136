/*
 * Shows one panel for three game states (pause, loss, win), stops gameplay while it is open and
 * plays looping idle animations on its decorations. PauseOn sets typePause, freezes time, picks
 * the title and sound, starts the intro tweens and then activates the object. Activation runs
 * OnEnable, which calls SetStart to switch the object groups for the current type and start the
 * animation coroutines. typePause must be set before activation because SetStart reads it. All
 * tweens use unscaled time because Time.timeScale is 0 while the panel is shown, and OnDisable
 * stops every loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Pause : MonoBehaviour
{
    public Image backgroundImage;
    public RectTransform mainPadRect;
    public Button nextBtn, closeBtn;
    public Image lockNextImage;

    public BoolReactiveProperty isCanNext = new BoolReactiveProperty(false);
    public IntReactiveProperty typePause = new IntReactiveProperty(-1);//0 пауза, 1 поражение, 2 победа

    [Header("Победа")]
    public List<GameObject> winObjList;
    public Image headImage;
    public List<RectTransform> fairyWinList;
    /// <summary>
    /// Rest positions, index-aligned with fairyWinList; the drift animation offsets from these, not
    /// from the current position.
    /// </summary>
    private List<Vector3> startPosFairyWinList;
    /// <summary>
    /// Rest position of the parent of headImage, which AnimationBody bobs around.
    /// </summary>
    private Vector3 startBodyPos;

    [Header("Пауза")]
    public List<GameObject> pauseObjList;
    public List<RectTransform> fairyPauseList;
    private List<Vector3> startPosFairyPauseList;

    [Header("Поражение")]
    public List<GameObject> loseObjList;
    public List<RectTransform> fairyLoseList;
    private List<Vector3> startPosFairyLoseList;

    [Header("Текст")]
    public Text pauseText;

    void Awake()
    {
        // Rest positions are captured once, before any drift tween has moved the objects, so later
        // drift stays centred on the layout from the scene.
        startPosFairyWinList = new List<Vector3>();
        startPosFairyPauseList = new List<Vector3>();
        startPosFairyLoseList = new List<Vector3>();


        for( int i = 0; i < fairyWinList.Count; i++)
        {
            startPosFairyWinList.Add(fairyWinList[i].localPosition);
        }
        for (int i = 0; i < fairyPauseList.Count; i++)
        {
            startPosFairyPauseList.Add(fairyPauseList[i].localPosition);
        }
        for (int i = 0; i < fairyLoseList.Count; i++)
        {
            startPosFairyLoseList.Add(fairyLoseList[i].localPosition);
        }

        startBodyPos = headImage.transform.parent.localPosition;
    }

    void OnEnable()
    {
        SetStart();
        // VButton.onClick is shared by every VButton, so each handler filters by nameObject, and
        // TakeUntilDisable drops the subscription when the panel hides so re-enabling does not
        // stack handlers.
        VButton.onClick.Where(x => x.nameObject == "menu").TakeUntilDisable(this).Subscribe(_ =>
        {
            Ads.AdmobController.SceneLoading();
            SceneManager.LoadScene(0);
        });
        nextBtn.OnPointerClickAsObservable().TakeUntilDisable(this).Subscribe(_ =>
        {
            VSound.Click();
            // When the next level is already open, it is selected directly; otherwise an ad popup
            // is shown and, on a single OK, the level is marked open in both save stores and
            // progress is saved.
            if (isCanNext.Value)
            {
                GameMode.Inst.SetLevel(Setting.Inst.gb.choose + 1);
                Ads.AdmobController.SceneLoading();
            }
            else
            {//unlock level
                VAdsPopup.Init(3, 0, 0, 0);
                VAdsPopup.eventOk.Take(1).Subscribe(__ => 
                {
                    Setting.Inst.OnLockSaveItem("choose" + (Setting.Inst.gb.choose + 1));
                    Setting.Inst.ds.levelDataList[Setting.Inst.gb.choose + 1].isLock = false;
                    Setting.Inst.SaveProgress();
                    // Setting isCanNext runs the subscription below, which removes the lock icon
                    // without reopening the panel.
                    isCanNext.Value = true;
                }).AddTo(VAdsPopup.disPopup);
            }
        });
        VButton.onClick.Where(x => x.nameObject == "close_pause").TakeUntilDisable(this).Subscribe(_ =>
        {
            // Close only resumes from a plain pause; on win or loss screens it does nothing (the
            // close button is also hidden then by PauseOn).
            if(typePause.Value != 0)
            {
                return;
            }
            GameMode.Inst.isPlay.Value = true;
            Time.timeScale = 1;
            PauseOff();
        });
        // A ReactiveProperty sends its current value on subscribe, so the lock icon and button
        // image match the saved state as soon as the panel opens.
        isCanNext.TakeUntilDisable(this).Subscribe(b =>
        {
            lockNextImage.gameObject.SetActive(!b);
            nextBtn.image.enabled = b;
        });
    }

    /// <summary>
    /// Wing, drift, head and body tweens carry the id "pause" and are killed with it; coroutines
    /// stop so no loop keeps starting tweens on a hidden panel.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
        DOTween.Kill("pause");
    }

    void SetStart()
    {
        // Clears loops from any earlier showing, so fairies never run two wing or drift loops at
        // once.
        StopAllCoroutines();
        // The next level counts as open when the save lookup for key "choose" plus the next index
        // returns false.
        isCanNext.Value = !Setting.Inst.GetSaveLockValue("choose" + (Setting.Inst.gb.choose + 1));
        if (typePause.Value == 0)
        {
            winObjList.ForEach(x => x.SetActive(false));
            loseObjList.ForEach(x => x.SetActive(false));
            pauseObjList.ForEach(x => x.SetActive(true));

            for (int i = 0; i < fairyPauseList.Count; i++)
            {
                StartCoroutine(AnimationFairy(fairyPauseList[i]));
                StartCoroutine(AnimationFairyMove(fairyPauseList[i], startPosFairyPauseList[i]));
            }
        }
        if (typePause.Value == 1)
        {
            pauseObjList.ForEach(x => x.SetActive(false));
            winObjList.ForEach(x => x.SetActive(false));
            loseObjList.ForEach(x => x.SetActive(true));

            for (int i = 0; i < fairyLoseList.Count; i++)
            {
                StartCoroutine(AnimationFairy(fairyLoseList[i]));
                StartCoroutine(AnimationFairyMove(fairyLoseList[i], startPosFairyLoseList[i]));
            }
        }
        if (typePause.Value == 2)
        {
            pauseObjList.ForEach(x => x.SetActive(false));
            loseObjList.ForEach(x => x.SetActive(false));
            winObjList.ForEach(x => x.SetActive(true));

            for (int i = 0; i < fairyWinList.Count; i++)
            {
                StartCoroutine(AnimationFairy(fairyWinList[i]));
                StartCoroutine(AnimationFairyMove(fairyWinList[i], startPosFairyWinList[i]));
            }

            StartCoroutine(AnimationHead());
            StartCoroutine(AnimationBody());
        }
    }


    public void PauseOn(int typePause = 0)//0 пауза, 1 поражение, 2 победа
    {
        this.typePause.Value = typePause;
        GameMode.Inst.isPlay.Value = false;
        Time.timeScale = 0;
        // Duration of the background fade; the pad slides in over half of it, so a win gives a 2 s
        // fade and a 1 s slide, and other types give 1 s and 0.5 s.
        float timeMove = 1f;
        if (typePause == 0)
        {
            pauseText.text = GameMode.isRU ? "ПАУЗА" : "PAUSE";
            Ads.AdmobController.SceneLoading();
        }
        else if (typePause == 1)
        {
            pauseText.text = GameMode.isRU ? "НЕУДАЧА!" : "FAILED!";
            VSound.Play("new/ui_fail", false);
        }
        else if (typePause == 2)
        {
            pauseText.text = GameMode.isRU ? "УРОВЕНЬ ПРОЙДЕН!" : "LEVEL COMPLETED!";
            VSound.Play("new/ui_win", false);
            timeMove = 2f;
        }

        // The pad starts 1200 units up and drops to y 50 with an overshoot ease.
        mainPadRect.anchoredPosition = Vector3.up * 1200;
        backgroundImage.color = new Color(0.03f, 0.18f, 0.30f, 0);
        // SetUpdate(true) runs these tweens on unscaled time; with timeScale set to 0 above,
        // scaled tweens would not advance.
        backgroundImage.DOFade(0.5f, timeMove).SetEase(Ease.OutBack).SetUpdate(true);
        mainPadRect.DOAnchorPosY(50f, timeMove / 2).SetEase(Ease.OutBack).SetUpdate(true);

        // Activation comes after typePause is set, because OnEnable calls SetStart, which reads
        // it; OnEnable runs only when the object goes from inactive to active.
        gameObject.SetActive(true);
        // Next is hidden on the last level: with 10 levels, choose 9 fails 9 < 9.
        nextBtn.gameObject.SetActive(Setting.Inst.gb.choose < Setting.Inst.db.levelList.Count - 1);
        closeBtn.gameObject.SetActive(typePause == 0);
    }

    IEnumerator AnimationFairy(RectTransform rectFairy)
    {
        GameObject wingRightImage = VLab.findChildObj(rectFairy.transform, "wingR");
        GameObject wingLeftImage = VLab.findChildObj(rectFairy.transform, "wingL");
        while (true)
        {
            float timeAnima = Random.Range(0.25f, 0.35f);
            float rotationRandom = 0;
            // eulerAngles.z is read back in the range 0 to 360, so 0 to 180 means the wing is
            // tilted positive and it is sent negative; 180 and up, or exactly 0, sends it
            // positive. A wing at 22 goes to somewhere in -40 to -20, which reads back near 330
            // and is then sent to 20 to 25, giving a flap.
            if (wingRightImage.transform.localRotation.eulerAngles.z > 0)
            {
                if(wingRightImage.transform.localRotation.eulerAngles.z < 180)
                {
                    rotationRandom = Random.Range(-40f, -20f);
                }
                else
                {
                    rotationRandom = Random.Range(20f, 25f);
                }
            }
            else
            {
                rotationRandom = Random.Range(20f, 25f);
            }
           
            wingRightImage.transform.DOLocalRotate(Vector3.forward * rotationRandom, timeAnima).SetEase(rotationRandom < 0 ? Ease.InOutQuad : Ease.OutQuad).SetUpdate(true).SetId("pause");
            // Vector3.back mirrors the angle so the left wing flaps opposite the right.
            wingLeftImage.transform.DOLocalRotate(Vector3.back * rotationRandom, timeAnima).SetEase(rotationRandom < 0 ? Ease.InOutQuad : Ease.OutQuad).SetUpdate(true).SetId("pause");
            // Waiting in real time for the tween's own length starts the next flap as the last one
            // ends.
            yield return new WaitForSecondsRealtime(timeAnima);
        }
    }

    IEnumerator AnimationFairyMove(RectTransform rectFairy, Vector3 startPos)
    {
        float rangeMove = 20;
        while (true)
        {
            float timeAnima = Random.Range(0.5f, 1f);
            // Each target is the rest point plus up to 20 units on x and y, so the fairy wanders
            // without drifting away over many loops.
            rectFairy.DOLocalMove(startPos + new Vector3(Random.Range(-rangeMove, rangeMove), Random.Range(-rangeMove, rangeMove), 0), timeAnima).SetEase(Ease.InOutSine).SetUpdate(true).SetId("pause");
            yield return new WaitForSecondsRealtime(timeAnima);
        }
    }

    IEnumerator AnimationHead()
    {
        while (true)
        {
            float timeAnima = Random.Range(0.5f, 0.7f);
            float rotationRandom = 0;
            // Same alternation as the wings, within 8 to 15 degrees either side, giving a slower
            // head tilt.
            if (headImage.transform.localRotation.eulerAngles.z > 0)
            {
                if (headImage.transform.localRotation.eulerAngles.z < 180)
                {
                    rotationRandom = Random.Range(-15f, -8f);
                }
                else
                {
                    rotationRandom = Random.Range(8f, 15f);
                }
            }
            else
            {
                rotationRandom = Random.Range(8f, 15f);
            }

            headImage.transform.DOLocalRotate(Vector3.forward * rotationRandom, timeAnima).SetEase(Ease.InOutSine).SetUpdate(true).SetId("pause");
            yield return new WaitForSecondsRealtime(timeAnima);
        }
    }

    IEnumerator AnimationBody()
    {
        // Resets to the rest point so the up/down check below starts from a known place on each
        // showing.
        headImage.transform.parent.localPosition = startBodyPos;
        while (true)
        {
            float timeAnima = Random.Range(0.7f, 1f);
            Vector3 moveVec3 = Vector3.zero;
            // Below rest it goes up 3 to 7 units, otherwise down, with a small random sideways
            // shift of up to 2 units, so the body bobs around the rest point.
            if(headImage.transform.parent.localPosition.y < startBodyPos.y)
            {
                moveVec3.y = Random.Range(3f, 7f);
            }
            else
            {
                moveVec3.y = -Random.Range(3f, 7f);
            }  
            moveVec3.x = Random.Range(-2f, 2f);

            headImage.transform.parent.DOLocalMove(startBodyPos + moveVec3, timeAnima).SetEase(Ease.InOutSine).SetUpdate(true).SetId("pause");
            yield return new WaitForSecondsRealtime(timeAnima);
        }
    }

    public void PauseOff()
    {
        GameMode.Inst.isPlay.Value = true;
        Time.timeScale = 1;
        // Deactivation runs OnDisable, which stops the animation loops and kills the "pause"
        // tweens.
        gameObject.SetActive(false);
    }
}
