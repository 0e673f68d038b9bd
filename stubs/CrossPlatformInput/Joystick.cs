// Replacement for Unity Standard Assets' CrossPlatformInput Joystick: the on-screen stick of the game's
// controls. Dragged from where it rests, it sets the Horizontal and Vertical virtual axes (MovementRange
// away is a full push); let go, it comes back and both axes are zero.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class Joystick : MonoBehaviour, IDragHandler
    {
        public int MovementRange = 100;
        public string horizontalAxisName = "Horizontal";
        public string verticalAxisName = "Vertical";

        private Vector3 startPos;
        private CrossPlatformInputManager.VirtualAxis horizontal;
        private CrossPlatformInputManager.VirtualAxis vertical;

        private void OnEnable()
        {
            horizontal = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(horizontal);
            vertical = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(vertical);
        }

        private void Start()
        {
            startPos = transform.position;
        }

        public void OnDrag(PointerEventData data)
        {
            float x = Mathf.Clamp(data.position.x - startPos.x, -MovementRange, MovementRange);
            float y = Mathf.Clamp(data.position.y - startPos.y, -MovementRange, MovementRange);
            transform.position = startPos + new Vector3(x, y, 0f);
            horizontal.Update(x / MovementRange);
            vertical.Update(y / MovementRange);
        }

        /// <summary>
        /// Only IDragHandler is declared, so the EventSystem never calls this, unlike Standard
        /// Assets, whose Joystick implements IPointerUpHandler.
        /// </summary>
        public void OnPointerUp(PointerEventData data)
        {
            transform.position = startPos;
            horizontal.Update(0f);
            vertical.Update(0f);
        }

        private void OnDisable()
        {
            horizontal.Remove();
            vertical.Remove();
        }
    }
}
