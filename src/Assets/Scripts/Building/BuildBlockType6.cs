/*
 * Free-placed piece with no snapping that needs no overlap and a solid, non-excluded surface
 * beneath it.
 */
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType6 : BuildBlock
    {
        private string[] NotBuildOn = new string[] { "Roof", "Stairs", "Wall", "Interior" };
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
            bool canPlace = !CheckCollision();
            if (canPlace == false) return false;
            int wallCheck = CheckDown(NotBuildOn);
            // Using > 0 requires a hit below; nothing below fails, as do Roof, Stairs, Wall or
            // Interior names.
            canPlace &= wallCheck > 0;
            return canPlace;
        }
    }
}
