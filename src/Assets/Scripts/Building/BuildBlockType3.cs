/*
 * Piece placed one of its own widths beside the clicked block, along the cursor's dominant axis,
 * with its bottom aligned to the top of that block. It needs a free spot, and only an excluded
 * surface beneath it rejects placement.
 */
using System;
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType3 : BuildBlock
    {
        private string[] NotBuildOn = new string[] { "Roof", "Interior" };
        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                Vector3 clickPos = clickObject.GetRealPosition();
                // GetPosition supplies x and z (a type-1 host reports its own clicked block),
                // while the real position supplies y.
                Vector3 clickCenter = clickObject.GetPosition();
                Vector3 newPos = (Pos - clickPos).normalized;
                // The base FindMaxValue is used, so if y dominates, x and z become 0 and the piece
                // sits over the clicked centre.
                newPos = FindMaxValue(newPos);
                newPos.x *= blockSize.x;
                newPos.z *= blockSize.z;
                // For a clicked block of height 3 and an own height of 1 this gives 2.5, half a
                // height below its top.
                newPos.y = clickObject.blockSize.y - blockSize.y / 2;
                if (clickObject.name.Contains("Floor"))
                {
                    newPos.y -= clickObject.blockSize.y / 2;
                }
                newPos.x += clickCenter.x;
                newPos.z += clickCenter.z;
                newPos.y += clickPos.y;
                isInvalidPos = false;
                return newPos;
            }
            isInvalidPos = true;
            return Pos;
        }

        protected override bool Checks()
        {
            bool canPlace = !CheckCollision();
            if (canPlace == false) return false;
            int wallCheck = CheckDown(NotBuildOn);
            // Using >= 0 means empty space below is acceptable; only an excluded hit rejects.
            canPlace &= wallCheck >= 0;
            return canPlace;
        }
    }
}
