using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Front over the named VStateAnimators.
/// </summary>
public class VUIAnimator
{
    public static float timeAnima = 0.3f;

    /// <summary>
    /// Ставит аниматоры в состояние 0 сразу
    /// </summary>
    public static void SetDefault(string nameAnim)
    {
        VStateAnimator.SetStateValue(nameAnim, 0);
    }

    /// <summary>
    /// Ведёт аниматоры из текущего состояния в state
    /// </summary>
    public static void SetState(string nameAnim, float state)
    {
        var animators = Resources.FindObjectsOfTypeAll<VStateAnimator>().Where(x => x.isScene && x.nameObj == nameAnim && x.gameObject.activeInHierarchy);
        foreach (VStateAnimator animator in animators)
        {
            animator.TweenAnimator(timeAnima, animator.stateValue.Value, state, Ease.OutQuad);
        }
    }
}
