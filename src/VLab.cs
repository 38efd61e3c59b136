using UnityEngine;

public class VLab
{
    /// <summary>
    /// Создаёт копию префаба под parent в мировой позиции position с масштабом scale
    /// </summary>
    public static GameObject spawnObj(GameObject prefab, Transform parent, Vector3 position, Vector3 scale)
    {
        GameObject obj = Object.Instantiate(prefab, parent);
        obj.transform.position = position;
        obj.transform.localScale = scale;
        return obj;
    }

    /// <summary>
    /// Находит потомка с именем name на любой глубине, неактивного тоже; null, если его нет
    /// </summary>
    public static GameObject findChildObj(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name) return child.gameObject;
            GameObject obj = findChildObj(child, name);
            if (obj != null) return obj;
        }
        return null;
    }
}
