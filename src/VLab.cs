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
}
