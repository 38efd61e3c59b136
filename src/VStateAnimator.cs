/*
 * Moves its transform by blending between consecutive keyframe States according to the fractional
 * stateValue. OnEnable makes every change of stateValue call Change, and OnDisable applies it once
 * more. TweenAnimator drives stateValue with a DOTween float and replaces any running tween.
 * Static helpers find animators by nameObj among all loaded ones with isScene set, either to set
 * the value, to tween it or to return one of them.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UniRx;

public class VStateAnimator : MonoBehaviour
{
    public string nameObj; //название анимации

    public List<State> stateList;

    public bool isScene = true; // только активные

    public FloatReactiveProperty stateValue;

    private Tween mainTween;

    private void OnEnable()
    {
        stateValue.TakeUntilDisable(this).Subscribe(x =>
        {
            Change();
        });
    }

    private void OnDisable()
    {
        // Applies the current value again as the stateValue subscription ends on this disable.
        Change();
    }

    /// <summary>
    /// Изменить состояние - из текущих реактивных значений
    /// </summary>
    public void Change()
    {
        int currentID = Mathf.FloorToInt(stateValue.Value);
        // The last state is the end of the pair before it. Negative values, and any value needing
        // an index past the end, are ignored. With 3 states the usable range is [0, 2].
        if (stateValue.Value == stateList.Count - 1 && currentID > 0) currentID--;
        if (stateList.Count <= currentID + 1 || stateValue.Value < 0) return;

        // Weights of the lower and upper states. For value 1.25 with three states, currentID is 1,
        // giving 0.75 of state 1 and 0.25 of state 2. For value 2, currentID drops to 1, giving
        // weights 0 and 1, which is exactly state 2.
        float currentValue = 1 - stateValue.Value + currentID;
        float nextValue = stateValue.Value - currentID;
        transform.localPosition = stateList[currentID].pos * currentValue + stateList[currentID + 1].pos * nextValue;
        // Euler angles are blended as numbers before conversion, so the turn follows the angle
        // values rather than the shortest path.
        transform.localRotation = Quaternion.Euler(stateList[currentID].rot * currentValue + stateList[currentID + 1].rot * nextValue);
        transform.localScale = stateList[currentID].scale * currentValue + stateList[currentID + 1].scale * nextValue;
    }

    public void TweenAnimator(float time, float start, float end, Ease easy)
    {
        if (mainTween != null)
        {
            // Kills the previous tween so that two tweens never both write stateValue.
            mainTween.Kill();
        }
        mainTween = DOVirtual.Float(start, end, time, x => { stateValue.Value = x; }).SetEase(easy);
    }
    
    /// <summary>
    /// Задать состояние анимации
    /// </summary>
    public static void SetStateValue(string nameAnim, float valueAnim)
    {
        // FindObjectsOfTypeAll also returns inactive objects, and the activeInHierarchy check
        // below drops them. Every call scans all loaded animators.
        List<VStateAnimator> vAnimators = Resources.FindObjectsOfTypeAll<VStateAnimator>().Where(x => x.isScene == true).ToList();
        List<VStateAnimator> fAnimators = vAnimators.FindAll(x => x.nameObj == nameAnim && x.gameObject.activeInHierarchy);

        foreach (VStateAnimator animator in fAnimators)
        {
            animator.stateValue.Value = valueAnim;
        }
    }

    /// <summary>
    /// Запустить анимацию
    /// </summary>
    public static void PlayAnima(string nameAnim, float time, float start, float end, Ease easy = Ease.Linear)
    {
        List<VStateAnimator> vAnimators = Resources.FindObjectsOfTypeAll<VStateAnimator>().Where(x => x.isScene == true).ToList();
        List<VStateAnimator> fAnimators = vAnimators.FindAll(x => x.nameObj == nameAnim && x.gameObject.activeInHierarchy);

        foreach (VStateAnimator animator in fAnimators)
        {
            animator.TweenAnimator(time, start, end, easy);
        }
    }

    /// <summary>
    /// Вернуть ссылку на анимацию
    /// </summary>
    public static VStateAnimator FindAnimator(string nameAnim)
    {
        // FindObjectsOfTypeAll also returns prefab assets; the scene-name check keeps scene objects.
        List<VStateAnimator> vAnimators = Resources.FindObjectsOfTypeAll<VStateAnimator>().Where(x => x.isScene == true && x.gameObject.scene.name != null).ToList();
        return vAnimators.FirstOrDefault(x => x.nameObj == nameAnim);
    }
    /// <summary>
    /// One keyframe: local position, Euler rotation in degrees, and local scale.
    /// </summary>
    [System.Serializable]
    public struct State
    {
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;

        public State(Vector3 pos, Vector3 rot, Vector3 scale)
        {
            this.pos = pos;
            this.rot = rot;
            this.scale = scale;
        }
    }
}
