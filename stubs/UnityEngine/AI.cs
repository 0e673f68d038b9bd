// Stand-in for UnityEngine.AI: there is no baked navigation mesh, so every place is on it and a path is the
// straight line. A NavMeshAgent walks its transform toward its destination by speed * deltaTime each frame,
// facing where it goes, and drops its path on arrival (within stoppingDistance). The mesh is level: an agent
// walks at its own height, toward the point of its level under or over the destination.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        private Vector3 target;
        private bool pathSet;

        static NavMeshAgent()
        {
            EngineLoop.Updated += StepAll;
            EngineLoop.Resetting += agents.Clear;
        }

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            agents.Add(this);
        }

        public bool SetDestination(Vector3 point)
        {
            if (!isOnNavMesh) return false;
            target = point;
            pathSet = true;
            return true;
        }

        public bool hasPath
        {
            get { return pathSet; }
        }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public float remainingDistance
        {
            get { return pathSet ? Vector3.Distance(transform.position, target) : 0f; }
        }

        public void ResetPath()
        {
            pathSet = false;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        private static void StepAll()
        {
            agents.RemoveAll(a => a.destroyed);
            foreach (NavMeshAgent a in agents.ToArray())
            {
                a.Step();
            }
        }

        private void Step()
        {
            if (!pathSet || isStopped || !isOnNavMesh || Time.deltaTime <= 0f) return;
            Vector3 from = transform.position;
            Vector3 goal = new Vector3(target.x, from.y, target.z);
            Vector3 to = Vector3.MoveTowards(from, goal, speed * Time.deltaTime);
            transform.position = to;
            Vector3 flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
            if (flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
            if (Vector3.Distance(to, goal) <= Mathf.Max(stoppingDistance, 0.01f)) pathSet = false;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }

    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // The whole world is walkable, so the nearest point of the mesh is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }
}
