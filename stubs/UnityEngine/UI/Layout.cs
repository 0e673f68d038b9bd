// Stand-in for UnityEngine.UI's layout components: LayoutElement and GridLayoutGroup hold the sizes the
// game reads and sets; there is no layout pass that moves the children.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        private bool m_IgnoreLayout;
        [SerializeField]
        private float m_PreferredWidth = -1f;
        [SerializeField]
        private float m_PreferredHeight = -1f;

        public bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            // Setting it triggers no layout rebuild, unlike Unity, which marks the layout dirty.
            set { m_IgnoreLayout = value; }
        }

        public float preferredWidth
        {
            get { return m_PreferredWidth; }
        }

        public float preferredHeight
        {
            get { return m_PreferredHeight; }
        }

        // A LayoutElement's sizes are the ones set on it, so there is nothing to compute (as in Unity).
        public void CalculateLayoutInputHorizontal()
        {
        }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField]
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Spacing = Vector2.zero;
        [SerializeField]
        private int m_ConstraintCount = 2;

        public Vector2 cellSize
        {
            get { return m_CellSize; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
        }

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }
    }
}
