// Stand-in for DOTween (DG.Tweening): tweens and sequences advanced each frame with scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutSine, OutQuad, OutBack, OutBounce }

    public enum LoopType { Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360 }

    public struct Color2
    {
        public Color ca, cb;

        public Color2(Color ca, Color cb) { this.ca = ca; this.cb = cb; }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            PlayerLoopHooks.AfterUpdate += Update;
            PlayerLoopHooks.Reset += () =>
            {
                foreach (Tween t in tweens) t.active = false;
                tweens.Clear();
            };
        }

        internal static void Add(Tween t) { tweens.Add(t); }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        // Playing tweens advance after Update by the scaled delta, so timeScale 0 holds them.
        static void Update()
        {
            float dt = Time.deltaTime;
            if (dt > 0)
            {
                foreach (Tween t in tweens.ToArray())
                {
                    if (t.active && !t.complete) t.Advance(dt);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        // A callback that throws is reported and swallowed, as DOTween's safe mode does.
        internal static void Call(Action action)
        {
            if (action == null) return;
            try { action(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e); }
        }

        internal static Tweener Float(UnityEngine.Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float s = getter();
                return p => setter(s + (endValue - s) * p);
            });
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Float(null, getter, setter, endValue, duration);
        }

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                int s = getter();
                return p => setter(Mathf.RoundToInt(s + (endValue - s) * p));
            });
        }

        public static Sequence Sequence() { return new Sequence(); }
    }

    /// <summary>Shared play state: plays on creation, auto-killed when complete unless told not to.</summary>
    public abstract class Tween
    {
        internal bool active = true, autoKill = true, complete;
        internal float duration, delay, waited, elapsed;
        internal Action onComplete, onUpdate;

        internal Tween() { DOTween.Add(this); }

        internal virtual float Full => duration;

        // Places the tween at a time past its delay; false when its target is gone.
        internal abstract bool Goto(float time);

        internal abstract void Rewind();

        internal void Advance(float dt)
        {
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
                waited = delay;
            }
            elapsed += dt;
            bool done = elapsed >= Full;
            if (done) elapsed = Full;
            if (!Goto(elapsed))
            {
                active = false;
                return;
            }
            DOTween.Call(onUpdate);
            if (!done || !active) return;
            complete = true;
            DOTween.Call(onComplete);
            if (autoKill) active = false;
        }

        public void Kill() { active = false; }

        /// <summary>Back to the start values and playing again, delay included; a killed tween stays dead.</summary>
        public void Restart()
        {
            if (!active) return;
            Rewind();
            waited = elapsed = 0;
            complete = false;
        }

        public bool IsComplete() { return active && complete; }

        /// <summary>False once killed, by Kill or on completion.</summary>
        public bool IsActive() { return active; }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> startup;
        Action<float> set;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;

        /// <summary>startup reads the start value on the first update and returns the setter for an eased factor.</summary>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        internal override float Full => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal override bool Goto(float time)
        {
            if ((object)target != null && target == null) return false;
            int loop = 0;
            float frac = 1;
            if (duration > 0)
            {
                loop = (int)(time / duration);
                frac = time / duration - loop;
            }
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                frac = 1;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1 - frac;
            float p = Evaluate(ease, frac) + (loopType == LoopType.Incremental ? loop : 0);
            try
            {
                if (set == null) set = startup();
                set(p);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween was stopped by an error: " + e.Message);
                return false;
            }
        }

        internal override void Rewind()
        {
            if (set != null) Goto(0);
        }

        static float Evaluate(Ease ease, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return 0.5f * (1 - Mathf.Cos(Mathf.PI * t));
                case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return t * (2 - t);
            }
        }
    }

    /// <summary>A timeline of tweeners and callbacks; linear, played as one tween.</summary>
    public class Sequence : Tween
    {
        struct Item
        {
            public float at, end;
            public Tweener tween;
            public Action callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastAt, last = -1;

        internal Sequence() { }

        public Sequence Append(Tweener t) { return Insert(duration, t); }

        public Sequence Join(Tweener t) { return Insert(lastAt, t); }

        public Sequence Insert(float atPosition, Tweener t)
        {
            DOTween.Remove(t);
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { at = atPosition, end = atPosition + t.Full, tween = t });
            lastAt = atPosition;
            duration = Mathf.Max(duration, atPosition + t.Full);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            items.Add(new Item { at = duration, end = duration, callback = callback });
            lastAt = duration;
            return this;
        }

        // Moves from the last position to time: tweens in reach are set, callbacks passed are called.
        internal override bool Goto(float time)
        {
            float from = last;
            last = time;
            foreach (Item item in items.ToArray())
            {
                if (item.tween == null)
                {
                    if (item.at > from && item.at <= time) DOTween.Call(item.callback);
                    continue;
                }
                if (!item.tween.active || time < item.at || from >= item.end) continue;
                item.tween.Goto(Mathf.Min(time, item.end) - item.at);
                DOTween.Call(item.tween.onUpdate);
                if (time >= item.end) DOTween.Call(item.tween.onComplete);
            }
            return true;
        }

        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (items[i].tween != null) items[i].tween.Rewind();
            }
            last = -1;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease) { t.ease = ease; return t; }

        /// <summary>loops -1 repeats forever.</summary>
        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType)
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static Tweener SetDelay(this Tweener t, float delay) { t.delay = delay; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }

        public static T OnUpdate<T>(this T t, Action action) where T : Tween { t.onUpdate = action; return t; }
    }
}
