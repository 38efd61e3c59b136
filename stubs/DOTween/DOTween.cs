// Replacement for DOTween (DG.Tweening), which no registry here serves: the members the project
// calls. A tween starts from its target's value, reaches the end (start + value when relative)
// after its duration with its ease, runs in game time or, with SetUpdate(true), in unscaled time,
// and stops when its target is destroyed. Tweens run in the Update of one hidden object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutSine, OutQuad, InOutQuad, OutBack }
    public enum LoopType { Restart, Yoyo }
    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal object id;
        internal bool relative, unscaled, killed, started;
        internal double elapsed;

        public void Kill() { killed = true; }
        internal abstract void Begin();
        internal abstract void Apply(float t);

        /// <summary>Moves the tween on by dt; false once it is complete.</summary>
        internal bool Advance(float dt)
        {
            if (!started) { started = true; Begin(); }
            elapsed += dt;
            bool finite = loops >= 0;
            double total = duration * Math.Max(loops, 1);
            int loop = duration <= 0 ? 0 : (int)Math.Min(Math.Floor(elapsed / duration), finite ? Math.Max(loops, 1) - 1 : int.MaxValue);
            float t = duration <= 0 ? 1 : (float)Math.Min(1, (elapsed - loop * duration) / duration);
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(Eased(back ? 1 - t : t));
            return !(finite && elapsed >= total - 1e-6);
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) / 2;
                case Ease.OutBack:
                    const float c1 = 1.70158f;
                    return 1 + (c1 + 1) * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    /// <summary>Tweens up to three floats from a getter to an end value through a setter.</summary>
    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly bool angles;
        Vector3 start, end;

        internal Tweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool angles = false)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.angles = angles;
            DOTween.Add(this);
        }

        internal override void Begin()
        {
            start = getter();
            if (relative) end = start + end;
            else if (angles)
                // Angles take the shortest way round, as rotations do.
                end = start + new Vector3(Shortest(end.x - start.x), Shortest(end.y - start.y), Shortest(end.z - start.z));
        }

        static float Shortest(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        internal override void Apply(float t) { setter(start + (end - start) * t); }
    }

    /// <summary>
    /// In this stub a Sequence holds no tweens, is never added to the running list, and animates
    /// nothing, unlike DOTween, where a Sequence plays the tweens appended to it.
    /// </summary>
    public class Sequence : Tween
    {
        internal override void Begin() { }
        internal override void Apply(float t) { }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        class Runner : MonoBehaviour
        {
            void Update() { Tick(); }
            void OnDestroy() { tweens.Clear(); }
        }

        internal static void Add(Tween tween)
        {
            if (!runner)
            {
                var go = new GameObject("[DOTween]");
                runner = go.AddComponent<Runner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(tween);
        }

        static void Tick()
        {
            foreach (var tween in tweens.ToList())
            {
                bool gone = tween.killed || tween.target is UnityEngine.Object o && o == null;
                if (gone || !tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)) tweens.Remove(tween);
            }
        }

        /// <summary>Kills the tweens of that target or id.</summary>
        public static void Kill(object targetOrId)
        {
            // Tweens are only flagged and are dropped on the next Tick without reaching their end
            // value, as in DOTween when complete is false; unlike DOTween, this Kill takes no
            // complete flag and returns no count.
            tweens.Where(x => Equals(x.target, targetOrId) || Equals(x.id, targetOrId)).ToList().ForEach(x => x.Kill());
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return new Tweener(null, () => new Vector3(value, 0, 0), v => { value = v.x; onVirtualUpdate(v.x); }, new Vector3(to, 0, 0), duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.color.a, 0, 0),
                v => target.color = new Color(target.color.r, target.color.g, target.color.b, v.x), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.alpha, 0, 0), v => target.alpha = v.x, new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localPosition.x, 0, 0),
                v => target.localPosition = new Vector3(v.x, target.localPosition.y, target.localPosition.z), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localPosition.y, 0, 0),
                v => target.localPosition = new Vector3(target.localPosition.x, v.x, target.localPosition.z), new Vector3(endValue, 0, 0), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, true);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.anchoredPosition.y, 0, 0),
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.x), new Vector3(endValue, 0, 0), duration);
        }
    }
}

// Namespaces that VToast.cs imports; nothing in them is called.
namespace DG.Tweening.Plugins.Core { internal static class Placeholder { } }
namespace DG.Tweening.Plugins.Options { internal static class Placeholder { } }
