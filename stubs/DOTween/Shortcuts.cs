// Replacement for DOTween (DG.Tweening): the shortcut tweens of engine objects (Transform, RectTransform,
// Material) and killing or restarting the tweens of a target.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut hands a ValueTweener, BlendTweener or PathTweener a getter and a setter on its
    /// target, plus the end value, the duration and, for ValueTweener, an interpolation function.
    /// Axis and Alpha read the whole vector or colour on every write and change only one component.
    /// DOKill and DORestart act on each tween that DOTween.WithTarget finds for the target and
    /// return how many there were.
    /// </summary>
    public static class ShortcutExtensions
    {
        // ---- by target ----

        public static int DOKill(this Component target, bool complete = false)
        {
            return Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return Kill(target, complete);
        }

        public static int DORestart(this Component target)
        {
            return Restart(target);
        }

        public static int DORestart(this Material target)
        {
            return Restart(target);
        }

        private static int Kill(object target, bool complete)
        {
            var list = DOTween.WithTarget(target);
            foreach (Tween t in list)
            {
                t.Kill(complete);
            }
            return list.Count;
        }

        private static int Restart(object target)
        {
            var list = DOTween.WithTarget(target);
            foreach (Tween t in list)
            {
                t.Restart();
            }
            return list.Count;
        }

        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, v => target.position = v, 0, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.position, v => target.position = v, 1, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        // Fast: the shortest turn to the end rotation; FastBeyond360: each Euler angle runs to its end value,
        // so (0, 0, 360) turns once around.
        private static Tweener Rotation(Transform target, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return new ValueTweener<Vector3>(target, () => get().eulerAngles, v => set(Quaternion.Euler(v)), endValue, duration, Vector3.LerpUnclamped);
            }
            // In this stub, every mode other than FastBeyond360, WorldAxisAdd and LocalAxisAdd
            // included, turns to endValue as an absolute rotation. In DOTween, those two add modes
            // instead add endValue to the current rotation, around world or local axes.
            return new ValueTweener<Quaternion>(target, get, set, Quaternion.Euler(endValue), duration, Quaternion.SlerpUnclamped);
        }

        // Turns towards a point; a constraint keeps that axis still (Y: turns only around the vertical).
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None)
        {
            Vector3 dir = towards - target.position;
            if (axisConstraint == AxisConstraint.Y) dir.y = 0f;
            else if (axisConstraint == AxisConstraint.X) dir.x = 0f;
            else if (axisConstraint == AxisConstraint.Z) dir.z = 0f;
            Quaternion end = dir.sqrMagnitude > 1e-10f ? Quaternion.LookRotation(dir) : target.rotation;
            return new ValueTweener<Quaternion>(target, () => target.rotation, q => target.rotation = q, end, duration, Quaternion.SlerpUnclamped);
        }

        // Swings the local rotation by punch and back, vibrato half-swings, elasticity (0..1) the share of
        // the swing past the start; it ends at the start rotation.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            float back = Mathf.Clamp01(elasticity);
            int swings = Math.Max(1, vibrato);
            return new ValueTweener<Quaternion>(target, () => target.localRotation, q => target.localRotation = q, Quaternion.identity, duration, (start, end, k) =>
            {
                float f = k - (float)Math.Floor(k);
                float w = (float)Math.Sin(f * Math.PI * swings) * (1f - f);
                if (w < 0f) w *= back;
                return start * Quaternion.Euler(punch * w);
            });
        }

        // Shakes the local position: vibrato turns a second, each reversing the last direction and tilting it
        // by up to randomness degrees, scaled by strength (fading out if asked); it ends at the start position.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var offsets = new Vector3[n + 1];
            Vector3 dir = UnityEngine.Random.insideUnitSphere.normalized;
            if (dir == Vector3.zero) dir = Vector3.right;
            for (int i = 1; i < n; i++)
            {
                Vector3 axis = UnityEngine.Random.insideUnitSphere.normalized;
                if (axis == Vector3.zero) axis = Vector3.up;
                dir = Quaternion.AngleAxis(UnityEngine.Random.Range(-randomness, randomness), axis) * -dir;
                Vector3 o = Vector3.Scale(dir, strength) * (fadeOut ? 1f - i / (float)n : 1f);
                offsets[i] = snapping ? new Vector3(Mathf.Round(o.x), Mathf.Round(o.y), Mathf.Round(o.z)) : o;
            }
            return new ValueTweener<Vector3>(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, (start, end, k) =>
            {
                float x = (k - (float)Math.Floor(k)) * n;
                int i = Math.Min((int)x, n - 1);
                return start + Vector3.LerpUnclamped(offsets[i], offsets[i + 1], x - i);
            });
        }

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return new BlendTweener(target, () => target.position, v => target.position = v, byValue, duration);
        }

        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return new BlendTweener(target, () => target.localPosition, v => target.localPosition = v, byValue, duration);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            return new PathTweener(target, path, duration, pathType);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, LerpV2);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 0, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Axis(target, () => target.anchoredPosition, v => target.anchoredPosition = v, 1, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, LerpV2);
        }

        // ---- Material ----

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return new ValueTweener<float>(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, Mathf.LerpUnclamped);
        }

        // ---- value helpers ----

        // One axis (0: x, 1: y, 2: z) of a vector that the tween reads and writes whole.
        private static Tweener Axis(object target, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => get()[axis], v =>
            {
                Vector3 p = get();
                p[axis] = v;
                set(p);
            }, endValue, duration, Mathf.LerpUnclamped);
        }

        // The alpha of a colour that the tween reads and writes whole.
        internal static Tweener Alpha(object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => get().a, v =>
            {
                Color c = get();
                c.a = v;
                set(c);
            }, endValue, duration, Mathf.LerpUnclamped);
        }

        internal static Vector2 LerpV2(Vector2 a, Vector2 b, float k)
        {
            return a + (b - a) * k;
        }

        internal static Color LerpColor(Color a, Color b, float k)
        {
            return new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
        }
    }
}
