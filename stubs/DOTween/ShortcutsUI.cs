// Replacement for DOTween's UI module (DG.Tweening): shortcut tweens of UI graphics and sliders.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensionsUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, ShortcutExtensions.LerpColor);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, Mathf.LerpUnclamped);
        }

        /// <summary>
        /// No snapping argument here, unlike DOTween, whose DOValue can round the slider's value to
        /// whole numbers.
        /// </summary>
        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.value, v => target.value = v, endValue, duration, Mathf.LerpUnclamped);
        }
    }
}
