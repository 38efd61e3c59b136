/*
 * Serializable save data that Setting stores under the key "data": the coin count, a version
 * number, lock flags for items, and a time and lock flag per level.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DataSave
{
    public int coin; //Монетка
    public int version;
    
    /// Заблокированные прфилями предметы
    public List<ItemLock> itemLockList;
    [System.Serializable]
    public class ItemLock
    {
        public ItemLock(string nameObjId, bool isLock)
        {
            this.nameObjId = nameObjId;
            this.isLock = isLock;
        }

        /// <summary>
        /// Built as the item name followed by its id, so "hat" and 2 give "hat2".
        /// </summary>
        public string nameObjId;
        public bool isLock;
    }

    /// Данные уровней
    public List<LevelData> levelDataList;
    [System.Serializable]
    public class LevelData
    {
        public LevelData(float time, bool isLock)
        {
            this.time = time;
            this.isLock = isLock;
        }

        public float time;
        public bool isLock;
    }
}
