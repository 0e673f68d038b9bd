// Stand-in for UnityEngine.Physics: the queries answer from the colliders that exist (enabled, on active
// objects), by their world shapes, honouring layer masks and distances, nearest hit first. Each physics step
// hands the animators' root motion on, moves the Rigidbodies (Colliders.cs), and sends OnTriggerEnter/
// OnTriggerExit for the pairs that start or stop overlapping, where one is a trigger and one is carried by a
// Rigidbody or CharacterController; as in Unity, no exit when a collider is disabled, deactivated or destroyed.
// No collision response but a falling body stopping on what is below it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Collide value does not exist here, and UseGlobal never reads a global setting such
    /// as Unity's Physics.queriesHitTriggers: triggers are hit unless Ignore is passed.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore
    }

    public struct Ray
    {
        private readonly Vector3 rayOrigin;
        private readonly Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            rayOrigin = origin;
            rayDirection = direction.normalized;
        }

        public Vector3 origin
        {
            get { return rayOrigin; }
        }

        public Vector3 direction
        {
            get { return rayDirection; }
        }
    }

    public struct RaycastHit
    {
        private readonly Collider hitCollider;
        private readonly Vector3 hitPoint;
        private readonly Vector3 hitNormal;
        private readonly float hitDistance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            hitCollider = collider;
            hitPoint = point;
            hitNormal = normal;
            hitDistance = distance;
        }

        public Collider collider { get { return hitCollider; } }
        public Vector3 point { get { return hitPoint; } }
        public Vector3 normal { get { return hitNormal; } }
        public float distance { get { return hitDistance; } }

        // Primitive colliders carry no texture coordinates; Unity answers zero for them too.
        public Vector2 textureCoord { get { return Vector2.zero; } }

        // The body's transform when the collider is carried by a Rigidbody, else the collider's own.
        public Transform transform
        {
            get
            {
                if (hitCollider == null) return null;
                Rigidbody body = hitCollider.Body as Rigidbody;
                return body != null ? body.transform : hitCollider.transform;
            }
        }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        private const int AllLayers = -1;
        private static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        private static readonly bool[,] ignoredLayers = new bool[32, 32];
        private static readonly HashSet<long> ignoredPairs = new HashSet<long>();
        private static Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        public static Vector3 gravity = DefaultGravity;

        // ---- casts ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Sweep(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Hits come back sorted nearest first here; Unity gives RaycastAll and SphereCastAll
            // results in no set order.
            return Sweep(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, false).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }

        // A sphere cast does not see the colliders the sphere overlaps where it starts.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Sweep(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, false), out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // SphereCastAll reports those at distance zero, with a zero point and the normal against the sweep.
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Sweep(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        // ---- overlaps ----

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 half = new Vector3(Mathf.Abs(halfExtents.x), Mathf.Abs(halfExtents.y), Mathf.Abs(halfExtents.z));
            return Overlapping(Shape.Box(center, orientation, half), layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapCapsuleNonAlloc(Vector3 point0, Vector3 point1, float radius, Collider[] results,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = Overlapping(Shape.Capsule(point0, point1, radius), layerMask, queryTriggerInteraction);
            int n = Math.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }

        // ---- what collides with what (used by the trigger checks and the CharacterController) ----

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            long key = PairKey(collider1, collider2);
            if (ignore) ignoredPairs.Add(key);
            else ignoredPairs.Remove(key);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        private static bool Ignored(Collider a, Collider b)
        {
            return ignoredLayers[a.gameObject.layer & 31, b.gameObject.layer & 31] || ignoredPairs.Contains(PairKey(a, b));
        }

        private static long PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        // ---- the work ----

        // The cheap tests; whether its object is active is asked once the shape is near.
        private static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (c.destroyed || !c.enabled || (c.isTrigger && q == QueryTriggerInteraction.Ignore)) return false;
            return ((1 << (c.gameObject.layer & 31)) & layerMask) != 0;
        }

        private static List<RaycastHit> Sweep(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
            QueryTriggerInteraction q, bool reportStartOverlaps)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            Vector3 d = direction.normalized;
            foreach (Collider c in Collider.All.ToArray())
            {
                if (!Accepts(c, layerMask, q)) continue;
                Shape s = c.WorldShape();
                if (!NearRay(s, origin, d, radius, maxDistance) || !c.Live) continue;
                if (s.Distance(origin) <= radius)
                {
                    if (reportStartOverlaps && radius > 0f) hits.Add(new RaycastHit(c, Vector3.zero, -d, 0f));
                    continue;
                }
                float t;
                Vector3 point, normal;
                if (Geometry.Cast(s, origin, d, radius, maxDistance, out t, out point, out normal)) hits.Add(new RaycastHit(c, point, normal, t));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // Whether the swept sphere passes through the shape's bounds at all.
        private static bool NearRay(Shape s, Vector3 o, Vector3 d, float radius, float maxDistance)
        {
            float tmin = 0f, tmax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float lo = s.Min[i] - radius, hi = s.Max[i] + radius;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmax < tmin) return false;
            }
            return true;
        }

        private static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        private static List<Collider> Overlapping(Shape shape, int layerMask, QueryTriggerInteraction q)
        {
            var found = new List<Collider>();
            foreach (Collider c in Collider.All.ToArray())
            {
                if (Accepts(c, layerMask, q) && Geometry.Overlap(shape, c.WorldShape()) && c.Live) found.Add(c);
            }
            return found;
        }

        // The nearest solid collider that the foot sphere of a CharacterController or a Rigidbody's collider meets
        // going down (not one of its own body's); one it already overlaps counts when it lies under the sphere's centre.
        internal static bool CastFirst(Vector3 origin, Vector3 d, float radius, float maxDistance, Collider self, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            bool found = false;
            foreach (Collider c in Collider.All.ToArray())
            {
                if (c.destroyed || c.isTrigger || !c.enabled || ReferenceEquals(c, self)) continue;
                Shape s = c.WorldShape();
                if (!NearRay(s, origin, d, radius, maxDistance) || !c.Live || c.Body == self.Body || Ignored(self, c)) continue;
                if (s.Distance(origin) <= radius)
                {
                    Vector3 under = origin - s.ClosestOnCore(origin);
                    if (under.sqrMagnitude > 1e-8f && under.normalized.y <= 0.5f) continue;
                    hit = new RaycastHit(c, origin, Vector3.up, 0f);
                    return true;
                }
                float t;
                Vector3 point, normal;
                if (Geometry.Cast(s, origin, d, radius, maxDistance, out t, out point, out normal) && (!found || t < hit.distance))
                {
                    hit = new RaycastHit(c, point, normal, t);
                    found = true;
                }
            }
            return found;
        }

        // The physics step: trigger pairs that began or ended overlapping get their messages. A pair needs a
        // collider carried by a body (a Rigidbody or CharacterController on it or above it), and a trigger.
        internal static void Step()
        {
            Collider.All.RemoveAll(c => c.destroyed);
            Rigidbody.All.RemoveAll(r => r.destroyed);
            Animator.RootMotion();
            Rigidbody.Integrate();
            var carried = new List<Collider>();
            var carriers = new List<Component>();
            var index = new Dictionary<Collider, int>();
            var bodies = new List<Component>(Rigidbody.All);
            bodies.AddRange(Collider.All.FindAll(c => c is CharacterController));
            foreach (Component body in bodies)
            {
                if (!body.gameObject.activeInHierarchy) continue;
                foreach (Collider c in body.gameObject.GetComponentsInChildren<Collider>())
                {
                    if (!c.Live || index.ContainsKey(c) || c.Body != body) continue;
                    index[c] = carried.Count;
                    carried.Add(c);
                    carriers.Add(body);
                }
            }
            var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            if (carried.Count > 0)
            {
                var carriedShapes = carried.ConvertAll(c => c.WorldShape());
                foreach (Collider other in Collider.All.ToArray())
                {
                    if (!other.enabled) continue;
                    int otherIndex;
                    if (!index.TryGetValue(other, out otherIndex)) otherIndex = -1;
                    Shape otherShape = other.WorldShape();
                    for (int k = 0; k < carried.Count; k++)
                    {
                        Collider a = carried[k];
                        if (otherIndex >= 0 && (otherIndex <= k || carriers[otherIndex] == carriers[k])) continue;
                        if (!a.isTrigger && !other.isTrigger) continue;
                        if (!carriedShapes[k].BoundsOverlap(otherShape) || !other.Live || Ignored(a, other)) continue;
                        if (!Geometry.Overlap(carriedShapes[k], otherShape)) continue;
                        now[PairKey(a, other)] = new KeyValuePair<Collider, Collider>(a, other);
                    }
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                if (before.ContainsKey(pair.Key)) continue;
                Send(pair.Value.Key, "OnTriggerEnter", pair.Value.Value);
                Send(pair.Value.Value, "OnTriggerEnter", pair.Value.Key);
            }
            foreach (var pair in before)
            {
                if (now.ContainsKey(pair.Key) || !pair.Value.Key.Live || !pair.Value.Value.Live) continue;
                Send(pair.Value.Key, "OnTriggerExit", pair.Value.Value);
                Send(pair.Value.Value, "OnTriggerExit", pair.Value.Key);
            }
        }

        /// <summary>
        /// Only the collider's own object hears the message here; Unity also sends trigger messages
        /// to the attached Rigidbody's object when that is a different, parent object.
        /// </summary>
        private static void Send(Collider self, string message, Collider other)
        {
            GameObject go = self.gameObject;
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.ComponentList.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb) EngineLoop.Message(mb, message, other);
            }
        }

        internal static void Clear()
        {
            Collider.All.Clear();
            Rigidbody.All.Clear();
            touching.Clear();
            ignoredPairs.Clear();
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            gravity = DefaultGravity;
        }
    }
}
