/*
 * Displays the downloaded banner sprite inside the ad canvas, places its button in a screen corner
 * and turns click and close presses into QuariToBannerCache calls. Show resets the click guard,
 * records the show time and draws the sprite. A real-time coroutine checks every 0.1 s whether the
 * screen orientation changed and redraws, so the image follows device rotation even while the game
 * is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelteTra.Unity.Api {
    public class QuariToCanvasBanner : MonoBehaviour {
        public QuariToCanvas parentCanvas;

        public RectTransform btnTransform;
        public Image image;

        private BannerObject _bannerObject;
        /// <summary>
        /// Distance in canvas units from the chosen corner to the button's anchored position.
        /// </summary>
        private float anchorOfSet = 50f;
        /// <summary>
        /// Read by Click to report how long the banner was visible before it was clicked.
        /// </summary>
        private long showTime;
        private ScreenOrientation screenOrientationLast;
        /// <summary>
        /// Blocks a second click report for the same showing. Only Show resets it.
        /// </summary>
        private bool isClick;

        public void Show(BannerObject banner) {
            isClick = false;
            _bannerObject = banner;
            showTime = QuariToUtils.getTime();
            ShowSprite(banner.sprite);
            gameObject.SetActive(true);
        }


        /// <summary>
        /// Notifies the cache first, which fires close handlers and starts loading the next banner.
        /// Hiding the canvas then deactivates it, and its OnDisable restores the time scale.
        /// </summary>
        public void Close() {
            QuariToBannerCache.Close();
            parentCanvas.Hide();
        }

        public void Hide() {
            gameObject.SetActive(false);
        }

        public void Click() {
            if (isClick) {
                return;
            }

            isClick = true;

            QuariToBannerClickInfo clickInfo = new QuariToBannerClickInfo();
            // Elapsed time since Show, in QuariToUtils.getTime units, plus the pointer position in
            // screen pixels truncated to int.
            clickInfo.time = QuariToUtils.getTime() - showTime;
            clickInfo.clickPosX = (int) Input.mousePosition.x;
            clickInfo.clickPosY = (int) Input.mousePosition.y;
            QuariToBannerCache.Click(clickInfo);
        }

        private void OnEnable() {
            StartCoroutine(RealTimeUpdate());
        }

        private void OnDisable() {
            StopAllCoroutines();
        }

        private IEnumerator RealTimeUpdate() {
            while (true) {
                if (screenOrientationLast != GetScreenOrientation() && _bannerObject != null) {
                    ShowSprite(_bannerObject.sprite);
                }

                yield return new WaitForSecondsRealtime(0.1f);
            }
        }


        private void ShowSprite(Sprite sp) {
            Sprite newSprite = null;
            screenOrientationLast = GetScreenOrientation();
            gameObject.SetActive(true);


            // True when the sprite's width is not greater than its height, so square and tall
            // images take this branch and wide ones take the else branch.
            bool isLandscape =
                (!(sp.textureRect.width > sp.textureRect.height));


            // In both branches, the two orientations named in the switch rotate the sprite in
            // opposite directions and anchor the button top-left or bottom-right. Any other
            // orientation keeps the sprite unrotated and anchors the button top-right. Example: a
            // tall sprite in LandscapeLeft gets RotateSprite(sp, true) and the button sits at (50,
            // -50) from the top-left corner.
            if (isLandscape) {
                switch (screenOrientationLast) {
                    case ScreenOrientation.LandscapeLeft:
                        btnTransform.anchorMin = new Vector2(0, 1);
                        btnTransform.anchorMax = new Vector2(0, 1);
                        btnTransform.anchoredPosition = new Vector2(anchorOfSet, -anchorOfSet);

                        newSprite = QuariToUtils.RotateSprite(sp, true);
                        break;
                    case ScreenOrientation.LandscapeRight:
                        btnTransform.anchorMin = new Vector2(1, 0);
                        btnTransform.anchorMax = new Vector2(1, 0);
                        btnTransform.anchoredPosition = new Vector2(-anchorOfSet, anchorOfSet);

                        newSprite = QuariToUtils.RotateSprite(sp, false);
                        break;
                    default:
                        btnTransform.anchorMin = new Vector2(1, 1);
                        btnTransform.anchorMax = new Vector2(1, 1);
                        btnTransform.anchoredPosition = new Vector2(-anchorOfSet, -anchorOfSet);

                        newSprite = sp;
                        break;
                }
            }
            else {
                switch (screenOrientationLast) {
                    case ScreenOrientation.Portrait:
                        btnTransform.anchorMin = new Vector2(0, 1);
                        btnTransform.anchorMax = new Vector2(0, 1);
                        btnTransform.anchoredPosition = new Vector2(anchorOfSet, -anchorOfSet);

                        newSprite = QuariToUtils.RotateSprite(sp, true);
                        break;
                    case ScreenOrientation.PortraitUpsideDown:
                        btnTransform.anchorMin = new Vector2(1, 0);
                        btnTransform.anchorMax = new Vector2(1, 0);
                        btnTransform.anchoredPosition = new Vector2(-anchorOfSet, anchorOfSet);

                        newSprite = QuariToUtils.RotateSprite(sp, false);
                        break;
                    default:
                        btnTransform.anchorMin = new Vector2(1, 1);
                        btnTransform.anchorMax = new Vector2(1, 1);
                        btnTransform.anchoredPosition = new Vector2(-anchorOfSet, -anchorOfSet);

                        newSprite = sp;
                        break;
                }
            }

            image.sprite = newSprite;
        }

        private ScreenOrientation GetScreenOrientation() {
            return Screen.orientation;
        }
    }
}
