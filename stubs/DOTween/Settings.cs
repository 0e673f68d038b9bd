// Replacement for DOTween (DG.Tweening): the chained settings of tweens and sequences (ease, loops, delay,
// update type, callbacks, From, Play).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        // amplitude and period shape the elastic eases.
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.amplitude = amplitude;
            t.period = period;
            return t.SetEase(ease);
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.curve = animCurve;
            return t;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        // true: the tween runs on unscaled time (it goes on while Time.timeScale is 0).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        // Only before the tween has started.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.initialized) t.delay = delay;
            return t;
        }

        // DOTween reuses recyclable tween objects from a pool; these tweens are never reused, so it changes nothing.
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween
        {
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // The given end value becomes the start (set at once) and the tween goes to the current value.
        public static T From<T>(this T t) where T : Tweener
        {
            if (!t.initialized) t.MakeFrom();
            return t;
        }

        // A path tween turns its target to look at the point lookAhead (a share of the path) further on.
        public static Tweener SetLookAt(this Tweener t, float lookAhead)
        {
            var path = t as PathTweener;
            if (path != null) path.lookAhead = lookAhead;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // Tweens start playing when they are made (DOTween's autoplay) and nothing here pauses them,
        // so Play finds each tween already playing.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        // As DOTween, killing a tween that is not there (null) does nothing.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.KillNow(complete);
        }
    }
}
