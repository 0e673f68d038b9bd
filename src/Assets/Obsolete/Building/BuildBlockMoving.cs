/*
 * Re-runs its linked block's placement check on every physics step while it is attached.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockMoving : MonoBehaviour
    {
        public BuildBlock buildBlock;
        private void FixedUpdate()
        {
            buildBlock.ChecksCanBuild();
        }
    }
}
