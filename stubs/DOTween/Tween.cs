// Stand-in for DOTween's tween types (DG.Tweening Tween, Tweener, Sequence, TweenerCore): timed values driven by DOTween's update.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Only Restart and Yoyo here; DOTween's LoopType also has Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// Only FastBeyond360 here; DOTween's RotateMode also has Fast, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { FastBeyond360 }
    public enum ShakeRandomnessMode { Full, Harmonic }

    public abstract class Tween
    {
        /// <summary>
        /// These are internal here, while DOTween's Tween exposes id and target as public fields.
        /// </summary>
        internal object id, target;
        internal float delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal UnityEngine.AnimationCurve easeCurve;
        internal bool unscaled, inSequence, started, completed, active = true;
        internal TweenCallback onStart, onComplete;

        internal abstract float Duration { get; }
        internal float Eased(float t) => easeCurve != null ? easeCurve.Evaluate(t) : EaseCurve.Evaluate(ease, t);
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : delay + Duration * loops;
        internal virtual void Startup() { }
        /// Sets the value for `time` (0..Duration) of loop number `loop`.
        internal abstract void Apply(float time, int loop);

        /// Moves to `e` seconds after the start (delay included), firing start and complete callbacks on the way.
        internal void Goto(float e)
        {
            if (!active || completed && e >= FullDuration) return;
            if (target is UnityEngine.Object o && o == null)
            {
                if (!inSequence) Kill();
                return;
            }
            if (e < delay)
            {
                if (started) Apply(0f, 0);
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (!active) return;
            }
            float d = Duration, t = e - delay;
            bool done = loops >= 0 && t >= d * loops;
            int loop = 0;
            float local = 0f;
            if (done)
            {
                loop = loops - 1;
                local = d;
            }
            else if (float.IsPositiveInfinity(d)) local = t; // a sequence holding an endless loop
            else if (d > 0f)
            {
                loop = (int)(t / d);
                local = t - loop * d;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = d - local;
            Apply(local, loop);
            if (done && active && !completed)
            {
                completed = true;
                onComplete?.Invoke();
                if (!inSequence) Kill();
            }
        }

        internal void Kill()
        {
            active = false;
            DOTween.tweens.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
        readonly float duration;

        protected Tweener(float duration)
        {
            this.duration = duration;
            ease = Ease.OutQuad;
        }

        internal override float Duration => duration;
        internal override void Apply(float time, int loop) => Set(duration > 0f ? Eased(time / duration) : 1f);
        internal abstract void Set(float eased);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> fired = new HashSet<int>();
        float duration, lastStart;
        int curLoop;

        internal Sequence() => ease = Ease.Linear;

        internal override float Duration => duration;

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastStart, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            // A sequence is locked once it has started: the tween is not added and plays on its own.
            if (!active || started || t == null) return this;
            DOTween.tweens.Remove(t);
            t.inSequence = true;
            items.Add((atPosition, t, null));
            lastStart = atPosition;
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            if (!active || started) return this;
            lastStart = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => AddCallback(duration, callback);
        public Sequence JoinCallback(TweenCallback callback) => AddCallback(lastStart, callback);

        Sequence AddCallback(float at, TweenCallback callback)
        {
            if (!active || started) return this;
            items.Add((at, null, callback));
            lastStart = at;
            return this;
        }

        internal override void Apply(float time, int loop)
        {
            if (loop != curLoop)
            {
                RunTo(loopType == LoopType.Yoyo && curLoop % 2 == 1 ? 0f : duration);
                fired.Clear();
                foreach (var item in items)
                {
                    if (item.tween != null) item.tween.completed = false;
                }
                if (loopType == LoopType.Restart) RunTo(0f);
                curLoop = loop;
            }
            RunTo(duration > 0f && !float.IsPositiveInfinity(duration) ? Eased(time / duration) * duration : time);
        }

        void RunTo(float time)
        {
            for (int i = 0; i < items.Count && active; i++)
            {
                var (at, tween, callback) = items[i];
                if (callback != null)
                {
                    if (time >= at && fired.Add(i)) callback();
                }
                else if (time >= at || tween.started)
                {
                    tween.Goto(Math.Clamp(time - at, 0f, tween.FullDuration));
                }
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// A tween of one value read through a getter and written through a setter.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        /// <summary>
        /// These are private here, while DOTween's TweenerCore exposes getter, setter, startValue
        /// and endValue as public fields.
        /// </summary>
        readonly DOGetter<T1> getter;
        readonly DOSetter<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> lerp;
        T1 startValue;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
            : base(duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        internal override void Startup() => startValue = getter();
        internal override void Set(float eased) => setter(lerp(startValue, endValue, eased));
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    /// <summary>
    /// These are empty here; DOTween's FloatOptions and VectorOptions carry a snapping flag, and
    /// ColorOptions an alphaOnly flag.
    /// </summary>
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}
