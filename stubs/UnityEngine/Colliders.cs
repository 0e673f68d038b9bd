// Stand-in for Unity's colliders, Rigidbody and CharacterController. There is no physics engine: a collider
// is a shape in the world that the queries and trigger checks of Physics answer from; a Rigidbody holds its
// velocity and flags, falls by gravity and moves by its velocity each physics step, and stands on the colliders
// below it, as a CharacterController moved as told does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> All = new List<Collider>();

        private bool isEnabled = true;
        public bool isTrigger;

        static Collider()
        {
            EngineLoop.FixedStepped += Physics.Step;
            EngineLoop.Resetting += Physics.Clear;
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            All.Add(this);
        }

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        internal bool Live
        {
            get { return isEnabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }

        // The Rigidbody or CharacterController that carries this collider: on its object or a parent.
        internal Component Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Component body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                    body = t.gameObject.GetComponent<CharacterController>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // The world shape, kept until the transforms above or the collider's own values change: the pose is
        // recomputed only when a transform of the chain to the root moved or was reparented.
        private Transform[] chain = new Transform[0];
        private Vector3[] chainPositions;
        private Quaternion[] chainRotations;
        private Vector3[] chainScales;
        private Vector3 posePosition;
        private Quaternion poseRotation;
        private Vector3 poseScale;
        private Shape shape;
        private Vector3 shapeKeyA;
        private Vector3 shapeKeyB;
        private bool shaped;

        internal Shape WorldShape()
        {
            bool samePose = PoseUnchanged();
            if (!samePose) RecordPose();
            Vector3 a, b;
            ShapeKey(out a, out b);
            if (!samePose || !shaped || !a.Equals(shapeKeyA) || !b.Equals(shapeKeyB))
            {
                shape = MakeShape(posePosition, poseRotation, poseScale);
                shapeKeyA = a;
                shapeKeyB = b;
                shaped = true;
            }
            return shape;
        }

        private bool PoseUnchanged()
        {
            int n = chain.Length;
            if (n == 0 || !ReferenceEquals(chain[0], transform)) return false;
            for (int i = 0; i < n; i++)
            {
                Transform t = chain[i];
                if (!ReferenceEquals(t.parent, i + 1 < n ? chain[i + 1] : null)) return false;
                if (!t.localPosition.Equals(chainPositions[i]) || !t.localRotation.Equals(chainRotations[i]) || !t.localScale.Equals(chainScales[i])) return false;
            }
            return true;
        }

        // World position, rotation and scale composed from the root down, as Transform composes them.
        private void RecordPose()
        {
            var list = new List<Transform>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                list.Add(t);
            }
            chain = list.ToArray();
            int n = chain.Length;
            chainPositions = new Vector3[n];
            chainRotations = new Quaternion[n];
            chainScales = new Vector3[n];
            Vector3 p = Vector3.zero, s = Vector3.one;
            Quaternion r = Quaternion.identity;
            for (int i = n - 1; i >= 0; i--)
            {
                chainPositions[i] = chain[i].localPosition;
                chainRotations[i] = chain[i].localRotation;
                chainScales[i] = chain[i].localScale;
                p = p + r * Vector3.Scale(s, chainPositions[i]);
                r = r * chainRotations[i];
                s = Vector3.Scale(s, chainScales[i]);
            }
            posePosition = p;
            poseRotation = r;
            poseScale = s;
        }

        // The collider's own values that shape it.
        internal virtual void ShapeKey(out Vector3 a, out Vector3 b)
        {
            a = b = Vector3.zero;
        }

        internal virtual Shape MakeShape(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return Shape.Capsule(position, position, 0f);
        }

        // A capsule along the local Y axis, scaled as Unity scales one: the radius by the wider of X and Z.
        internal static Shape UprightCapsule(Vector3 position, Quaternion rotation, Vector3 scale, Vector3 center, float radius, float height)
        {
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
            float half = Mathf.Max(0f, height * Mathf.Abs(scale.y) * 0.5f - r);
            Vector3 c = position + rotation * Vector3.Scale(scale, center);
            Vector3 axis = rotation * Vector3.up * half;
            return Shape.Capsule(c - axis, c + axis, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void ShapeKey(out Vector3 a, out Vector3 b)
        {
            a = center;
            b = size;
        }

        internal override Shape MakeShape(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 half = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
            return Shape.Box(position + rotation * Vector3.Scale(scale, center), rotation, half);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void ShapeKey(out Vector3 a, out Vector3 b)
        {
            a = center;
            b = new Vector3(radius, 0f, 0f);
        }

        internal override Shape MakeShape(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 c = position + rotation * Vector3.Scale(scale, center);
            return Shape.Capsule(c, c, radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        internal override void ShapeKey(out Vector3 a, out Vector3 b)
        {
            a = center;
            b = new Vector3(radius, height, 0f);
        }

        internal override Shape MakeShape(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return UprightCapsule(position, rotation, scale, center, radius, height);
        }
    }

    public class CharacterController : Collider
    {
        private const float SkinWidth = 0.08f;

        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        private bool grounded;

        public bool isGrounded
        {
            get { return grounded; }
        }

        internal override void ShapeKey(out Vector3 a, out Vector3 b)
        {
            a = center;
            b = new Vector3(radius, height, 0f);
        }

        internal override Shape MakeShape(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return UprightCapsule(position, rotation, scale, center, radius, height);
        }

        // Moves by the motion; going down, it stops on the first solid collider below (of another body,
        // not ignored by IgnoreCollision or the layer matrix) and is grounded there.
        public void Move(Vector3 motion)
        {
            Transform t = transform;
            grounded = false;
            t.position += new Vector3(motion.x, motion.y > 0f ? motion.y : 0f, motion.z);
            if (motion.y > 0f) return;
            Shape s = WorldShape();
            Vector3 foot = s.A.y < s.B.y ? s.A : s.B;
            float fall = -motion.y;
            RaycastHit hit;
            if (Physics.CastFirst(foot + Vector3.up * SkinWidth, Vector3.down, s.Radius, fall + SkinWidth, this, out hit))
            {
                fall = Mathf.Max(0f, hit.distance - SkinWidth);
                grounded = true;
            }
            t.position += Vector3.down * fall;
        }
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> All = new List<Rigidbody>();
        // Unity's default contact offset: a body at rest stays this far above what it stands on.
        private const float ContactOffset = 0.01f;

        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;

        static Rigidbody()
        {
            EngineLoop.Resetting += All.Clear;
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            All.Add(this);
        }

        // The force acts over one physics step on a unit mass, as ForceMode.Force does; bodies are not moved.
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * Time.fixedDeltaTime;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        // The stand-in keeps no inertia tensor, so there is nothing to recompute.
        public void ResetInertiaTensor()
        {
        }

        // The physics step moves the bodies: gravity adds to the velocity, the velocity moves the body, and going
        // down it stops on the first solid collider below its own colliders, losing its downward speed (a body
        // touching or just inside what it stands on is lifted to the contact offset).
        internal static void Integrate()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody body in All.ToArray())
            {
                if (body.destroyed || body.isKinematic || !body.gameObject.activeInHierarchy) continue;
                if (body.useGravity) body.velocity += Physics.gravity * dt;
                body.Move(body.velocity * dt);
            }
        }

        private void Move(Vector3 motion)
        {
            Transform t = transform;
            t.position += new Vector3(motion.x, motion.y > 0f ? motion.y : 0f, motion.z);
            if (motion.y > 0f) return;
            float fall = -motion.y;
            bool landed = false;
            foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
            {
                if (c.isTrigger || !c.Live || c.Body != this) continue;
                Shape s = c.WorldShape();
                Vector3 foot = s.IsBox ? new Vector3(s.A.x, s.Min.y, s.A.z) : s.A.y < s.B.y ? s.A : s.B;
                RaycastHit hit;
                if (Physics.CastFirst(foot + Vector3.up * (2f * ContactOffset), Vector3.down, s.IsBox ? 0f : s.Radius, fall + 3f * ContactOffset, c, out hit))
                {
                    fall = Mathf.Min(fall, hit.distance - 3f * ContactOffset);
                    landed = true;
                }
            }
            t.position += Vector3.down * fall;
            if (landed && velocity.y < 0f) velocity.y = 0f;
        }
    }
}
