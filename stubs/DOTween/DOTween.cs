// Stand-in for the DOTween SDK (DG.Tweening): tweens and sequences ticked by the stand-in engine (Engine.Tick) toward their end values.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { InOutSine, OutBounce }

    public enum LoopType { Restart }

    public enum RotateMode { FastBeyond360 }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        static DOTween()
        {
            Engine.Tick += (deltaTime, unscaledDeltaTime) => Update(deltaTime, unscaledDeltaTime);
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween) { running.Add(tween); }

        internal static void Remove(Tween tween) { running.Remove(tween); }

        static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in running.ToArray())
            {
                if (!tween.killed && !tween.nested) tween.Advance(tween.independentUpdate ? unscaledDeltaTime : deltaTime);
            }
            running.RemoveAll(t => t.killed || t.nested);
        }

        internal static void Fire(Action callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>A tween or a sequence: a timeline of one duration, played by ticks, with its callbacks.</summary>
    public abstract class Tween
    {
        internal float duration;
        internal float position;
        internal int loops = 1;
        internal int loopsDone;
        internal Ease? ease;
        internal bool independentUpdate;
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        internal bool killed;
        internal bool nested;
        internal Action onStart;
        internal Action onComplete;

        internal abstract bool TargetGone();

        /// <summary>Sets the values for time t (0..duration) on the timeline.</summary>
        internal abstract void Goto(float t);

        internal virtual void ResetCallbacks() { started = false; completed = false; }

        internal float Eased(float t)
        {
            if (duration <= 0f) return 1f;
            float x = Math.Clamp(t / duration, 0f, 1f);
            switch (ease)
            {
                case Ease.InOutSine:
                    return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (x < 1f / d) return n * x * x;
                    if (x < 2f / d) { x -= 1.5f / d; return n * x * x + 0.75f; }
                    if (x < 2.5f / d) { x -= 2.25f / d; return n * x * x + 0.9375f; }
                    x -= 2.625f / d;
                    return n * x * x + 0.984375f;
                default:
                    return x;
            }
        }

        internal void Advance(float dt)
        {
            if (killed || !playing || completed) return;
            if (TargetGone())
            {
                Kill();
                return;
            }
            if (!started)
            {
                started = true;
                DOTween.Fire(onStart);
            }
            position += dt;
            while (duration > 0f && position >= duration && (loops < 0 || loopsDone + 1 < loops))
            {
                Goto(duration);
                loopsDone++;
                position -= duration;
                ResetCallbacks();
                started = true;
            }
            if (position >= duration)
            {
                position = duration;
                Goto(duration);
                completed = true;
                DOTween.Fire(onComplete);
                Kill();
            }
            else
            {
                Goto(position);
            }
        }

        public void Kill()
        {
            killed = true;
            DOTween.Remove(this);
        }

        /// <summary>
        /// includeDelay is ignored here, since tweens in this stub carry no delay; DOTween replays
        /// a tween's delay on restart when it is true.
        /// </summary>
        public void Restart(bool includeDelay = true)
        {
            if (killed) return;
            position = 0f;
            loopsDone = 0;
            ResetCallbacks();
            Goto(0f);
            playing = true;
        }
    }

    /// <summary>A tween of one value of one engine object, from its value at the start to an end value.</summary>
    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Action capture;
        readonly Action<float> apply;
        bool captured;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.capture = capture;
            this.apply = apply;
            DOTween.Add(this);
        }

        internal override bool TargetGone() { return target == null; }

        internal override void Goto(float t)
        {
            if (TargetGone()) return;
            if (!captured)
            {
                captured = true;
                capture();
            }
            apply(Eased(t));
        }

        /// <summary>Played by a sequence at local time t: callbacks at its start and end.</summary>
        internal void GotoNested(float t)
        {
            if (TargetGone()) return;
            if (!started)
            {
                started = true;
                DOTween.Fire(onStart);
            }
            Goto(Math.Min(t, duration));
            if (t >= duration && !completed)
            {
                completed = true;
                DOTween.Fire(onComplete);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tweener>> items = new List<KeyValuePair<float, Tweener>>();

        internal Sequence() { }

        /// <summary>
        /// Only a Tweener is inserted in this stub: a Sequence or other tween passed in is dropped,
        /// and the call still returns this. DOTween nests whole sequences.
        /// </summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            var tweener = t as Tweener;
            if (tweener == null) return this;
            tweener.nested = true;
            DOTween.Remove(tweener);
            items.Add(new KeyValuePair<float, Tweener>(atPosition, tweener));
            duration = Math.Max(duration, atPosition + tweener.duration);
            return this;
        }

        internal override bool TargetGone()
        {
            if (items.Count == 0) return false;
            foreach (var item in items)
            {
                if (!item.Value.TargetGone()) return false;
            }
            return true;
        }

        internal override void ResetCallbacks()
        {
            base.ResetCallbacks();
            foreach (var item in items) item.Value.ResetCallbacks();
        }

        internal override void Goto(float t)
        {
            float at = duration <= 0f ? 0f : Eased(t) * duration;
            if (t >= duration) at = duration;
            foreach (var item in items)
            {
                if (at >= item.Key) item.Value.GotoNested(at - item.Key);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnStart<T>(this T t, Action action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Plays the timeline loops times in all; -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = target.localScale,
                f => target.localScale = new Vector3(Lerp(from.x, endValue, f), Lerp(from.y, endValue, f), Lerp(from.z, endValue, f)));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.localPosition.x, f =>
            {
                var p = target.localPosition;
                target.localPosition = new Vector3(Lerp(from, endValue, f), p.y, p.z);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.localPosition.y, f =>
            {
                var p = target.localPosition;
                target.localPosition = new Vector3(p.x, Lerp(from, endValue, f), p.z);
            });
        }

        /// <summary>Turns through every degree between the start and the end; the angles read modulo 360, as Unity reports them.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = default(Vector3);
            return new Tweener(target, duration, () => from = target.localEulerAngles,
                f => target.localEulerAngles = new Vector3(Wrap(Lerp(from.x, endValue.x, f)), Wrap(Lerp(from.y, endValue.y, f)), Wrap(Lerp(from.z, endValue.z, f))));
        }

        static float Wrap(float angle)
        {
            float a = angle % 360f;
            return a < 0f ? a + 360f : a;
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a, f =>
            {
                var c = target.color;
                target.color = new Color(c.r, c.g, c.b, Lerp(from, endValue, f));
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.alpha, f => target.alpha = Lerp(from, endValue, f));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default(Vector2);
            return new Tweener(target, duration, () => from = target.anchoredPosition, f =>
            {
                var p = new Vector2(Lerp(from.x, endValue.x, f), Lerp(from.y, endValue.y, f));
                if (snapping) p = new Vector2((float)Math.Round(p.x), (float)Math.Round(p.y));
                target.anchoredPosition = p;
            });
        }
    }
}
