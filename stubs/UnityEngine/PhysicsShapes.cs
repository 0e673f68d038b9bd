// The physics stand-in's geometry (there is no physics engine): each collider's world shape is a core (a box,
// or a segment that is a point for a sphere) grown by a radius; rays, sphere casts and overlaps are tested
// against these shapes exactly, except a sphere cast at a box's corner, which is found by stepping.
using System;

namespace UnityEngine
{
    internal struct Shape
    {
        public bool IsBox;
        public Vector3 A;
        public Vector3 B;
        public Quaternion Rotation;
        public Vector3 Half;
        public float Radius;
        public Vector3 Min;
        public Vector3 Max;

        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            var s = new Shape { IsBox = true, A = center, B = center, Rotation = rotation, Half = half };
            Vector3 e = Vector3.zero;
            for (int j = 0; j < 3; j++)
            {
                Vector3 axis = rotation * Unit(j) * half[j];
                e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
            }
            s.Min = center - e;
            s.Max = center + e;
            return s;
        }

        public static Shape Capsule(Vector3 a, Vector3 b, float radius)
        {
            Vector3 r = new Vector3(radius, radius, radius);
            return new Shape { A = a, B = b, Radius = radius, Rotation = Quaternion.identity, Min = Vector3.Min(a, b) - r, Max = Vector3.Max(a, b) + r };
        }

        public static Vector3 Unit(int axis)
        {
            return axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
        }

        public bool BoundsOverlap(Shape o)
        {
            return Min.x <= o.Max.x && Max.x >= o.Min.x && Min.y <= o.Max.y && Max.y >= o.Min.y && Min.z <= o.Max.z && Max.z >= o.Min.z;
        }

        // The point of the core nearest to p.
        public Vector3 ClosestOnCore(Vector3 p)
        {
            if (!IsBox) return Geometry.ClosestOnSegment(A, B, p);
            Vector3 local = Quaternion.Inverse(Rotation) * (p - A);
            for (int i = 0; i < 3; i++)
            {
                local[i] = Mathf.Clamp(local[i], -Half[i], Half[i]);
            }
            return A + Rotation * local;
        }

