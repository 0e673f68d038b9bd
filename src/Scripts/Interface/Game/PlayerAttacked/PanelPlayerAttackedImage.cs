/*
 * Fades an image in over 0.5 s and out over 1.5 s, then deactivates it so PanelPlayerAttacked can
 * reuse it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Interface.Game.PlayerAttacked
{
    public class PanelPlayerAttackedImage : MonoBehaviour
    {

        Image _img;
        /// <summary>
        /// The component lookup happens on first use and is then cached, so img works even if Show
        /// is called before any Unity callback.
        /// </summary>
        public Image img
        {
            get
            {
                if (_img == null)
                {
                    _img = GetComponent<Image>();
                }
                return _img;
            }
        }

        RectTransform _rect;
        public RectTransform rect
        {
            get
            {
                if (_rect == null)
                {
                    _rect = GetComponent<RectTransform>();
                }
                return _rect;
            }
        }


        const float TIME_SHOW = 0.5f;
        const float TIME_HIDE = 1.5f;

        float time = 0;
        bool showing = true;


        public void Show()
        {
            // Show restarts the fade-in from transparent, even if a fade was already in progress.
            time = 0;
            showing = true;
            img.color = HIDE_COLOR;


            gameObject.SetActive(true);
        }
        public void Hide()
        {
            gameObject.SetActive(false);

        }


        private static Color HIDE_COLOR = new Color(1f, 1f, 1f, 0);
        private static Color SHOW_COLOR = new Color(1f, 1f, 1f, 1);


        void Update()
        {
            if (showing)
            {
                // Lerp clamps t to the range 0 to 1. At time 0.25, t is 0.5 and alpha is 0.5.
                img.color = Color.Lerp(HIDE_COLOR, SHOW_COLOR, time / TIME_SHOW);

                if (time > TIME_SHOW)
                {
                    // time is reset for the fade-out; at 0.75 s into it, alpha is 0.5 again.
                    time = 0;
                    showing = false;
                }
            }
            else
            {

                img.color = Color.Lerp(SHOW_COLOR, HIDE_COLOR, time / TIME_HIDE);

                if (time > TIME_HIDE)
                {
                    Hide();
                }
            }

            // time advances after the color is set, so the first frame after Show is fully
            // transparent.
            time += Time.deltaTime;

        }




    }
}
