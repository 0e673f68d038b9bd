using UnityEngine;

namespace PaperPlaneTools {
    // Окно "Оцените игру": показывается, пока игрок не оценил игру и не отказался (и есть сеть, если это требуется).
    // Системного окна здесь нет: его текст и кнопки пишутся в лог, нажатие кнопки - Rate/Postpone/Reject.
    public class RateBox {
        private const string RatedKey = "RateBoxRated";
        private const string RejectedKey = "RateBoxRejected";

        private static RateBox instance;

        private string appUrl;
        private RateBoxConditions conditions = new RateBoxConditions();
        private RateBoxTextSettings textSettings = new RateBoxTextSettings();
        private RateBoxSettings settings = new RateBoxSettings();

        public static RateBox Instance {
            get {
                if (instance == null) {
                    instance = new RateBox();
                }
                return instance;
            }
        }

        // В режиме отладки окно показывается без проверки условий
        public bool DebugMode { get; set; }

        public bool IsShown { get; private set; }

        public void Init(string appUrl, RateBoxConditions conditions, RateBoxTextSettings textSettings, RateBoxSettings settings) {
            this.appUrl = appUrl;
            this.conditions = conditions ?? new RateBoxConditions();
            this.textSettings = textSettings ?? new RateBoxTextSettings();
            this.settings = settings ?? new RateBoxSettings();
        }

        public void Show() {
            if (!DebugMode && !CheckConditions()) {
                return;
            }

            IsShown = true;
            Debug.Log("RateBox: " + textSettings.Title + " - " + textSettings.Message
                + Button(textSettings.RateButtonTitle) + Button(textSettings.PostponeButtonTitle) + Button(textSettings.RejectButtonTitle));
        }

        public bool CheckConditions() {
            if (PlayerPrefs.GetInt(RatedKey, 0) == 1 || PlayerPrefs.GetInt(RejectedKey, 0) == 1) {
                return false;
            }
            return !conditions.RequireInternetConnection || Application.internetReachability != NetworkReachability.NotReachable;
        }

        public void Rate() {
            if (!IsShown) {
                return;
            }
            IsShown = false;
            PlayerPrefs.SetInt(RatedKey, 1);
            PlayerPrefs.Save();
            Application.OpenURL(appUrl);
        }

        public void Postpone() {
            IsShown = false;
        }

        public void Reject() {
            if (!IsShown) {
                return;
            }
            IsShown = false;
            PlayerPrefs.SetInt(RejectedKey, 1);
            PlayerPrefs.Save();
        }

        private static string Button(string title) {
            return string.IsNullOrEmpty(title) ? string.Empty : " [" + title + "]";
        }
    }
}
