/*
 * Shows a countdown for a tamed pet whose HP is zero or less, refreshed once a second from the
 * injected PetTimerChecker. Show needs network time, and Zenject must have called Init to supply
 * the checker. When the remaining time reaches zero, the panel hides itself and refreshes
 * PanelPet. Hide and application quit dispose the ticking subscription.
 */
using System;
using System.Text;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Interface.Game.Pet
{
    public class PanelPetResTimerPanel : MonoBehaviour
    {
        public Text TimerText;
        private NPCTemplate _currenTemplate;
        private CompositeDisposable _disposables = new CompositeDisposable();
        private PetTimerChecker _timerChecker;
        public PanelPet PanelPet;

        /// <summary>
        /// Pads values below 10 with a leading zero, so each field has at least two digits.
        /// </summary>
        private void TimerAddZero(int i, ref StringBuilder sB)
        {
            if (i < 10)
            {
                sB.Append('0');
            }
        }

        private string TimerFormat(TimeSpan span)
        {
            StringBuilder sB = new StringBuilder();

            // Days fold into the hour field, so 1 day 2 h 5 min 9 s prints as 26:05:09.
            int hours = span.Days * 24 + span.Hours;
            TimerAddZero(hours, ref sB);
            sB.Append(hours);

            sB.Append(':');
            TimerAddZero(span.Minutes, ref sB);
            sB.Append(span.Minutes);

            sB.Append(':');
            TimerAddZero(span.Seconds, ref sB);
            sB.Append(span.Seconds);


            return sB.ToString();
        }


        public void UpdateTimer(TimeSpan span)
        {
            // At exactly zero the panel hides and the pet list refreshes, and the text still shows
            // 00:00:00.
            if (span == TimeSpan.Zero)
            {
                Hide();
                PanelPet.UpdateAll();
            }

            TimerText.text = TimerFormat(span);
        }

        public void Show(NPCTemplate template)
        {
            if (MyNetworkTime.Instance.isNetworkTime == false)
            {
                return;
            }

            _currenTemplate = template;
            bool tame = MyPlayer.instance.petCollection.isTame(_currenTemplate.name);

            // Only tamed pets with no HP left get a timer; for any other pet the panel is left as
            // it was.
            if (MyPlayer.instance.petCollection.GetHP(_currenTemplate.name) > 0 || tame == false)
            {
                return;
            }

            UpdateTimer(_timerChecker.LeftTime(_currenTemplate));
            // Clearing first drops the interval from an earlier Show, so only one ticks.
            // MainThreadIgnoreTimeScale keeps it ticking while Time.timeScale is zero.
            _disposables.Clear();
            Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x => { UpdateTimer(_timerChecker.LeftTime(_currenTemplate)); })
                .AddTo(_disposables);
            gameObject.SetActive(true);
        }

        public void DeleteTimer()
        {
            // Acts on the template stored by the last Show that had network time.
            _timerChecker.DeleteTimer(_currenTemplate.name);
        }

        public void Hide()
        {
            _disposables.Clear();
            gameObject.SetActive(false);
        }

        [Inject]
        public void Init(PetTimerChecker checker)
        {
            _timerChecker = checker;
        }

        private void Start()
        {
        }

        private void OnApplicationQuit()
        {
            _disposables.Clear();
        }
    }
}
