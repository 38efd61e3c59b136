/*
 * A persistent singleton component that holds the asset references and the save data. Init loads
 * progress and must run before anything reads ds; it then mirrors the reactive coin counter into
 * the save. The save is written through PlayerPrefsSerializer on pause, on quit and on each lock
 * change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using System;

public class Setting : MonoBehaviour
{
    static Setting _inst;
    public static Setting Inst
    {
        get
        {
            if (_inst == null)
            {
                // Searches every loaded Setting, inactive ones included, and keeps the first that
                // lives in a scene, which skips prefab assets with no scene name.
                _inst = Resources.FindObjectsOfTypeAll<Setting>().FirstOrDefault(x => x.gameObject.scene.name != null);
                return _inst;
            }
            else return _inst;
        }
    }

    void Start()
    {
        // The instance Inst returns survives scene loads, and any other copy destroys itself.
        if (this == Inst) DontDestroyOnLoad(gameObject);
        else
        {
            Destroy(gameObject);
        }
    }
    public AccountBase ab; //база аккаунта
    public DataBase db; //база данных
    public DataSave ds; //данные сохранений
    public GameBase gb; //игровая база
    public IntReactiveProperty COIN; //монетка
    public void Init()
    {
        ds = LoadProgress();
        COIN.Value = ds.coin;
        // Each later coin change is copied into ds.coin, and the subscription ends when this
        // component is destroyed.
        COIN.Subscribe(x =>
        {
            ds.coin = COIN.Value;
        }).AddTo(this);
    }

    public DataSave LoadProgress()
    {
        if (!PlayerPrefs.HasKey("data"))
        {
            DataSave ds = new DataSave();
            //монетка
            ds.coin = 0;
            ds.version = 0;
            //Предметы
            ds.itemLockList = new List<DataSave.ItemLock>();

            foreach(var item in Inst.db.lockList)
            {
                // Skips duplicate keys and records only items with nonzero cost, so free items
                // have no record and read as unlocked.
                if (ds.itemLockList.All(x => x.nameObjId != (item.nameObj+item.id)))
                {
                    if(item.cost != 0)ds.itemLockList.Add(new DataSave.ItemLock(item.nameObj+item.id, true));
                }
            }
            //Уровни
            ds.levelDataList = new List<DataSave.LevelData>();
            for (int i=0;i<db.levelList.Count;i++)
            {
                // Every level starts with time -1, and only level 0 starts unlocked.
                ds.levelDataList.Add(new DataSave.LevelData(-1, i != 0));
            }

            PlayerPrefsSerializer.Save("data", ds);
            return ds;
        }
        else return (DataSave)PlayerPrefsSerializer.Load("data");
    }

    public void SaveProgress()
    {
        PlayerPrefsSerializer.Save("data", ds);
    }

    private void OnApplicationPause()
    {
        SaveProgress();
    }

    private void OnApplicationQuit()
    {
        SaveProgress();
    }

    public bool GetSaveLockValue(string nameObjId)
    {
        // An item with no record counts as unlocked and gives false.
        return ds.itemLockList.Any(x => x.nameObjId == nameObjId && x.isLock == true);
    }

    /// <summary>
    /// Получить стоимость заблокированного объекта
    /// </summary>
    public int GetCostValue(string nameObj,int id = 0)
    {
        // The first entry matching both id and name wins; with no match the method warns and
        // returns 0.
        foreach (var item in db.lockList)
        {
            if (item.id == id && nameObj == item.nameObj) return item.cost;
        }
        Debug.LogWarning("Цена не найдена <b>" + nameObj + " " + id + "</b>");
        return 0;
    }

    /// <summary>
    /// Заблокировать предмет
    /// </summary>
    public void OnLockSaveItem(string nameObjId,bool isLock = false)
    {
        // Only an existing record changes, yet the save is written either way. The default isLock
        // of false unlocks the item.
        if (ds.itemLockList.Any(x => x.nameObjId == nameObjId)) 
        {
            ds.itemLockList.First(x => x.nameObjId == nameObjId).isLock = isLock;
        }
        SaveProgress();
    }

    public void OnLockAllItem()
    {
        foreach(var item in ds.itemLockList)
        {
                item.isLock = false;
        }
        SaveProgress();
    }
}
