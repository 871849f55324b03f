// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): tweens of Graphic, Image, CanvasGroup, RectTransform and Text values.
using System.Globalization;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        static TweenerCore<float, float, FloatOptions> Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            DOTween.Make<float, FloatOptions>(target, getter, setter, endValue, duration, DOTween.Lerp);

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Fade(target, () => target.color, x => target.color = x, endValue, duration);

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.Make<Color, ColorOptions>(target, () => target.color, x => target.color = x, endValue, duration, DOTween.Lerp);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration) =>
            Float(target, () => target.alpha, x => target.alpha = x, endValue, duration);

        /// <summary>
        /// This stub passes an end value outside 0 to 1 on as it is, whereas DOTween's DOFillAmount
        /// clamps it into that range.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration) =>
            Float(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.Make<Vector2, VectorOptions>(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, DOTween.Lerp);

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Float(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Float(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        /// Counts the text up from `fromValue` to `endValue`, written with thousands separators.
        public static TweenerCore<int, int, NoOptions> DOCounter(this Text target, int fromValue, int endValue, float duration) =>
            DOTween.Make<int, NoOptions>(target, () => fromValue, x => target.text = x.ToString("N0", CultureInfo.InvariantCulture), endValue, duration,
                (a, b, t) => (int)System.MathF.Round(DOTween.Lerp(a, b, t)));
    }
}
