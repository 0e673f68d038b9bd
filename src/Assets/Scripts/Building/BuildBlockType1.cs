/*
 * Wall-like piece attached to a clicked block. It either stacks directly on top of another type-1
 * block with the same rotation, or sits on the clicked block's edge facing the cursor, autorotated
 * to that edge. Its beams are disabled while it is a ghost and updated once it is placed.
 */
using System;
using Survival.Building;
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType1 : BuildBlock
    {

        /// <summary>
        /// Last z sign chosen by FindMaxValue, reused when a direction has no horizontal lean; it
        /// starts at +1.
        /// </summary>
        float oldPossZ = 1.0f;

        public WallBeam LeftBeam;
        public WallBeam RightBeam;
        protected override void InitObjectAction()
        {
            if (LeftBeam) LeftBeam.DisableBeam();

            if (RightBeam) RightBeam.DisableBeam();
        }

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
            if (LeftBeam) LeftBeam.UpdateBeam();
            if (RightBeam) RightBeam.UpdateBeam();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                // Unit direction from the clicked block to the cursor; it picks the edge in the
                // non-type-1 branch.
                Vector3 newPos = (Pos - clickObject.GetRealPosition()).normalized;
                if (clickObject.buildType == 1)
                {
                    if (autorotat)
                    {
                        transform.rotation = clickObject.GetRotation();
                    }
                    // Stacking case: same position as the clicked block, raised by one of its
                    // heights.
                    newPos = clickObject.GetRealPosition();
                    newPos.y += clickObject.blockSize.y;
                }
                else
                {
                    newPos = FindMaxValue(newPos);
                    if (autorotat)
                    {
                        if (newPos.z != 0)
                        {
                            // Rotation by direction: z = +1 gives 90°, z = -1 gives -90°, x = +1
                            // gives 180°, and x = -1 gives 0°.
                            transform.rotation = Quaternion.Euler(0f, 90 * newPos.z, 0f);
                        }
                        else if (newPos.x != 0)
                        {
                            transform.rotation = Quaternion.Euler(0f, 90 + 90 * newPos.x, 0f);
                        }
                    }
                    // Moves to the edge: for a clicked block sized 4x3x4 and direction (1, 0, 0)
                    // the offset is (2, 3, 0). Stairs drop y to 0, and Floor lowers it by 1.5
                    // more.
                    newPos.x *= clickObject.blockSize.x / 2;
                    newPos.y = clickObject.blockSize.y;
                    newPos.z *= clickObject.blockSize.z / 2;
                    if (clickObject.name.Contains("Stairs"))
                    {
                        newPos.y = 0;
                    }
                    if (clickObject.name.Contains("Floor"))
                    {
                        newPos.y -= clickObject.blockSize.y / 2;
                    }
                    newPos += clickObject.GetRealPosition();
                }
                isInvalidPos = false;
                return newPos;
            }
            else
            {
                isInvalidPos = true;
                return Pos;
            }
        }

        /// <summary>
        /// Ignores y and picks x only if it strictly dominates z. A direction such as (0, 1, 0)
        /// with no horizontal part reuses oldPossZ, so a wall is always placed on some edge.
        /// </summary>
        public override Vector3 FindMaxValue(Vector3 newPos)
        {
            newPos.y = 0;
            if ((Mathf.Abs(newPos.x) > Mathf.Abs(newPos.z)))
            {
                newPos.x = newPos.x / Mathf.Abs(newPos.x);
                newPos.y = newPos.z = 0;
            }
            else
            {
                if (newPos.z != 0)
                {
                    newPos.z = newPos.z / Mathf.Abs(newPos.z);
                    oldPossZ = newPos.z;
                }
                else
                {
                    newPos.z = oldPossZ;
                }
                newPos.x = newPos.y = 0;
            }
            return newPos;
        }

        /// <summary>
        /// Rejects an overlap, or a clicked block of type 4 or one whose name contains "Interior".
        /// </summary>
        protected override bool Checks()
        {
            bool canPlace = !CheckCollision();
            if (canPlace == false) return false;

            if (clickObject)
            {
                switch(clickObject.buildType)
                {
                    case 4:
                        canPlace = false;
                        break;
                }
                if(clickObject.name.Contains("Interior"))
                {
                    canPlace = false;
                }
            }
            return canPlace;
        }
    }
}
