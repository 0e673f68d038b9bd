/*
 * Insert such as a window or door that takes the clicked block's exact position and rotation. The
 * listed objects stay hidden during the ghost phase and are shown again once it is placed.
 */
using System;
using UnityEngine;

namespace Survival.Building
{
    public class BuildBlockType2 : BuildBlock
    {
        /// <summary>
        /// Every entry must be assigned; a null entry throws in SetObjectActive.
        /// </summary>
        public GameObject[] disableObject;

        protected override void InitObjectAction()
        {
            SetObjectActive(false);
        }

        protected override void DestroyObjectAction()
        {
            base.DestroyObjectAction();
            SetObjectActive(true);
        }

        private void SetObjectActive(bool value)
        {
            foreach (GameObject g in disableObject)
            {
                g.SetActive(value);
            }
        }

        /// <summary>
        /// Deliberately does nothing, so trigger colliders stay as they are.
        /// </summary>
        public override void SetTriggerEnable(bool flag)
        {
        }

        public override Vector3 GetCellPos(Vector3 Pos)
        {
            if (clickObject)
            {
                transform.rotation = clickObject.GetRotation();
                isInvalidPos = false;
                return clickObject.GetRealPosition();
            }
            else
            {
                isInvalidPos = true;
                return Pos;
            }
        }

        /// <summary>
        /// Needs a clicked block and no overlap; a Window needs a host whose name contains
        /// "WallWindow", a Door needs "WallDoor", and any other name is rejected.
        /// </summary>
        protected override bool Checks()
        {
            if (clickObject)
            {
                bool canPlace = !CheckCollision();
                if (canPlace == false) return false;
                if (name.Contains("Window"))
                {
                    return canPlace && clickObject.name.Contains("WallWindow");
                }
                else if(name.Contains("Door"))
                {
                    return canPlace && clickObject.name.Contains("WallDoor");
                }
            }
            return false;
        }
    }
}
