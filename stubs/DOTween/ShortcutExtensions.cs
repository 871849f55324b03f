// Stand-in for DOTween's shortcut extensions on Unity components (DG.Tweening.ShortcutExtensions).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random random = new System.Random();

        static TweenerCore<float, float, FloatOptions> Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            DOTween.Make<float, FloatOptions>(target, getter, setter, endValue, duration, DOTween.Lerp);

        static TweenerCore<Vector3, Vector3, VectorOptions> Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            DOTween.Make<Vector3, VectorOptions>(target, getter, setter, endValue, duration, DOTween.Lerp);

        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration) =>
            Float(target, () => target.volume, x => target.volume = x, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.Fade(target, () => target.color, x => target.color = x, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            DOTween.Make<Color, ColorOptions>(target, () => target.color, x => target.color = x, endValue, duration, DOTween.Lerp);

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration) =>
            Float(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);

        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut, ShakeRandomnessMode randomnessMode) =>
            target.transform.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, false, fadeOut, randomnessMode);

        /// Shakes the local position by random offsets within `strength` (shrinking when fadeOut) and ends where it began.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false,
            bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
        {
            // The stub ignores vibrato, randomness, snapping and randomnessMode and draws a new
            // random offset on every update, whereas DOTween shakes vibrato times over the
            // duration.
            float Offset(float s) => (float)(random.NextDouble() * 2 - 1) * s;
            return DOTween.Make<Vector3, VectorOptions>(target, () => target.localPosition, x => target.localPosition = x, strength, duration,
                (a, s, t) => t >= 1f ? a : a + new Vector3(Offset(s.x), Offset(s.y), Offset(s.z)) * (fadeOut ? 1f - t : 1f));
        }

        /// Swings the position by `punch` back and forth `vibrato` times, dying out, and ends where it began.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity, bool snapping) =>
            DOTween.Make<Vector3, VectorOptions>(target, () => target.localPosition, x => target.localPosition = x, punch, duration,
                (a, p, t) => a + p * (MathF.Sin(t * MathF.PI * vibrato) * (1f - t)));

        /// Moves to `endValue` in `numJumps` arcs of height `jumpPower`.
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            DOTween.Make<Vector3, VectorOptions>(target, () => target.position, x => target.position = x, endValue, duration, (a, b, t) =>
            {
                // DOTween's DOJump returns a Sequence; here one tween moves along the straight
                // line and adds the arc, which peaks at jumpPower when f is 0.5 (4 × 0.5 × 0.5 =
                // 1).
                float f = t * numJumps % 1f;
                return DOTween.Lerp(a, b, t) + new Vector3(0f, jumpPower * 4f * f * (1f - f), 0f);
            });

        /// Moves the local position by `byValue`, adding only its own change so other tweens on the same transform still apply.
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return Vector(target, () => Vector3.zero, x =>
            {
                target.localPosition += x - applied;
                applied = x;
            }, byValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOScaleX(this Transform target, float endValue, float duration) =>
            Float(target, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOScaleY(this Transform target, float endValue, float duration) =>
            Float(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.position, x => target.position = x, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOMoveX(this Transform target, float endValue, float duration) =>
            Float(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration) =>
            Float(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.localPosition.x,
                x => target.localPosition = new Vector3(snapping ? MathF.Round(x) : x, target.localPosition.y, target.localPosition.z), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Float(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        /// Turns through the euler angles from the current ones to `endValue` (FastBeyond360: full turns are kept).
        public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            Vector(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration);

        /// <summary>
        /// The stub ignores mode and lerps each euler angle on its own, so it can turn the long way
        /// round where DOTween's RotateMode.Fast takes the shortest path.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            Vector(target, () => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration);
    }
}
