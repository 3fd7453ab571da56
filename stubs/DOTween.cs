/*
 * A small working replacement for the DOTween tween library, written from its callers in this
 * project. Tweens really run: a hidden MonoBehaviour that the library makes for itself moves each
 * one every frame by the scaled frame time, through its ease and loops, and calls its callbacks;
 * at time scale 0 none is stepped, OnUpdate included.
 * A tween takes its start value on its first step and ends after its duration: n times
 * Time.fixedDeltaTime ends in exactly n frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum UpdateType { Fixed }

    public enum LogBehaviour { ErrorsOnly }

    public delegate void TweenCallback();

    public class Tween
    {
        public object id;
        internal UnityEngine.Object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool started;
        internal int createdFrame = Time.frameCount;
        internal double elapsed;

        public float Duration(bool includeLoops = true)
        {
            return includeLoops && loops > 1 ? duration * loops : duration;
        }

        /// <summary>Puts the tween at a time within one loop, taking its start values first.</summary>
        internal void Goto(double time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            Apply(time);
        }

        internal virtual void Startup() { }
        internal virtual void Apply(double time) { }

        internal float Eased(double time)
        {
            float t = duration > 0 ? (float)Math.Min(1, Math.Max(0, time / duration)) : 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                default:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
            }
        }

        /// <summary>One frame of a running tween; true when it has ended.</summary>
        internal bool Update(double delta)
        {
            elapsed += delta;
            bool complete = loops >= 0 && elapsed >= duration * loops - Engine.Epsilon;
            int loop = duration > 0 ? (int)Math.Floor((elapsed + Engine.Epsilon) / duration) : 0;
            double local = elapsed - loop * duration;
            if (complete)
            {
                loop = Math.Max(loops - 1, 0);
                local = duration;
            }
            Goto(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local);
            if (onUpdate != null) onUpdate();
            return complete;
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> set;

        internal override void Startup() { startup(); }
        internal override void Apply(double time) { set(Eased(time)); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAppend;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { lastAppend = duration; return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(lastAppend, t); }
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.Duration());
            return this;
        }

        internal override void Apply(double time)
        {
            double position = duration * Eased(time);
            foreach (var item in items)
            {
                if (position >= item.at) item.tween.Goto(Math.Min(position - item.at, item.tween.duration));
                else if (item.tween.started) item.tween.Goto(0);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true, LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly)
        {
            if (component == null) component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b) => a + b, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b) => a + b, (a, b, t) => a + (b - a) * t);
        }

        /// <summary>Ends every tween whose id equals the one given, without its OnComplete.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = tweens.Where(t => !t.killed && Equals(t.id, targetOrId)).ToList();
            foreach (var t in found) t.killed = true;
            tweens.RemoveAll(t => t.killed);
            return found.Count;
        }

        static Tweener Make<T>(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            var tween = new Tweener { duration = duration };
            T from = default(T), to = endValue;
            tween.startup = () =>
            {
                from = getter();
                to = tween.isRelative ? add(from, endValue) : endValue;
            };
            tween.set = t => setter(lerp(from, to, t));
            return Add(tween);
        }

        static T Add<T>(T tween) where T : Tween
        {
            Init();
            tweens.Add(tween);
            return tween;
        }

        internal static void Update()
        {
            if (Time.deltaTime <= 0) return;
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.createdFrame == Time.frameCount) continue;
                if (!ReferenceEquals(t.target, null) && t.target == null)
                {
                    t.killed = true;
                    continue;
                }
                if (Engine.Call(() => t.Update(Time.deltaTime), true) && !t.killed)
                {
                    t.killed = true;
                    if (t.onComplete != null) Engine.Call(() => { t.onComplete(); return true; }, false);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    /// <summary>The hidden object that drives the tweens each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.isRelative = true; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(UnityEngine.Object target, Tweener tween)
        {
            tween.target = target;
            return tween;
        }

        static Tweener Move(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return Move(target, DOTween.To(get, set, end, duration));
        }

        static Tweener Move(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return Move(target, DOTween.To(get, set, end, duration));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(t, () => t.position, v => t.position = v, endValue, duration);
        }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration);
        }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration);
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Move(t, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), endValue, duration);
        }
        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return Move(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Move(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), endValue, duration);
        }
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
        }
        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            return Move(image, () => image.color.a, a => image.color = new Color(image.color.r, image.color.g, image.color.b, a), endValue, duration);
        }
    }
}
