// Stand-in for the DOTween library (DG.Tweening): a small working replacement. Tweens move a value from
// where it is when they start to the end over the duration, on game time (paused at time scale 0),
// straight (no easing). Shakes add random offsets that die out and end at the start value (or at
// ChangeEndValue). Sequences run appended tweens one after another and joined ones together. Own code,
// written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each tween adds itself to DOTween.active when it is made, and is advanced there on each
    /// LateTick by Time.deltaTime. On its first tick it only starts, capturing its start value,
    /// without moving time. A sequence removes the tweens it takes from that list and drives them
    /// from its own time.
    /// </summary>
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal bool started, completed, killed, nested;
        internal TweenCallback onComplete;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.active.Add(this);
        }

        internal abstract void Begin();
        internal abstract void Apply(float progress);

        /// <summary>Advances to the given time; true once complete.</summary>
        internal bool Goto(float time)
        {
            if (completed || killed) return true;
            if (target is UnityEngine.Object o && !o) { killed = true; return true; }
            if (!started) { started = true; Begin(); }
            elapsed = Math.Min(time, duration);
            Apply(duration <= 0 ? 1 : elapsed / duration);
            if (elapsed < duration) return false;
            completed = true;
            onComplete?.Invoke();
            return true;
        }

        public void Kill(bool complete = false)
        {
            if (complete) Goto(duration);
            killed = true;
        }

        public YieldInstruction WaitForCompletion() => new TweenWait { tween = this };

        internal bool Done => completed || killed;
    }

    sealed class TweenWait : YieldInstruction
    {
        internal Tween tween;
        internal override bool KeepWaiting => !tween.Done;
    }

    public class Tweener : Tween
    {
        readonly Func<Tweener, Action<float>> begin;
        Action<float> apply;
        internal Vector3? endValue;

        internal Tweener(object target, float duration, Func<Tweener, Action<float>> begin) : base(target, duration) { this.begin = begin; }
        internal override void Begin() => apply = begin(this);
        internal override void Apply(float progress) => apply(progress);

        /// <summary>
        /// Only the shake tweens read endValue here, and snapStartValue is ignored; in DOTween a
        /// changed end value also takes effect for moves, scales and the other tweens.
        /// </summary>
        public Tweener ChangeEndValue(Vector3 newEndValue, float newDuration = -1, bool snapStartValue = false)
        {
            endValue = newEndValue;
            if (newDuration > 0) duration = newDuration;
            return this;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> steps = new List<(Tween, float)>();
        float lastAt;

        internal Sequence() : base(null, 0) { }

        public Sequence Append(Tween t) => Insert(t, duration);
        public Sequence Join(Tween t) => Insert(t, lastAt);

        Sequence Insert(Tween t, float at)
        {
            // A sequence that has started takes nothing more; the tween plays on its own.
            if (started) return this;
            t.nested = true;
            DOTween.active.Remove(t);
            steps.Add((t, at));
            lastAt = at;
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        internal override void Begin() { }
        internal override void Apply(float progress)
        {
            float time = progress * duration;
            foreach ((Tween t, float at) in steps)
                if (time >= at) t.Goto(time - at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween() { Engine.LateTick += () => Update(Time.deltaTime); }

        public static Sequence Sequence() => new Sequence();

        static void Update(float deltaTime)
        {
            foreach (Tween t in active.ToArray())
                if (!t.nested && t.Goto(t.elapsed + (t.started ? deltaTime : 0))) active.Remove(t);
        }

        internal static int Kill(object target, bool complete)
        {
            Tween[] found = active.Where(t => !t.nested && !t.Done && ReferenceEquals(t.target, target)).ToArray();
            foreach (Tween t in found) t.Kill(complete);
            active.RemoveAll(t => t.Done);
            return found.Length;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>A tween of one or more axes of a vector; the other axes are left as they are.</summary>
        static Tweener Axes(Transform t, float d, bool scale, float? x, float? y, float? z) =>
            new Tweener(t, d, tw =>
            {
                Vector3 s = scale ? t.localScale : t.position;
                return p =>
                {
                    Vector3 v = scale ? t.localScale : t.position;
                    if (x is float ex) v.x = Mathf.Lerp(s.x, ex, p);
                    if (y is float ey) v.y = Mathf.Lerp(s.y, ey, p);
                    if (z is float ez) v.z = Mathf.Lerp(s.z, ez, p);
                    if (scale) t.localScale = v; else t.position = v;
                };
            });

        /// <summary>
        /// snapping is ignored here, whereas DOTween rounds the values to whole numbers when it is
        /// set.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => Axes(t, duration, false, endValue.x, endValue.y, endValue.z);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) => Axes(t, duration, false, endValue, null, null);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) => Axes(t, duration, false, null, endValue, null);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => Axes(t, duration, true, endValue, endValue, endValue);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) => Axes(t, duration, true, endValue, null, null);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) => Axes(t, duration, true, null, endValue, null);

        /// <summary>
        /// Euler angles are lerped as plain numbers, so going from 350 to 10 degrees turns back
        /// across 340 degrees, unlike DOTween's default mode, which takes the shortest way of 20
        /// degrees.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, tw => { Vector3 s = t.rotation.eulerAngles; return p => t.rotation = Quaternion.Euler(Vector3.Lerp(s, endValue, p)); });

        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            new Tweener(t, duration, tw =>
            {
                Vector3 s = t.position;
                return p =>
                {
                    float hop = p * numJumps % 1;
                    t.position = Vector3.Lerp(s, endValue, p) + Vector3.up * (p >= 1 ? 0 : jumpPower * 4 * hop * (1 - hop));
                };
            });

        /// <summary>
        /// vibrato and randomness are ignored: each frame takes a fresh random direction in the x-y
        /// plane, while DOTween uses vibrato to set how many shakes there are.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            new Tweener(t, duration, tw =>
            {
                Vector3 s = t.position;
                return p => t.position = p >= 1 ? tw.endValue ?? s : s + Offset(strength * (fadeOut ? 1 - p : 1));
            });

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            new Tweener(t, duration, tw =>
            {
                Vector3 s = t.rotation.eulerAngles;
                return p => t.rotation = Quaternion.Euler(p >= 1 ? tw.endValue ?? s : s + new Vector3(0, 0, UnityEngine.Random.Range(-1f, 1f) * strength * (fadeOut ? 1 - p : 1)));
            });

        static Vector3 Offset(float strength)
        {
            float angle = UnityEngine.Random.Range(0f, 2 * (float)Math.PI);
            return new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0) * strength;
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            new Tweener(target, duration, tw => { float s = target.alpha; return p => target.alpha = Mathf.Lerp(s, endValue, p); });

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            new Tweener(target, duration, tw => { float s = target.orthographicSize; return p => target.orthographicSize = Mathf.Lerp(s, endValue, p); });

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
