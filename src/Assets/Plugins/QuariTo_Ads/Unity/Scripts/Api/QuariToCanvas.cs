/*
 * Fullscreen overlay that shows either the ad banner panel or the exception panel and pauses the
 * game while it is active. OnEnable saves Time.timeScale and sets it to 0, and OnDisable restores
 * it, so game time stays frozen exactly as long as the canvas object is active. A coroutine
 * waiting in real seconds raises the canvas above the other canvases every 0.1 s; a scaled-time
 * wait would never finish at timeScale 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelteTra.Unity.Api{
	public class QuariToCanvas : MonoBehaviour{
		private static QuariToCanvas _instance;
        public QuariToCanvasBanner panelBanner;
        public QuariToCanvasException panelException;
        private float timeScale;

        public static QuariToCanvas instance {
            get {
                // Resolved on first access from the object named QuariTo and its child
                // QuariToCanvas, then cached until Initialize or the setter replaces it.
                if (_instance == null) {
                    GameObject root = GameObject.Find("QuariTo");
                    GameObject cvs = root.FindObject("QuariToCanvas");
                    _instance = cvs.GetComponent<QuariToCanvas>();
                }

                return _instance;
            }
            set {
                _instance = value;
            }
        }

        public void Initialize() {
            instance = this;
        }

        public void Show(BannerObject banner) {
            SetCanvasSortongOrder();
            panelBanner.Show(banner);
            panelException.Hide();
            gameObject.SetActive(true);
        }

        public void Show(QuariToExceptionType type) {
            SetCanvasSortongOrder();
            panelBanner.Hide();
            panelException.Show(type);
            gameObject.SetActive(true);
        }

        public void Hide() {
            gameObject.SetActive(false);
            panelBanner.Hide();
            panelException.Hide();
        }


        private void OnEnable() {
            StartCoroutine(RealTimeUpdate());
            timeScale = Time.timeScale;
            Time.timeScale = 0;
        }


        private void OnDisable() {
            StopAllCoroutines();
            Time.timeScale = timeScale;
        }

        private IEnumerator RealTimeUpdate() {
            while (true) {
                SetCanvasSortongOrder();
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        private void SetCanvasSortongOrder() {
            Canvas cvs = gameObject.GetComponent<Canvas>();
            Canvas[] canvases = FindObjectsOfType<Canvas>();

            // Example: own order 5, others at 3 and 9, so next becomes 9 and the own order is set
            // to 10. If no other canvas is higher, nothing changes, so the order does not climb on
            // every tick.
            bool isNextHigh = false;
            int next = cvs.sortingOrder;
            foreach (Canvas canvas in canvases) {
                if (!canvas.Equals(cvs) && canvas.sortingOrder > next) {
                    isNextHigh = true;
                    next = canvas.sortingOrder;
                }
            }

            if (isNextHigh) {
                cvs.sortingOrder = next + 1;
            }
        }
	}
}
