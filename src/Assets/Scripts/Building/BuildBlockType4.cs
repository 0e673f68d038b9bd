using System;
using UnityEngine;
using Survival.Building;

namespace Survival.Building
{
    /// <summary>
    /// Piece placed one of its own widths beside the clicked block along the cursor's dominant
    /// axis. It is raised by the clicked block's full height, or not raised at all on a Roof.
    /// </summary>
    public class BuildBlockType4 : BuildBlock
    {
        private string[] NotBuildOn = new string[] { "Roof", "Stairs" };
        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                Vector3 clickPos = clickObject.GetRealPosition();
                Vector3 clickCenter = clickObject.GetPosition();
                Vector3 newPos = (Pos - clickPos).normalized;
                newPos = FindMaxValue(newPos);
                newPos.x *= blockSize.x;
                newPos.z *= blockSize.z;
                // For a clicked block of height 3, y is 3, or 0 if the clicked block's name
                // contains "Roof"; a Floor then takes off 1.5.
                newPos.y = clickObject.name.Contains("Roof") ? 0 : clickObject.blockSize.y;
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
            else
            {
                isInvalidPos = true;
                return Pos;
            }
        }

        protected override bool Checks()
        {
            bool canPlace = !CheckCollision();
            if (canPlace == false) return false;
            int wallCheck = CheckDown(NotBuildOn);
            // Empty space below passes; only a Roof or Stairs hit below fails.
            canPlace &= wallCheck >= 0;
            return canPlace;
        }
    }
}
