using System.Linq;
using UnityEngine;
using UniRx;

/// <summary>
/// One level: counts the fairies still to collect and opens its portal when none is left.
/// </summary>
public class Level : MonoBehaviour
{
    public static Subject<GameObject> collectEvent = new Subject<GameObject>();
    public static Subject<GameObject> heroPortalEvent = new Subject<GameObject>();

    public PortalObject portal;
    public IntReactiveProperty needCollect;

    void Awake()
    {
        var collectList = GetComponentsInChildren<CollectObject>(true);
        needCollect.Value = collectList.Length;

        // Only this level's fairies count.
        collectEvent.Where(x => collectList.Any(c => c.gameObject == x)).Subscribe(_ =>
        {
            needCollect.Value--;
        }).AddTo(this);

        needCollect.Where(x => x <= 0).Subscribe(_ =>
        {
            portal.isOpen.Value = true;
        }).AddTo(this);
    }
}
