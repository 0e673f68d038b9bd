/*
 * Math and time helpers for positions on the XZ plane and for Unix seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MSystem.Utility
{
    public static class MyUtils
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // Текущее время в секундах (UTC)
        public static long getTimeSec()
        {
            // Whole seconds since 1970 UTC; the fraction is truncated.
            return (long)(DateTime.UtcNow - Epoch).TotalSeconds;
        }

        // Случайная точка на плоскости XZ на расстоянии от min до max
        public static Vector3 GetRandomPoint(float min, float max)
        {
            float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
            // Distance is uniform in [min, max], so the points are not spread evenly by area.
            // Example: an angle of π/2 and a distance of 3 give about (0, 0, 3).
            float distance = UnityEngine.Random.Range(min, max);
            return new Vector3(Mathf.Cos(angle) * distance, 0f, Mathf.Sin(angle) * distance);
        }

        // Ближайшая к позиции точка списка (Vector3.zero, если список пуст)
        public static Vector3 GetNear(Vector3 position, List<Vector3> list)
        {
            Vector3 result = Vector3.zero;
            float best = float.MaxValue;
            // A null list, like an empty one, returns Vector3.zero.
            if (list == null)
            {
                return result;
            }
            foreach (Vector3 point in list)
            {
                // Squared distance orders points the same way as distance, without a square root.
                // On ties, the first point wins.
                float dist = (point - position).sqrMagnitude;
                if (dist < best)
                {
                    best = dist;
                    result = point;
                }
            }
            return result;
        }

        public static float getDistanceXZ(Transform a, Transform b)
        {
            Vector3 d = a.position - b.position;
            // Height is ignored: (3, 10, 4) and the origin are 5 apart.
            return Mathf.Sqrt(d.x * d.x + d.z * d.z);
        }

        // Угол между направлениями вокруг оси (со знаком)
        public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
        {
            // Both directions are flattened onto the plane perpendicular to axis before measuring.
            dirA = dirA - Vector3.Project(dirA, axis);
            dirB = dirB - Vector3.Project(dirB, axis);
            float angle = Vector3.Angle(dirA, dirB);
            // Vector3.Angle ranges from 0 to 180, and the sign comes from which side the cross
            // product points. Example: forward to right around up gives +90.
            return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
        }
    }
}
