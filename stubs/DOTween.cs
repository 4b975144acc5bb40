// Stand-in for DOTween (DG.Tweening): float tweens, Transform.DOScale / DOMoveY, sequences of tweens,
// intervals and callbacks, with the real easing curves. Tweens advance every frame by Time.deltaTime
// (Time.unscaledDeltaTime with SetUpdate(true)), driven by a hidden MonoBehaviour kept across scenes.
// As in DOTween, a tween's start value is read on its first update (a sequence's tween: when its turn
// comes), tweens default to Ease.OutQuad and sequences to Ease.Linear, and a finished tween is killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only six eases exist here, and their numbers differ from DOTween's, whose Ease enum starts
    /// with Unset at 0 and puts Linear at 1, with many more curves after it.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        OutQuad,
        OutCubic,
        OutBack
    }

    internal static class EaseCurve
    {
        private const float BackOvershoot = 1.70158f;

        /// <summary>The eased fraction for a time fraction t in 0..1 (OutBack overshoots 1 on the way).</summary>
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.OutBack: t -= 1f; return t * t * ((BackOvershoot + 1f) * t + BackOvershoot) + 1f;
                default: return t;
            }
        }
    }

    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal Ease easeType;
        internal bool isIndependentUpdate;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal Sequence sequenceParent;
        internal float duration;
        internal bool active = true;
        internal bool startupDone;
        internal bool isComplete;
        private float elapsed;

        /// <summary>Reads the start values.</summary>
        internal abstract void Startup();

        /// <summary>Applies the state at time (0..duration).</summary>
        internal abstract void Render(float time);

        /// <summary>Stops the tween; with complete, first jumps to its end and runs OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !isComplete) Goto(duration);
            active = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!active || isComplete) return;
            Goto(elapsed + deltaTime);
        }

        internal void Goto(float time)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            bool reached = time >= duration;
            elapsed = reached ? duration : time;
            Render(elapsed);
            // A callback of a sequence may have killed or completed it.
            if (!active || isComplete) return;
            if (onUpdate != null) onUpdate();
            if (reached && active && !isComplete)
            {
                isComplete = true;
                if (sequenceParent == null) active = false;
                if (onComplete != null) onComplete();
            }
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Action<float>> setup;
        private Action<float> apply;

        /// <summary>setup reads the start value and returns what applies an eased fraction.</summary>
        internal Tweener(Func<Action<float>> setup, float duration, object target)
        {
            this.setup = setup;
            this.duration = duration;
            this.target = target;
            easeType = Ease.OutQuad;
        }

        internal override void Startup()
        {
            apply = setup();
        }

        internal override void Render(float time)
        {
            apply(time >= duration ? 1f : EaseCurve.Evaluate(easeType, time / duration));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Add(float time, Tween tween, TweenCallback callback)
        {
            items.Add(new Item { time = time, tween = tween, callback = callback });
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// The sequence's ease maps its time to a position on its timeline; items are played in order
        /// up to that position, each tween finished before the next one starts.
        /// </summary>
        internal override void Render(float time)
        {
            bool end = time >= duration;
            float p = end ? duration : Math.Min(Math.Max(EaseCurve.Evaluate(easeType, time / duration) * duration, 0f), duration);
            foreach (Item item in items)
            {
                if (item.done) continue;
                if (!end && p < item.time) break;
                if (item.tween == null)
                {
                    item.done = true;
                    if (item.callback != null) item.callback();
                    if (!active || isComplete) return;
                    continue;
                }
                Tween t = item.tween;
                if (t.active) t.Goto(end ? t.duration : Math.Min(p - item.time, t.duration));
                item.done = t.isComplete || !t.active;
                if (!item.done) break;
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenDriver driver;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            Tweener t = new Tweener(() =>
            {
                float start = getter();
                return f => setter(f == 1f ? endValue : start + (endValue - start) * f);
            }, duration, null);
            Add(t);
            return t;
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        /// <summary>Kills the running tweens whose id or target is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            DropIfDriverGone();
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (Equals(t.id, targetOrId) || (t.target != null && ReferenceEquals(t.target, targetOrId)))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            tweens.RemoveAll(t => !t.active);
            return count;
        }

        internal static void Add(Tween t)
        {
            DropIfDriverGone();
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                driver = go.AddComponent<TweenDriver>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
            tweens.Add(t);
        }

        /// <summary>Moves a tween into a sequence, which plays it from then on.</summary>
        internal static void Nest(Tween t, Sequence parent)
        {
            t.sequenceParent = parent;
            tweens.Remove(t);
        }

        /// <summary>When the driver's object has been destroyed, the old tweens go with it.</summary>
        private static void DropIfDriverGone()
        {
            if (driver == null && !ReferenceEquals(driver, null))
            {
                foreach (Tween t in tweens) t.active = false;
                tweens.Clear();
                driver = null;
            }
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.sequenceParent != null) continue;
                try
                {
                    t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    // DOTween itself has no Player, so recording the exception in
                    // Player.Exceptions as well as logging it is particular to this stub.
                    Player.Exceptions.Add(e);
                    Debug.LogError("DOTween: a tween was killed after an error in it: " + e);
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    internal sealed class TweenDriver : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease;
            return t;
        }

        /// <summary>With isIndependentUpdate the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// Sequences here are built only by Append, AppendInterval and AppendCallback, while
        /// DOTween also offers Insert, Join and Prepend.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (t == null || t == s) return s;
            DOTween.Nest(t, s);
            s.Add(s.duration, t, null);
            s.duration += t.duration;
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.duration, null, callback);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Tweener t = new Tweener(() =>
            {
                Vector3 a = target.localScale;
                return f => target.localScale = f == 1f
                    ? new Vector3(endValue, endValue, endValue)
                    : new Vector3(a.x + (endValue - a.x) * f, a.y + (endValue - a.y) * f, a.z + (endValue - a.z) * f);
            }, duration, target);
            DOTween.Add(t);
            return t;
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            Tweener t = new Tweener(() =>
            {
                float start = target.position.y;
                return f =>
                {
                    Vector3 p = target.position;
                    target.position = new Vector3(p.x, f == 1f ? endValue : start + (endValue - start) * f, p.z);
                };
            }, duration, target);
            DOTween.Add(t);
            return t;
        }
    }
}
