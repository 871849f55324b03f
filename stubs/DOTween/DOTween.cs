// Stand-in for DOTween's engine and settings API (DG.Tweening.DOTween, DOVirtual, TweenSettingsExtensions, TweenExtensions).
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// The playing root tweens (tweens inside a sequence are driven by their sequence).
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Host.Ticked += Update;
            Host.Resetting += () =>
            {
                foreach (Tween t in tweens.ToArray()) t.active = false;
                tweens.Clear();
            };
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                t.Goto(t.elapsed);
            }
        }

        internal static T Play<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        internal static TweenerCore<T, T, O> Make<T, O>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, System.Func<T, T, float, T> lerp)
            where O : struct
        {
            var t = new TweenerCore<T, T, O>(getter, setter, endValue, duration, lerp);
            t.target = target;
            return Play(t);
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        internal static Color Lerp(Color a, Color b, float t) => Color.LerpUnclamped(a, b, t);

        public static Sequence Sequence() => Play(new Sequence());

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Make<float, FloatOptions>(null, getter, setter, endValue, duration, Lerp);

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Make<int, NoOptions>(null, getter, setter, endValue, duration, (a, b, t) => (int)System.MathF.Round(Lerp(a, b, t)));

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Fade(null, getter, setter, endValue, duration);

        /// Moves the alpha alone to `endValue`, from the colour the tween starts with.
        internal static TweenerCore<Color, Color, ColorOptions> Fade(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration) =>
            Make<Color, ColorOptions>(target, getter, setter, default, duration, (a, _, t) => new Color(a.r, a.g, a.b, Lerp(a.a, endValue, t)));

        /// Kills the root tweens whose id or target is `targetOrId`; returns how many.
        public static int Kill(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))
                {
                    t.Kill();
                    n++;
                }
            }
            return n;
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, x => onVirtualUpdate(value = x), to, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.easeCurve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : System.Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// A null tween is ignored, as the plug-in only warns about it.
        public static void Kill(this Tween t) => t?.Kill();
        /// <summary>
        /// Returns the tween unchanged, whereas DOTween's Play starts or resumes a paused tween;
        /// tweens made here are already added to the playing list by Make.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;
        /// Jumps to the end, firing the remaining callbacks (tweens that loop forever have no end).
        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || float.IsInfinity(t.FullDuration)) return;
            t.elapsed = t.FullDuration;
            t.Goto(t.elapsed);
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
    }
}
