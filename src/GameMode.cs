using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// The game scene's controller: shows the chosen level, turns it while a side button is held,
/// counts the level time and keeps the result when the hero enters the open portal.
/// </summary>
public class GameMode : MonoBehaviour
{
    public static GameMode Inst;

    /// <summary>
    /// Panel titles are Russian when the system language is.
    /// </summary>
    public static bool isRU { get { return Application.systemLanguage == SystemLanguage.Russian; } }

    [Header("Кнопки")]
    public VButton leftBtn;
    public VButton rightBtn;

    [Header("Уровни")]
    public List<Level> levelList;
    public Level currentLevel;
    public Transform heroPath;
    public Pause pause;

    [Header("Настройки")]
    public float speedRotation = 90; //градусов в секунду

    [Header("Состояния")]
    public BoolReactiveProperty isPlay;
    public float time; //время уровня

    void Awake()
    {
        Inst = this;

        int choose = Setting.Inst.gb.choose;
        for (int i = 0; i < levelList.Count; i++)
        {
            levelList[i].gameObject.SetActive(i == choose);
        }
        currentLevel = levelList[choose];

        Time.timeScale = 1;
        isPlay.Value = true;

        Level.heroPortalEvent.Subscribe(_ =>
        {
            isPlay.Value = false;

            // A first result, or a better one, is kept; the next level opens.
            var levelData = Setting.Inst.ds.levelDataList;
            if (levelData[choose].time < 0 || time < levelData[choose].time)
                levelData[choose].time = time;
            if (choose + 1 < levelData.Count)
                levelData[choose + 1].isLock = false;
            Setting.Inst.SaveProgress();

            // The victory panel waits until the hero has been drawn into the portal.
            Observable.Timer(TimeSpan.FromSeconds(0.5f)).TakeUntilDisable(this).Subscribe(__ =>
            {
                pause.PauseOn(2);
            });
        }).AddTo(this);
    }

    void Update()
    {
        if (!isPlay.Value) return;

        time += Time.deltaTime;

        // Left turns the level anticlockwise, right clockwise, about its centre.
        float direction = (leftBtn.isPush.Value ? 1 : 0) - (rightBtn.isPush.Value ? 1 : 0);
        currentLevel.transform.Rotate(Vector3.forward * direction * speedRotation * Time.deltaTime);
    }

    /// <summary>
    /// Выбрать уровень и перезапустить сцену игры
    /// </summary>
    public void SetLevel(int id)
    {
        Setting.Inst.gb.choose = id;
        LoadScreen.Load();
    }
}
