// Stand-in for DOTween's easing (DG.Tweening.Ease and its curves).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// OutIn is not one of DOTween's eases; DOTween also has many more than are listed here.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, OutCubic, InCirc, InBack, OutBack, InOutBack, OutBounce, OutIn }

    static class EaseCurve
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.OutCubic: return 1f - MathF.Pow(1f - t, 3f);
                case Ease.InCirc: return 1f - MathF.Sqrt(1f - t * t);
                case Ease.InBack: return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack: return 1f + (t - 1f) * (t - 1f) * ((Back + 1f) * (t - 1f) + Back);
                case Ease.InOutBack: return t < 0.5f ? Evaluate(Ease.InBack, 2f * t) / 2f : 0.5f + Evaluate(Ease.OutBack, 2f * t - 1f) / 2f;
                case Ease.OutBounce: return OutBounce(t);
                // Out then in: quick start, slow middle, quick end.
                case Ease.OutIn: return t < 0.5f ? Evaluate(Ease.OutQuad, 2f * t) / 2f : 0.5f + Evaluate(Ease.InQuad, 2f * t - 1f) / 2f;
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}
