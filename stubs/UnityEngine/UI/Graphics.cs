// Stand-in for UnityEngine.UI's graphics: Graphic, MaskableGraphic, Image, RawImage and Text. There is no
// renderer; each holds what is set on it (color, material, sprite, fill, text) for the game and the host.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private Material m_Material;
        private Material defaultMaterial;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // Without a material of its own a graphic draws with the UI's default one.
        public Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
                return defaultMaterial;
            }
            set { m_Material = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;
        [SerializeField]
        private bool m_PreserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }
    }

    // Shows a texture (a render of a 3D model in the shop); the game only places and shows it.
    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private int m_FontSize = 14;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
        }

        // Height the text needs in its rect's width. Without font metrics, a glyph is taken as half the
        // font size wide and a line as 1.15 times the font size high; lines wrap at the rect's width.
        public float preferredHeight
        {
            get
            {
                var rt = transform as RectTransform;
                float width = rt == null ? 0f : rt.rect.width;
                float glyph = m_FontSize * 0.5f;
                int lines = 0;
                foreach (string line in m_Text.Split('\n'))
                {
                    int perLine = width > glyph ? (int)(width / glyph) : int.MaxValue;
                    lines += Mathf.Max(1, Mathf.CeilToInt(line.Length / (float)perLine));
                }
                return lines * m_FontSize * 1.15f;
            }
        }
    }
}
