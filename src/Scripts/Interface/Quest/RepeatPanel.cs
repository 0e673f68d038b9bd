/*
 * Popup offering to repeat a completed quest. Show fills the cost and currency icon from the
 * quest's Repeats data, and RepeatQuest hands the quest to the injected IncendentChecker and
 * closes. Hide refreshes both quest scrolls shortly after closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using Zenject;

namespace Survival.Incendent
{
    public class RepeatPanel : MonoBehaviour
    {
        IncendentChecker _incendentChecker;

        Incendent _incendent;

        public Text RepeatCostText;

        public Image CurrencyImage;

        public Sprite[] CurrencySprites;

        CompositeDisposable _disposables = new CompositeDisposable();

        [Inject]
        void Init(IncendentChecker incendentChecker)
        {
            _incendentChecker = incendentChecker;
        }

        public void Show(Incendent incendent)
        {
            _incendent = incendent;
            // Show needs Properties.Repeats to be non-null. GOLD uses CurrencySprites[0] and
            // SAPPHIRE uses [1], while any other currency keeps the previous text and icon.
            switch (incendent.Properties.Repeats.Currency) {
                case Currency.GOLD:
                    RepeatCostText.text = incendent.Properties.Repeats.Cost.ToString();

                    CurrencyImage.gameObject.SetActive(true);

                    CurrencyImage.sprite = CurrencySprites[0];

                    break;
                case Currency.SAPPHIRE:
                    RepeatCostText.text = incendent.Properties.Repeats.Cost.ToString();

                    CurrencyImage.sprite = CurrencySprites[1];

                    break;
            }
            
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);

            // The refresh waits five ticks on the main thread, unaffected by time scale, and runs
            // even though this object is already inactive.
            Observable.Timer(TimeSpan.FromTicks(5), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x =>
                {
                    _incendentChecker.Panel.UpdateQuestScroll();
                    _incendentChecker.Panel.MenuQuestContainer.UpdateQuestScroll();
                }).AddTo(_disposables);
        }

        public void RepeatQuest()
        {
            _incendentChecker.AddRepeat(_incendent);
            Hide();
        }

        void OnApplicationQuit()
        {
            _disposables.Clear();
        }
    }
}
