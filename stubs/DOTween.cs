// A small working replacement for DOTween (Demigiant, http://dotween.demigiant.com), written for this
// project from its callers in src/: only the types and members they call, with
// DOTween's signatures. Tweens really interpolate their targets over time, with DOTween's eases,
// delays, loops, callbacks and kill rules; they are driven only by DG.Tweening.Core.TweenManager.Update,
// which the engine stand-in (UnityEngine.Engine.Step) calls once per frame.
// Left out because nobody needs them: snapping (accepted, not applied), time scale, path resolution
// and gizmos, LoopType.Incremental, nested tweens in sequences (Append/Join/Insert), SetLookAt's up
// vector (the target only turns about Y).

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Unset (the value of a serialized Ease field nobody set) behaves as OutQuad, as in DOTween.
    public enum Ease { Unset, Linear, InOutSine, InQuad, OutQuad, InOutQuad, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, OutElastic, InBack, OutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Lacks DOTween's WorldAxisAdd, which there stands before LocalAxisAdd, so LocalAxisAdd is 2
    /// here where DOTween's is 3.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// Only Full3D: DOTween's PathMode begins with Ignore, so Full3D is 0 here and 1 there, and the
    /// mode passed to DOPath changes nothing here.
    /// </summary>
    public enum PathMode { Full3D }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;
        internal bool active = true, started;
        float elapsedDelay, position;
        int completedLoops;

        internal Tween() { }

        // Captures the start values (once, when the delay has elapsed).
        internal abstract void Startup();
        // Sets the target for a time in [0, duration] inside loop number `loop` (already mirrored for Yoyo).
        internal abstract void Apply(float time, int loop, bool fireCallbacks);

        // As DOTween's safe mode: an error in a callback is logged and the tween goes on.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        void ApplyLoop(float loopTime, int loop, bool fireCallbacks)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            Apply(backwards ? duration - loopTime : loopTime, loop, fireCallbacks && !backwards);
        }

        internal void DoUpdate(float deltaTime)
        {
            if (TargetDestroyed) { active = false; return; }
            if (!started)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay) return;
                deltaTime = elapsedDelay - delay;
                started = true;
                Startup();
                Call(onStart);
                if (!active) return;
            }
            position += deltaTime;
            int steps = 0;
            bool complete = false;
            while (position >= duration && !complete)
            {
                ApplyLoop(duration, completedLoops, true);
                position -= duration;
                completedLoops++;
                steps++;
                complete = loops >= 0 && completedLoops >= loops;
                if (duration <= 0) break;
            }
            if (!complete) ApplyLoop(position, completedLoops, true);
            if (!active) return;
            Call(onUpdate);
            for (int i = 0; i < steps && active; i++) Call(onStepComplete);
            if (complete && active)
            {
                active = false;
                Call(onComplete);
            }
        }

        // complete: jump to the end value and call OnComplete (not OnStart, OnStepComplete or a
        // sequence's own callbacks, as DOTween). Endless tweens are not completed, only killed.
        internal void DoKill(bool complete)
        {
            if (!active) return;
            active = false;
            if (!complete || loops < 0 || TargetDestroyed) return;
            if (!started) { started = true; Startup(); }
            ApplyLoop(duration, loops - 1, false);
            Call(onUpdate);
            Call(onComplete);
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> setter; // takes the eased fraction (0 = start value, 1 = end value)

        internal Tweener() { ease = Ease.OutQuad; }

        internal override void Startup() => startup?.Invoke();

        internal override void Apply(float time, int loop, bool fireCallbacks)
            => setter(EaseManager.Evaluate(ease, duration > 0 ? time / duration : 1f));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float time, Tweener tween, TweenCallback callback)> items = new List<(float, Tweener, TweenCallback)>();
        int nextCallback, callbackLoop;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float time, Tweener tween, TweenCallback callback) => items.Add((time, tween, callback));

        internal override void Startup() { }

        // Children are positioned on the eased sequence time; callbacks fire once per loop as the
        // (forward) playhead reaches them.
        internal override void Apply(float time, int loop, bool fireCallbacks)
        {
            float t = duration > 0 ? EaseManager.Evaluate(ease, time / duration) * duration : 0f;
            foreach (var item in items)
            {
                if (item.tween == null) continue;
                if (!item.tween.started) { item.tween.started = true; item.tween.Startup(); }
                item.tween.Apply(Mathf.Clamp(t - item.time, 0f, item.tween.duration), 0, false);
            }
            if (loop != callbackLoop) { callbackLoop = loop; nextCallback = 0; }
            for (; nextCallback < items.Count && items[nextCallback].time <= t && active; nextCallback++)
                if (fireCallbacks) Call(items[nextCallback].callback);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        /// <summary>
        /// Matches tweens by target only, where DOTween also matches ids; tweens here cannot be
        /// given an id.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false) => TweenManager.Kill(targetOrId, complete);
    }

    public static class DOVirtual
    {
        // As DOTween: an empty sequence whose only step ends after `delay`. There is no time scale here.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Sequence().AppendInterval(delay).OnStepComplete(callback);
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        /// <summary>
        /// DOTween ignores loops set on a tween that has already started or sits in a sequence;
        /// here they are always taken, even mid-play.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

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

        // The target's forwardDirection (its local axis, default forward) turns toward the point
        // lookAhead (0..1 of the path) further on, about the world Y axis only.
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.plugOptions.hasLookAt = true;
            t.plugOptions.lookAhead = lookAhead;
            t.plugOptions.forward = forwardDirection ?? Vector3.forward;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => TweenManager.Kill(target, complete);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => To(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => ToAxis(target, () => target.position, v => target.position = v, 2, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => ToAxis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => ToAxis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
            => ToAxis(target, () => target.localPosition, v => target.localPosition = v, 2, endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => To(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => ToAxis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => To(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, Quaternion.SlerpUnclamped);

        public static Tweener DOFade(this Image target, float endValue, float duration)
            => To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, LerpFloat);

        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => To(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => To(target, () => target.volume, v => target.volume = v, endValue, duration, LerpFloat);

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration);

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
            => Jump(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration);

        // The path starts at the target's position when the tween starts, as in DOTween, and is
        // travelled at an even speed along its straight segment lengths.
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var t = new TweenerCore<Vector3, Path, PathOptions>();
            Vector3[] waypoints = (Vector3[])path.Clone();
            Path p = null;
            return Play(t, target, duration, () => p = new Path(pathType, target.position, waypoints), e =>
            {
                Vector3 position = p.GetPoint(e);
                target.position = position;
                PathOptions o = t.plugOptions;
                if (!o.hasLookAt) return;
                Vector3 direction = e + o.lookAhead <= 1f ? p.GetPoint(e + o.lookAhead) - position : position - p.GetPoint(e - o.lookAhead);
                if (direction.x == 0f && direction.z == 0f) return;
                target.rotation = Quaternion.Euler(0f, Yaw(direction) - Yaw(o.forward), 0f);
            });
        }

        static float Yaw(Vector3 v) => (float)(Math.Atan2(v.x, v.z) * 180.0 / Math.PI);

        static float LerpFloat(float a, float b, float e) => a + (b - a) * e;

        static T Play<T>(T t, Component target, float duration, Action startup, Action<float> setter) where T : Tweener
        {
            t.target = target;
            t.duration = duration;
            t.startup = startup;
            t.setter = setter;
            return TweenManager.Add(t);
        }

        static Tweener To<T>(Component target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T startValue = default(T);
            return Play(new Tweener(), target, duration, () => startValue = getter(), e => setter(e == 1f ? endValue : lerp(startValue, endValue, e)));
        }

        // Tweens one axis (0 x, 1 y, 2 z) and leaves the others to whoever else moves them.
        static Tweener ToAxis(Component target, Func<Vector3> getter, Action<Vector3> setter, int axis, float endValue, float duration)
            => To(target, () => { Vector3 v = getter(); return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }, value =>
            {
                Vector3 v = getter();
                if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
                setter(v);
            }, endValue, duration, LerpFloat);

        // As DOTween: Fast takes the shortest way to the end angles, FastBeyond360 turns the whole
        // difference from the start's euler angles, LocalAxisAdd adds endValue to the start rotation.
        static Tweener Rotate(Transform target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion startRotation = Quaternion.identity;
            Vector3 startEuler = Vector3.zero, change = Vector3.zero;
            return Play(new Tweener(), target, duration, () =>
            {
                startRotation = getter();
                startEuler = startRotation.eulerAngles;
                change = mode == RotateMode.LocalAxisAdd ? endValue : endValue - startEuler;
                if (mode == RotateMode.Fast) change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
            }, e => setter(mode == RotateMode.LocalAxisAdd ? startRotation * Quaternion.Euler(change * e) : Quaternion.Euler(startEuler + change * e)));
        }

        static float Shortest(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }

        // A sequence (ease OutQuad, as DOTween's) moving x and z evenly to endValue while y hops
        // numJumps times jumpPower high (OutQuad up, mirrored down) and reaches endValue.y by OutQuad.
        static Sequence Jump(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            if (numJumps < 1) numJumps = 1;
            Vector3 start = Vector3.zero;
            var hop = new Tweener { target = target, duration = duration, ease = Ease.Linear, startup = () => start = getter() };
            hop.setter = e =>
            {
                if (e >= 1f) { setter(endValue); return; }
                float halves = Mathf.Clamp01(e) * numJumps * 2;
                int half = Math.Min((int)halves, numJumps * 2 - 1);
                float rise = half % 2 == 0 ? halves - half : 1f - (halves - half);
                float y = start.y + (endValue.y - start.y) * EaseManager.Evaluate(Ease.OutQuad, e) + jumpPower * EaseManager.Evaluate(Ease.OutQuad, rise);
                setter(new Vector3(start.x + (endValue.x - start.x) * e, y, start.z + (endValue.z - start.z) * e));
            };
            var s = new Sequence { target = target, duration = duration, ease = Ease.OutQuad };
            s.Add(0f, hop, null);
            return TweenManager.Add(s);
        }
    }

    // DOTween's formulas (EaseManager) for the eases the game uses, on a time fraction 0..1.
    static class EaseManager
    {
        const float Overshoot = 1.70158f; // DOTween's default overshoot (Back) and amplitude (Elastic)
        const float ElasticPeriod = 0.3f;
        static readonly float ElasticShift = ElasticPeriod / (2f * Mathf.PI) * (float)Math.Asin(1f / Overshoot);

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: t *= 2f; return t < 1f ? 0.5f * t * t : -0.5f * ((t - 1f) * (t - 3f) - 1f);
                case Ease.OutQuint: t -= 1f; return t * t * t * t * t + 1f;
                case Ease.InOutQuint: t *= 2f; if (t < 1f) return 0.5f * t * t * t * t * t; t -= 2f; return 0.5f * (t * t * t * t * t + 2f);
                case Ease.InExpo: return Mathf.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo: t *= 2f; return t < 1f ? 0.5f * Mathf.Pow(2f, 10f * (t - 1f)) : 0.5f * (2f - Mathf.Pow(2f, -10f * (t - 1f)));
                case Ease.OutElastic: return Overshoot * Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - ElasticShift) * 2f * Mathf.PI / ElasticPeriod) + 1f;
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack: t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2f); // OutQuad, DOTween's default (also for Unset)
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        internal TPlugOptions plugOptions;

        internal TweenerCore() { }
    }

    // Plays every tween: the engine stand-in calls Update once per frame and KillAll between tests.
    public static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        // In creation order; a tween created during this call (in a callback) first moves on the next call.
        public static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
                if (t.active) t.DoUpdate(deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        public static void KillAll()
        {
            foreach (Tween t in tweens) t.active = false;
            tweens.Clear();
        }

        internal static int Kill(object target, bool complete)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.target != target) continue;
                t.DoKill(complete);
                killed++;
            }
            return killed;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions
    {
        internal bool hasLookAt;
        internal float lookAhead;
        internal Vector3 forward;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    // The start point followed by the waypoints; GetPoint(0..1) walks it by straight segment lengths.
    public class Path
    {
        readonly PathType type;
        readonly Vector3[] points;
        readonly float[] lengths;
        readonly float totalLength;

        internal Path(PathType type, Vector3 start, Vector3[] waypoints)
        {
            this.type = type;
            points = new Vector3[waypoints.Length + 1];
            points[0] = start;
            waypoints.CopyTo(points, 1);
            lengths = new float[points.Length - 1];
            for (int i = 0; i < lengths.Length; i++)
            {
                Vector3 d = points[i + 1] - points[i];
                lengths[i] = Mathf.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                totalLength += lengths[i];
            }
        }

        internal Vector3 GetPoint(float perc)
        {
            if (totalLength <= 0f) return points[points.Length - 1];
            float distance = Mathf.Clamp01(perc) * totalLength;
            int i = 0;
            while (i < lengths.Length - 1 && distance > lengths[i]) distance -= lengths[i++];
            float u = lengths[i] > 0f ? Mathf.Clamp01(distance / lengths[i]) : 1f;
            Vector3 p1 = points[i], p2 = points[i + 1];
            if (type == PathType.Linear) return Vector3.LerpUnclamped(p1, p2, u);
            Vector3 p0 = points[Math.Max(i - 1, 0)], p3 = points[Math.Min(i + 2, points.Length - 1)];
            return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
        }
    }
}