        // Distance from p to the surface; zero or less inside.
        public float Distance(Vector3 p)
        {
            return (p - ClosestOnCore(p)).magnitude - Radius;
        }
    }

    internal static class Geometry
    {
        private const float Eps = 1e-6f;

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = Vector3.Dot(ab, ab);
            if (len < Eps) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        public static float SegmentSegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a < Eps && e < Eps) return r.magnitude;
            if (a < Eps)
            {
                s = 0f;
                t = Mathf.Clamp01(f / e);
            }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e < Eps)
                {
                    t = 0f;
                    s = Mathf.Clamp01(-c / a);
                }
                else
                {
                    float b = Vector3.Dot(d1, d2);
                    float denom = a * e - b * b;
                    s = denom > Eps ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f)
                    {
                        t = 0f;
                        s = Mathf.Clamp01(-c / a);
                    }
                    else if (t > 1f)
                    {
                        t = 1f;
                        s = Mathf.Clamp01((b - c) / a);
                    }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }

        // The distance to a box along a segment is convex, so a golden-section search finds its least value.
        private static float SegmentBoxDistance(Vector3 a, Vector3 b, Shape box)
        {
            float lo = 0f, hi = 1f;
            const float g = 0.618034f;
            for (int i = 0; i < 40 && hi - lo > 1e-5f; i++)
            {
                float m1 = hi - g * (hi - lo), m2 = lo + g * (hi - lo);
                if (box.Distance(Vector3.LerpUnclamped(a, b, m1)) < box.Distance(Vector3.LerpUnclamped(a, b, m2))) hi = m2;
                else lo = m1;
            }
            return box.Distance(Vector3.LerpUnclamped(a, b, (lo + hi) * 0.5f));
        }

        // Separating axes of two boxes.
        private static bool BoxesOverlap(Shape x, Shape y)
        {
            var ax = new Vector3[3];
            var ay = new Vector3[3];
            for (int i = 0; i < 3; i++)
            {
                ax[i] = x.Rotation * Shape.Unit(i);
                ay[i] = y.Rotation * Shape.Unit(i);
            }
            Vector3 d = y.A - x.A;
            for (int i = 0; i < 15; i++)
            {
                Vector3 axis = i < 3 ? ax[i] : i < 6 ? ay[i - 3] : Vector3.Cross(ax[(i - 6) / 3], ay[(i - 6) % 3]);
                if (axis.sqrMagnitude < Eps) continue;
                float rx = 0f, ry = 0f;
                for (int j = 0; j < 3; j++)
                {
                    rx += x.Half[j] * Math.Abs(Vector3.Dot(ax[j], axis));
                    ry += y.Half[j] * Math.Abs(Vector3.Dot(ay[j], axis));
                }
                if (Math.Abs(Vector3.Dot(d, axis)) > rx + ry) return false;
            }
            return true;
        }

        public static bool Overlap(Shape x, Shape y)
        {
            if (!x.BoundsOverlap(y)) return false;
            if (x.IsBox && y.IsBox) return BoxesOverlap(x, y);
            if (x.IsBox) return SegmentBoxDistance(y.A, y.B, x) <= y.Radius;
            if (y.IsBox) return SegmentBoxDistance(x.A, x.B, y) <= x.Radius;
            return SegmentSegmentDistance(x.A, x.B, y.A, y.B) <= x.Radius + y.Radius;
        }

        // A sphere of the given radius (a ray when zero) swept from o along the unit direction d: the distance
        // to the first touch, the touched point and the surface normal there. No hit when it starts inside.
        public static bool Cast(Shape s, Vector3 o, Vector3 d, float radius, float maxDistance, out float t, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            bool hit = s.IsBox ? CastBox(s, o, d, radius, out t, out normal) : CastCapsule(s.A, s.B, s.Radius + radius, o, d, out t);
            if (!hit || t > maxDistance || t < 0f) return false;
            Vector3 c = o + d * t;
            Vector3 q = s.ClosestOnCore(c);
            if (!s.IsBox || radius > 0f)
            {
                Vector3 n = c - q;
                if (n.sqrMagnitude > Eps) normal = n.normalized;
            }
            point = s.IsBox ? q : q + normal * s.Radius;
            return true;
        }

        private static bool CastBox(Shape s, Vector3 o, Vector3 d, float radius, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Quaternion inv = Quaternion.Inverse(s.Rotation);
            Vector3 lo = inv * (o - s.A), ld = inv * d;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float h = s.Half[i] + radius;
                if (Math.Abs(ld[i]) < Eps)
                {
                    if (Math.Abs(lo[i]) > h) return false;
                    continue;
                }
                float t1 = (-h - lo[i]) / ld[i], t2 = (h - lo[i]) / ld[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                }
                tmax = Math.Min(tmax, t2);
            }
            if (axis < 0 || tmin < 0f || tmax < tmin) return false;
            normal = s.Rotation * (Shape.Unit(axis) * -Math.Sign(ld[axis]));
            t = tmin;
            if (radius <= 0f) return true;
            // The grown box holds the rounded one: step on from its face by the distance left.
            for (int i = 0; i < 64; i++)
            {
                float gap = s.Distance(o + d * t) - radius;
                if (gap < 1e-4f) return true;
                t += gap;
                if (t > tmax + radius) return false;
            }
            return false;
        }

        private static bool CastCapsule(Vector3 a, Vector3 b, float r, Vector3 o, Vector3 d, out float t)
        {
            t = float.PositiveInfinity;
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba);
            if (baba > Eps)
            {
                float bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
                float k2 = baba - bard * bard;
                float k1 = baba * Vector3.Dot(oa, d) - baoa * bard;
                float k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
                float h = k1 * k1 - k2 * k0;
                if (k2 > Eps && h >= 0f)
                {
                    float tc = (-k1 - (float)Math.Sqrt(h)) / k2;
                    float y = baoa + tc * bard;
                    if (y > 0f && y < baba) t = tc;
                }
            }
            float ts;
            if (CastSphere(a, r, o, d, out ts)) t = Math.Min(t, ts);
            if (baba > Eps && CastSphere(b, r, o, d, out ts)) t = Math.Min(t, ts);
            return !float.IsPositiveInfinity(t);
        }

        private static bool CastSphere(Vector3 c, float r, Vector3 o, Vector3 d, out float t)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d);
            float h = b * b - (Vector3.Dot(oc, oc) - r * r);
            t = h >= 0f ? -b - (float)Math.Sqrt(h) : 0f;
            return h >= 0f;
        }
    }
}
