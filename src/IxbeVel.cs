using UnityEngine;

public class IxbeVel
{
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
