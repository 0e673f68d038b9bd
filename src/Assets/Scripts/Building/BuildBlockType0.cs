/*
 * Block snapped to a grid sized by its own box, which needs a free spot and something non-excluded
 * beneath it. While it is a ghost, childObj is hidden; once placed, the child is shown only if the
 * spawn controller reports its spot free.
 */
using System;
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType0 : BuildBlock
    {
        public GameObject childObj;
        private string[] NotBuildOn = new string[] { "Roof", "Stairs", "Interior", "Player" };

        protected override void InitObjectAction()
        {
            if (childObj != null)
            {
                childObj.SetActive(false);
            }
        }

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
            if ((childObj != null) && (!SceneIsland.instance.spawnBuildingController.CheckPosition(-1, childObj.transform.position)))
            {
                childObj.SetActive(true);
            }
        }

        protected override bool Checks()
        {
            bool canPlace = !CheckCollision();
            int wallCheck = CheckDown(NotBuildOn);
            // CheckDown must return 1: an empty drop (0) or an excluded surface (-1) rejects the
            // spot.
            canPlace &= wallCheck > 0;
            return canPlace;
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            Vector3 newPos = Pos;
            // The (int) cast truncates toward zero, so with size 2, x = 5.5 snaps to 4 and x =
            // -5.5 snaps to -4.
            newPos.x = blockSize.x * (int)(newPos.x / blockSize.x);
            // Half a block height is subtracted before truncating, so y snaps relative to the
            // block's middle.
            newPos.y = blockSize.y * (int)((newPos.y - (blockSize.y / 2)) / blockSize.y);
            newPos.z = blockSize.z * (int)(newPos.z / blockSize.z);
            if (clickObject && clickObject.name.Contains("Floor"))
            {
                newPos.y -= clickObject.blockSize.y / 2;
            }
            return newPos;
        }
    }
}
