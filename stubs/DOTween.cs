// Stand-in for DOTween (DG.Tweening): each frame a tween moves its value in a straight line from where it
// started to its end over its duration, in scaled time unless SetUpdate(true); sequences play in turn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InBack, OutBack }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal bool unscaled, started, completed, killed;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        internal virtual float Length => delay + duration;

        /// <summary>Moves to time t of one loop; true once the loop has ended.</summary>
        internal virtual bool Goto(float t)
        {
            if (t < delay - 1e-4f) return false;
            if (!started) { started = true; begin?.Invoke(); }
            // Progress here is always linear. The ease is stored but never used, whereas DOTween
            // shapes progress by the ease, OutQuad when none is set.
            apply?.Invoke(duration <= 0 ? 1 : Math.Clamp((t - delay) / duration, 0, 1));
            return t >= Length - 1e-4f;
        }

        internal virtual void Restart() => started = false;

        internal void Complete()
        {
            completed = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Action from;
    }

    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();

        /// <summary>
        /// A sequence's own delay is ignored here, whereas DOTween waits it out before the first
        /// item.
        /// </summary>
        internal override float Length => items.Sum(i => i.Length);

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add(t);
            return this;
        }

        internal override bool Goto(float t)
        {
            foreach (var i in items)
            {
                if (t < -1e-4f) break;
                if (!i.completed && !i.killed && i.Goto(t)) i.Complete();
                t -= i.Length;
            }
            return t >= -1e-4f;
        }

        internal override void Restart() => items.ForEach(i => { i.completed = false; i.Restart(); });
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        public static void Kill(object target) => tweens.Where(t => t.target == target).ToList().ForEach(t => t.killed = true);

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        internal static void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed) continue;
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                if (!t.Goto(t.elapsed)) continue;
                // Here any positive loop count plays once, whereas DOTween repeats the tween that
                // many times. A negative count loops forever.
                if (t.loops < 0)
                {
                    t.elapsed = 0;
                    // Each new loop starts from the target's current value, so after the first
                    // loop it stays at the end. DOTween's default restart loop jumps back to the
                    // start value.
                    t.Restart();
                    continue;
                }
                t.killed = true;
                t.Complete();
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var start = default(T);
            var tween = Add(new Tweener { target = target, duration = duration });
            tween.begin = () => start = get();
            tween.apply = k => set(lerp(start, end, k));
            tween.from = () =>
            {
                var now = get();
                set(end);
                end = now;
            };
            return tween;
        }

        internal static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration) =>
            To(target, get, set, end, duration, (a, b, k) => a + (b - a) * k);

        internal static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            To(target, get, set, end, duration, Vector3.LerpUnclamped);
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            DOTween.Add(new Tween { duration = delay, unscaled = ignoreTimeScale, onComplete = callback });
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null) t.killed = true;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>The target jumps to the given value at once and tweens back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener { t.from(); return t; }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.position, v => t.position = v, end, duration);

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            DOTween.To(t, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), end, duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
            DOTween.To(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), end, duration);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration) =>
            DOTween.To(t, () => t.sizeDelta, v => t.sizeDelta = v, end, duration);

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
            DOTween.To(g, () => g.alpha, v => g.alpha = v, end, duration);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            DOTween.To(g, () => g.color.a, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v), end, duration);
    }
}
