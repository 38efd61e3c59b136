/*
 * A ScriptableObject asset of fixed game data: lock entries for items, named sprite groups,
 * per-level lists of floats and the coin amount tied to ads. Setting reads lockList to build the
 * first save and sizes the saved level list by levelList.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DataBase : ScriptableObject
{
    public int coinForAds = 50;

    public List<ItemLock> lockList;

    public List<SpriteGroup> sprList;

    [System.Serializable]
    public class ItemLock
    {
        public string nameObj;
        public int id;
        /// <summary>
        /// Setting.GetCostValue returns this value, and only entries with a nonzero value get a
        /// locked record in a new save.
        /// </summary>
        [Tooltip("0_Открыто -1_Закрыто рекламой 2_Закрыто монетой")]
        public int cost;

        public ItemLock(string nameObj, int id,int cost)
        {
            this.nameObj = nameObj;
            this.id = id;
            this.cost = cost;
        }
    }

    [System.Serializable]
    public class SpriteGroup
    {
        public string nameSpriteGroup;
        public List<Sprite> sprites;
    }

    /// <summary>
    /// Возвращает спрайт по его имени группы и номеру
    /// </summary>
    public Sprite GetSprite(string nameGroup,int id)
    {
        if (sprList.FirstOrDefault(x => x.nameSpriteGroup.Equals(nameGroup)) == null)
        {
            Debug.LogError("<b>" + nameGroup + "</b> группа спрайтов не найдена");
            return null;
        }
        else
        {
            // A group of 3 sprites has Count-1 = 2, so id 2 returns sprites[2], while id 3 logs an
            // error and returns null.
            if(sprList.FirstOrDefault(x => x.nameSpriteGroup.Equals(nameGroup)).sprites.Count-1 >= id)
                return sprList.FirstOrDefault(x => x.nameSpriteGroup.Equals(nameGroup)).sprites[id];
            else
            {
                Debug.LogError("в группе <b>" + nameGroup + "</b> нет <b>" + id + "</b> спрайта");
                return null;
            }

        }
    }

    /// <summary>
    /// Its Count decides how many level records a new save gets.
    /// </summary>
    public List<LevelSet> levelList;

    [System.Serializable]
    public class LevelSet
    {
        public List<float> timeStar;
    }
}
