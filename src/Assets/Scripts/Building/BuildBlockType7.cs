/*
 * Free-placed piece valid only when the ray behind it hits something whose name contains "Wall".
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType7 : BuildBlock
    {
        private string[] NotBuildOn = new string[] { "Wall" };
        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }
        public override Vector3 GetCellPos(Vector3 Pos)
        {
            return Pos;
        }

        protected override bool Checks()
        {
            
            int sideCheck = CheckBack(NotBuildOn);
            // No overlap test here: -1, a Wall hit behind, is the only passing result.
            return sideCheck < 0;
        }
    }
}
