// Stand-in for UnityEngine.UI.ScrollRect: the content it scrolls and its direction, as the list adapters read them.
namespace UnityEngine.UI
{
    public class ScrollRect : UnityEngine.EventSystems.UIBehaviour
    {
        public RectTransform content;
        public bool horizontal;
    }
}
