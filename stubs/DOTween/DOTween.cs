// Stand-in for DOTween (DG.Tweening): real tweens advanced each frame by the engine stand-in -
// fades, scales, anchored positions, shakes and sequences, with delays, eases, loops (-1 for
// ever), OnComplete, unscaled updates and Kill/DOKill. A tween whose target is destroyed dies.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these two curves exist here, unlike DOTween, whose Ease enum offers many more; any
    /// other ease a script would name is unavailable.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, delayElapsed;
        internal int loops = 1, completedLoops;
        internal Ease ease = Ease.OutQuad;
        internal bool isUnscaled, isPaused, isComplete, isKilled, isSequenced;
        internal TweenCallback onComplete;

        public bool IsPlaying() { return !isKilled && !isPaused && !isComplete; }

        public void Kill(bool complete = false)
        {
            if (isKilled)
                return;
            if (complete)
                Goto(duration, true);
            isKilled = true;
        }

        public void Pause() { isPaused = true; }

        public void Play() { isPaused = false; }

        internal abstract void Startup();

        internal virtual bool TargetDestroyed { get { return target is UnityEngine.Object && (UnityEngine.Object)target == null; } }

        internal abstract void Apply(float position);

        /// <summary>Moves to a position on the timeline, firing OnComplete when the last loop ends.</summary>
        internal void Goto(float position, bool finish)
        {
            Apply(position);
            if (finish && !isComplete)
            {
                isComplete = true;
                if (onComplete != null)
                    onComplete();
            }
        }

        /// <summary>DOTween's default ease is OutQuad.</summary>
        internal float Eased(float t)
        {
            return ease == Ease.Linear ? t : 1 - (1 - t) * (1 - t);
        }

        /// <summary>One frame of this root tween: delay, then elapsed time, loops and completion.</summary>
        internal void Advance(float dt)
        {
            if (isKilled || isPaused || isComplete)
                return;
            if (TargetDestroyed)
            {
                isKilled = true;
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                    return;
                dt = delayElapsed - delay;
            }
            if (elapsed == 0 && completedLoops == 0)
                Startup();
            elapsed += dt;
            while (duration > 0 && elapsed >= duration && (loops < 0 || completedLoops + 1 < loops))
            {
                elapsed -= duration;
                completedLoops++;
                Apply(LoopPosition(duration));
            }
            if (loops >= 0 && completedLoops + 1 >= loops && elapsed >= duration)
            {
                Goto(LoopPosition(duration), true);
                isKilled = true;
                return;
            }
            Apply(LoopPosition(elapsed));
        }

        float LoopPosition(float time)
        {
            float t = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            return Eased(t) * duration;
        }
    }

    /// <summary>A tween of one value from where it is at start-up to an end value.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> setter;

        internal override void Startup()
        {
            if (startup != null)
                startup();
        }

        internal override void Apply(float position)
        {
            if (TargetDestroyed)
                return;
            setter(duration <= 0 ? 1 : position / duration);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();
        readonly HashSet<Tween> started = new HashSet<Tween>();

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.isSequenced = true;
            children.Add(new KeyValuePair<float, Tween>(atPosition + t.delay, t));
            duration = Math.Max(duration, atPosition + t.delay + t.duration);
            return this;
        }

        internal override void Startup() { }

        /// <summary>As with DOTween's safe mode, a sequence dies with the target of any of its tweens.</summary>
        internal override bool TargetDestroyed { get { return base.TargetDestroyed || children.Any(c => c.Value.TargetDestroyed); } }

        internal override void Apply(float position)
        {
            foreach (KeyValuePair<float, Tween> child in children)
            {
                Tween t = child.Value;
                if (position < child.Key)
                    continue;
                if (started.Add(t))
                    t.Startup();
                float local = t.duration <= 0 ? 1 : Mathf.Clamp01((position - child.Key) / t.duration);
                t.Goto(t.Eased(local) * t.duration, local >= 1);
                if (local < 1)
                    t.isComplete = false;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.AddFrameHook(Update);
            Engine.AddResetHook(tweens.Clear);
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> matching = tweens.Where(t => !t.isKilled && t.target == targetOrId).ToList();
            foreach (Tween t in matching)
                t.Kill(complete);
            return matching.Count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToList())
            {
                if (!t.isSequenced)
                    t.Advance(t.isUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => t.isKilled || t.isSequenced);
        }

        internal static Tweener To(object target, float duration, Action startup, Action<float> setter)
        {
            return Add(new Tweener { target = target, duration = duration, startup = startup, setter = setter });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        /// <summary>A sequence has no target of its own; this gives it one for Kill and DOKill.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        /// <summary>True: the tween runs on unscaled time and goes on while the game is paused.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isUnscaled = isIndependentUpdate; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic graphic, float endValue, float duration)
        {
            float from = 0;
            return DOTween.To(graphic, duration, () => from = graphic.color.a, p =>
            {
                Color c = graphic.color;
                graphic.color = new Color(c.r, c.g, c.b, from + (endValue - from) * p);
            });
        }

        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.To(transform, duration, () => from = transform.localScale, p => transform.localScale = from + (endValue - from) * p);
        }

        public static Tweener DOScale(this Transform transform, float endValue, float duration) { return transform.DOScale(Vector3.one * endValue, duration); }

        public static Tweener DOAnchorPos(this RectTransform rect, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = Vector2.zero;
            return DOTween.To(rect, duration, () => from = rect.anchoredPosition, p =>
            {
                Vector2 v = from + (endValue - from) * p;
                rect.anchoredPosition = snapping ? new Vector2(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y)) : v;
            });
        }

        /// <summary>Shakes the scale around where it was, weaker as it goes, and ends back there.</summary>
        public static Tweener DOShakeScale(this Transform transform, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 from = Vector3.one;
            System.Random random = new System.Random();
            return DOTween.To(transform, duration, () => from = transform.localScale, p =>
            {
                // The vibrato and randomness arguments are ignored: each frame draws one new
                // random offset and adds it equally to all three axes. DOTween instead uses
                // vibrato for how many shakes there are and randomness for how far their direction
                // varies.
                float amount = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1) * (float)(random.NextDouble() * 2 - 1);
                transform.localScale = from + Vector3.one * amount;
            }).SetEase(Ease.Linear);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
