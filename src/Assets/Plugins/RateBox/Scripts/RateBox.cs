/*
 * A singleton, created on first use, that holds conditions and text settings. Show writes them to
 * the log as the title, the message and the button titles in brackets. It does nothing when the
 * conditions require a network and none is reachable.
 */
using UnityEngine;

namespace PaperPlaneTools {
    // Окно "Оцените игру": показывается, если есть сеть (когда это требуется).
    // Системного окна здесь нет: его текст и кнопки пишутся в лог.
    public class RateBox {
        private static RateBox instance;

        private RateBoxConditions conditions = new RateBoxConditions();
        private RateBoxTextSettings textSettings = new RateBoxTextSettings();

        public static RateBox Instance {
            get {
                // Created on first access with default settings, so Show works even before Init.
                if (instance == null) {
                    instance = new RateBox();
                }
                return instance;
            }
        }

        // В режиме отладки окно показывается без проверки условий
        public bool DebugMode { get; set; }

        public void Init(string appUrl, RateBoxConditions conditions, RateBoxTextSettings textSettings, RateBoxSettings settings) {
            // Null arguments fall back to new defaults, so Show never reads null settings objects.
            this.conditions = conditions ?? new RateBoxConditions();
            this.textSettings = textSettings ?? new RateBoxTextSettings();
        }

        public void Show() {
            if (!DebugMode && conditions.RequireInternetConnection && Application.internetReachability == NetworkReachability.NotReachable) {
                return;
            }

            Debug.Log("RateBox: " + textSettings.Title + " - " + textSettings.Message
                + Button(textSettings.RateButtonTitle) + Button(textSettings.PostponeButtonTitle) + Button(textSettings.RejectButtonTitle));
        }

        private static string Button(string title) {
            // An empty or null title adds nothing. With only a rate title of Rate, the log line
            // ends with the message followed by " [Rate]".
            return string.IsNullOrEmpty(title) ? string.Empty : " [" + title + "]";
        }
    }
}
