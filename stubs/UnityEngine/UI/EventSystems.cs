// Stand-in for UnityEngine.EventSystems: the pointer event data and the handler interfaces that the
// host calls when the player presses or drags a UI element, UIBehaviour, and EventTrigger.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    // Screen position of the pointer and its movement since the last event. The pointer is also where
    // Input.mousePosition stands, as Unity's touches move the mouse.
    public class PointerEventData : BaseEventData
    {
        private Vector2 pointer;

        public Vector2 position
        {
            get { return pointer; }
            set
            {
                pointer = value;
                // Unity's setter only stores the position; this one also moves
                // Input.mousePosition.
                Input.mousePosition = value;
            }
        }
        public Vector2 delta { get; set; }
        public bool dragging { get; set; }
    }

    // Base of the UI components (Graphic, Selectable, layout components), as in Unity.
    public class UIBehaviour : MonoBehaviour
    {
    }

    // In a scene its entries call the game's handlers (the host's `tap` presses those handlers); the game
    // itself only switches it on and off (Behaviour.enabled).
    public class EventTrigger : MonoBehaviour
    {
    }
}
