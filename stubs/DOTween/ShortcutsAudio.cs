// Replacement for DOTween's audio module (DG.Tweening): fading an AudioSource's volume.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.volume, v => target.volume = v, Mathf.Clamp01(endValue), duration, Mathf.LerpUnclamped);
        }
    }
}
