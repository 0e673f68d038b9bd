// Replacement for DOTween (DG.Tweening): tweens and sequences advanced by the engine stand-in's frame loop
// (EngineLoop.Updated), in game time or unscaled time, with eases, delays, loops and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only ten eases exist here, and Linear comes first, so a default Ease value here is Linear.
    /// DOTween's Ease starts with Unset and has many more members.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        InCubic,
        OutExpo,
        InOutExpo,
        OutElastic,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    /// <summary>
    /// Only two of DOTween's rotate modes are here. The world-axis and local-axis add modes are
    /// absent.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    /// <summary>
    /// These are plain sequential values. DOTween's AxisConstraint is a flags enum in which X, Y, Z
    /// and W are separate bits, so values combined or cast from the library's enum do not match
    /// these.
    /// </summary>
    public enum AxisConstraint
    {
        None,
        X,
        Y,
        Z
    }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal float amplitude = 1.70158f;
        internal float period;
        internal AnimationCurve curve;
        internal bool unscaled;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool initialized;
        internal bool completed;
        // Time since the start, delay included.
        internal float position;

        // Whole length: delay and every loop (infinite when looping forever).
        internal float Full
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        // DOTween's safe mode: a tween whose target object was destroyed stops touching it.
        internal bool TargetGone
        {
            get
            {
                var o = target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && !o;
            }
        }

        // Tween.Kill is the extension (TweenExtensions), which lets a missing tween be.
        internal void KillNow(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0 && !completed) Goto(Full);
            Deactivate();
            DOTween.Remove(this);
        }

        // Back to the start values (delay included) and playing again.
        public void Restart()
        {
            // This Restart takes no arguments and always replays the delay. DOTween's Restart
            // takes includeDelay and changeDelayTo. A tween that was already killed is left as it
            // is.
            if (!active) return;
            Rewind();
        }

        internal virtual void Deactivate()
        {
            active = false;
        }

        internal virtual void Rewind()
        {
            if (initialized) Render(0, 0f);
            position = 0f;
            completed = false;
        }

        // Puts the tween at the given time since its start; fires OnStart and OnComplete as they are passed.
        internal void Goto(float pos)
        {
            position = pos;
            float t = pos - delay;
            if (t < 0f)
            {
                if (initialized) Render(0, 0f);
                completed = false;
                return;
            }
            if (!initialized)
            {
                initialized = true;
                Startup();
                if (onStart != null) onStart();
                if (!active) return;
            }
            bool done = loops >= 0 && t >= duration * Math.Max(loops, 1);
            int loop;
            float frac;
            if (done)
            {
                loop = Math.Max(loops, 1) - 1;
                frac = 1f;
            }
            else if (duration <= 0f)
            {
                loop = 0;
                frac = 1f;
            }
            else
            {
                loop = (int)(t / duration);
                frac = (t - loop * duration) / duration;
            }
            Render(loop, frac);
            if (!done)
            {
                completed = false;
            }
            else if (!completed)
            {
                completed = true;
                if (onComplete != null) onComplete();
            }
        }

        internal virtual void Startup()
        {
        }

        internal abstract void Render(int loop, float frac);

        // The eased progress of this loop: Yoyo runs odd loops backwards, Incremental adds a whole change per loop.
        internal float Progress(int loop, float frac)
        {
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            float p = back ? 1f - frac : frac;
            float e = curve != null ? curve.Evaluate(p) : Eases.Evaluate(ease, p, amplitude, period);
            return loopType == LoopType.Incremental ? loop + e : e;
        }
    }

    // A tween of one value of a target: captures the start when it starts (after its delay) and sets the value each frame.
    public abstract class Tweener : Tween
    {
        internal bool captured;

        protected Tweener()
        {
            ease = Ease.OutQuad;
        }

        internal override void Startup()
        {
            if (captured) return;
            captured = true;
            Capture();
        }

        internal override void Render(int loop, float frac)
        {
            if (TargetGone) return;
            Apply(Progress(loop, frac));
        }

        internal abstract void Capture();

        // k: 0 at the start value, 1 at the end value (beyond with overshooting eases and increments).
        internal abstract void Apply(float k);

        // From(): the given value becomes the start, set at once; the current value becomes the end.
        internal abstract void MakeFrom();
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T start;
        private T end;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            DOTween.Add(this);
        }

        internal override void Capture()
        {
            start = getter();
        }

        internal override void Apply(float k)
        {
            setter(lerp(start, end, k));
        }

        internal override void MakeFrom()
        {
            T current = getter();
            start = end;
            end = current;
            captured = true;
            setter(start);
        }
    }

    // Blendable moves add their change since the last frame, so several can move one transform together.
    internal sealed class BlendTweener : Tweener
    {
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private Vector3 by;
        private Vector3 applied;

        internal BlendTweener(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 by, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.by = by;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal override void Capture()
        {
            applied = Vector3.zero;
        }

        internal override void Apply(float k)
        {
            Vector3 now = by * k;
            setter(getter() + now - applied);
            applied = now;
        }

        internal override void MakeFrom()
        {
            setter(getter() + by);
            by = -by;
        }
    }

    // A move along waypoints that starts at the transform's position; CatmullRom curves through them.
    // The speed along the path is constant (the curve is measured by its length).
    internal sealed class PathTweener : Tweener
    {
        private readonly Transform transform;
        private readonly Vector3[] waypoints;
        private readonly PathType type;
        private readonly List<Vector3> points = new List<Vector3>();
        private readonly List<float> lengths = new List<float>();
        internal float lookAhead = -1f;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType type)
        {
            target = transform;
            this.transform = transform;
            this.waypoints = waypoints;
            this.duration = duration;
            this.type = type;
            DOTween.Add(this);
        }

        internal override void Capture()
        {
            var nodes = new List<Vector3> { transform.position };
            foreach (Vector3 w in waypoints)
            {
                if (w != nodes[nodes.Count - 1]) nodes.Add(w);
            }
            points.Clear();
            lengths.Clear();
            int steps = type == PathType.CatmullRom ? 16 : 1;
            points.Add(nodes[0]);
            for (int i = 0; i < nodes.Count - 1; i++)
            {
                Vector3 p0 = i > 0 ? nodes[i - 1] : nodes[0] * 2f - nodes[1];
                Vector3 p3 = i < nodes.Count - 2 ? nodes[i + 2] : nodes[i + 1] * 2f - nodes[i];
                for (int s = 1; s <= steps; s++)
                {
                    points.Add(CatmullRom(p0, nodes[i], nodes[i + 1], p3, s / (float)steps));
                }
            }
            float total = 0f;
            lengths.Add(0f);
            for (int i = 1; i < points.Count; i++)
            {
                total += Vector3.Distance(points[i - 1], points[i]);
                lengths.Add(total);
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        // The point at k (0..1 of the length); each whole increment adds the path's end-to-start change.
        private Vector3 PointAt(float k)
        {
            float whole = (float)Math.Floor(k);
            float f = k - whole;
            if (k >= 1f && f == 0f)
            {
                whole -= 1f;
                f = 1f;
            }
            Vector3 shift = (points[points.Count - 1] - points[0]) * whole;
            float total = lengths[lengths.Count - 1];
            if (points.Count < 2 || total <= 0f) return points[0] + shift;
            float d = f * total;
            int i = 1;
            while (i < lengths.Count - 1 && lengths[i] < d) i++;
            float seg = lengths[i] - lengths[i - 1];
            float u = seg > 0f ? (d - lengths[i - 1]) / seg : 0f;
            return Vector3.LerpUnclamped(points[i - 1], points[i], u) + shift;
        }

        internal override void Apply(float k)
        {
            Vector3 p = PointAt(k);
            transform.position = p;
            if (lookAhead < 0f) return;
            Vector3 dir = PointAt(k + Math.Max(lookAhead, 0.0001f)) - p;
            if (dir.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(dir);
        }

        internal override void MakeFrom()
        {
            throw new NotSupportedException("From() is not available on path tweens.");
        }
    }

    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float At;
            public Tween Tween;
            public TweenCallback Callback;
            public float Last = -1f;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastTime = -1f;
        private int lastLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            Place(new Item { At = atPosition, Tween = t }, atPosition + (t.loops < 0 ? t.delay + t.duration : t.Full));
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Place(new Item { At = atPosition, Callback = callback }, atPosition);
            return this;
        }

        // Kept in order of start time (ties in the order added), which is the order they are played in.
        private void Place(Item item, float end)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].At > item.At) i--;
            items.Insert(i, item);
            duration = Math.Max(duration, end);
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item item in items)
            {
                if (item.Tween != null) item.Tween.Deactivate();
            }
        }

        internal override void Rewind()
        {
            RewindItems();
            lastLoop = 0;
            position = 0f;
            completed = false;
        }

        // Children back to their start values, the last first, and callbacks due again.
        private void RewindItems()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Item item = items[i];
                if (item.Tween != null && item.Tween.active && item.Last >= 0f) item.Tween.Rewind();
                item.Last = -1f;
            }
            lastTime = -1f;
        }

        internal override void Render(int loop, float frac)
        {
            if (loop != lastLoop)
            {
                if (loopType == LoopType.Restart) RewindItems();
                lastLoop = loop;
            }
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            float p = back ? 1f - frac : frac;
            float time = duration * (curve != null ? curve.Evaluate(p) : Eases.Evaluate(ease, p, amplitude, period));
            float from = lastTime;
            lastTime = time;
            foreach (Item item in items.ToArray())
            {
                if (!active) return;
                if (item.Callback != null)
                {
                    if (from < item.At && item.At <= time) item.Callback();
                    continue;
                }
                Tween t = item.Tween;
                if (!t.active || t.TargetGone) continue;
                float local = time - item.At;
                if (local < 0f)
                {
                    if (item.Last > 0f) t.Goto(0f);
                    if (item.Last >= 0f) item.Last = 0f;
                    continue;
                }
                local = Math.Min(local, t.loops < 0 ? t.delay + t.duration : t.Full);
                if (local == item.Last) continue;
                item.Last = local;
                t.Goto(local);
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        // Global speed of every tween.
        public static float timeScale = 1f;

        static DOTween()
        {
            EngineLoop.Updated += Update;
            EngineLoop.Resetting += Clear;
        }

        public static Sequence Sequence()
        {
            return new DG.Tweening.Sequence();
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static List<Tween> WithTarget(object target)
        {
            return tweens.FindAll(t => t.active && t.target != null && ReferenceEquals(t.target, target));
        }

        private static void Clear()
        {
            foreach (Tween t in tweens)
            {
                t.Deactivate();
            }
            tweens.Clear();
            timeScale = 1f;
        }

        // Each frame: every playing tween moves on by the frame's time; finished tweens are killed.
        private static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetGone)
                {
                    t.Kill();
                    continue;
                }
                // There is no per-tween timeScale here, only the global one. In DOTween, each
                // tween's own timeScale also multiplies the frame's time.
                float dt = (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale;
                try
                {
                    t.Goto(Math.Min(t.position + dt, t.Full));
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: the error is logged and the tween that raised it stops.
                    EngineLoop.LogException(e);
                    t.Kill();
                }
                // Every finished tween is killed here; there is no autoKill setting to turn this
                // off. DOTween kills a tween on completion only while its autoKill is on (the
                // default) and keeps tweens set with SetAutoKill(false).
                if (t.completed && t.active) t.Kill();
            }
        }
    }

    internal static class Eases
    {
        private const float HalfPi = (float)(Math.PI / 2.0);

        internal static float Evaluate(Ease ease, float p, float amplitude, float period)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return p;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(p * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(p * HalfPi);
                case Ease.InOutSine:
                    return 0.5f * (1f - (float)Math.Cos(p * Math.PI));
                case Ease.OutQuad:
                    return 1f - (1f - p) * (1f - p);
                case Ease.InCubic:
                    return p * p * p;
                case Ease.OutExpo:
                    return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
                case Ease.InOutExpo:
                    if (p <= 0f) return 0f;
                    if (p >= 1f) return 1f;
                    return p < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * p - 10) : 1f - 0.5f * (float)Math.Pow(2, 10 - 20 * p);
                case Ease.OutElastic:
                    return OutElastic(p, amplitude, period);
                case Ease.OutBounce:
                    return OutBounce(p);
            }
            return p;
        }

        private static float OutElastic(float p, float amplitude, float period)
        {
            if (p <= 0f) return 0f;
            if (p >= 1f) return 1f;
            float per = period > 0f ? period : 0.3f;
            float a = amplitude;
            float s;
            if (a < 1f)
            {
                a = 1f;
                s = per / 4f;
            }
            else
            {
                s = per / (2f * (float)Math.PI) * (float)Math.Asin(1f / a);
            }
            return a * (float)Math.Pow(2, -10 * p) * (float)Math.Sin((p - s) * 2f * Math.PI / per) + 1f;
        }

        private static float OutBounce(float p)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (p < 1f / d) return n * p * p;
            if (p < 2f / d)
            {
                p -= 1.5f / d;
                return n * p * p + 0.75f;
            }
            if (p < 2.5f / d)
            {
                p -= 2.25f / d;
                return n * p * p + 0.9375f;
            }
            p -= 2.625f / d;
            return n * p * p + 0.984375f;
        }
    }
}
