/*
 * Drives one quest entry in a scrolling quest list, turning reactive properties into visuals:
 * progress bar or claim button, reward icons, name, selection sprites and a status indicator. A
 * click on any of its four triggers calls Selection, which clears the selection of every box in
 * the shared Scroll.QuestBoxesList and then either opens a repeat or add-time panel or selects
 * this box. Awake must run before other code sets these properties, because it creates most of
 * them. Start adds the box to the shared list and OnDestroy removes it. In the Time state a
 * one-second timer updates the countdown until the indicator state changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using System.Xml.Serialization;
using Survival.Incendent;
using Survival.Interface.Game.Tutorial;

namespace Survival.Incendent
{
    public class QuestBox : MonoBehaviour
    {
        public Image QuestImage;
        public Image QuestImageBack;
        public int Index;
        public Image Indicator;
        public Image ProgressBar;
        public Text QuestNameText;
        public Image QuestPlank;
        public Text TimerText;
        public GameObject ProgressContainer;
        public ObservablePointerClickTrigger ClaimButton;
        public ObservablePointerClickTrigger ImageClickTrigger;
        public ObservablePointerClickTrigger ProgressClickTrigger;
        public Text ProgressPercent;
        public TimerAlarm Alarm;
        public Incendent Incendent;

        [HideInInspector]
        public StringReactiveProperty ImagePath;
        [HideInInspector]
        public ReactiveProperty<QuestIndicatorState> IndicatorState;
        [HideInInspector]
        public QuestMainScroll Scroll;
        public BoolReactiveProperty Selected;
        [HideInInspector]
        public StringReactiveProperty Name;
        public FloatReactiveProperty Progress;
        public Image[] RewardImages;
        [HideInInspector]
        public StringReactiveProperty[] RewardImagePaths;
        public Sprite SelectedSprite;
        public Sprite NotSelectedSprite;
        public Sprite SelectedBack;
        public Sprite NotSelectedBack;
        CompositeDisposable _disposables = new CompositeDisposable();

        void Awake()
        {
            // Eight reward slots are created, so RewardImages needs at least eight entries or the
            // subscriptions below index past its end.
            RewardImagePaths = new StringReactiveProperty[8];
            Progress = new FloatReactiveProperty();
            Progress.Subscribe(x =>
            {
                // Progress at or above 1 swaps the bar for the claim button. For example, 0.456
                // fills the bar to 0.456 and shows RoundToInt(45.6) = "46%".
                if (x - 1f >= 0f)
                {
                    ProgressContainer.SetActive(false);
                    ClaimButton.gameObject.SetActive(true);
                }
                else
                {
                    ProgressContainer.SetActive(true);
                    ClaimButton.gameObject.SetActive(false);
                    ProgressBar.fillAmount = x;
                    ProgressPercent.text = Mathf.RoundToInt(x * 100).ToString() + "%";
                }
            });
            for (int i = 0; i < RewardImagePaths.Length; i++)
            {
                // Each lambda captures its own copy of the loop index, so it updates its own slot
                // and not the final value of i.
                var index = i;
                RewardImagePaths[i] = new StringReactiveProperty();
                RewardImagePaths[i].Subscribe(x => {
                    // Only an exactly empty string hides the slot. The parent frame's Image is
                    // also made fully transparent, so the empty slot leaves no visible border.
                    if (x == string.Empty) {
                        RewardImages[index].gameObject.SetActive(false);
                        RewardImages[index].transform.parent.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                    } else {
                        RewardImages[index].transform.parent.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                        RewardImages[index].gameObject.SetActive(true);
                        RewardImages[index].sprite = MyLoad.sprite("icon/" + x, false);
                    }
                });
            }
            GetComponent<ObservablePointerClickTrigger>().OnPointerClickAsObservable().Subscribe(x => {
                Selection();
            });
            ClaimButton.OnPointerClickAsObservable().Subscribe(x => {
                Selection();
            });
            ImageClickTrigger.OnPointerClickAsObservable().Subscribe(x => {
                Selection();
            });
            ProgressClickTrigger.OnPointerClickAsObservable().Subscribe(x => {
                Selection();
            });
            // ImagePath is not created in Awake, so it must already exist when Awake runs.
            ImagePath.Subscribe(x => {
                QuestImage.sprite = MyLoad.sprite("icon/" + x, false);
            });
            Name = new StringReactiveProperty();
            Name.Subscribe(x => {
                // A null name leaves the text as it is. Any other value is treated as a
                // localization key.
                if (x == null) {
                    return;
                }
                QuestNameText.text = Localization.GetText(x);
            });
            Selected = new BoolReactiveProperty();
            Selected.Subscribe(x => {
                QuestPlank.sprite = x ? SelectedSprite : NotSelectedSprite;
                QuestImageBack.sprite = x ? SelectedBack : NotSelectedBack;
            });
        }

        public void Selection()
        {
            // Every box is deselected first, so at most this box ends up selected when the normal
            // branch runs.
            foreach (var box in Scroll.QuestBoxesList) {
                box.Selected.Value = false;
            }
            this.Incendent.Quest.Looked = true;
            // SetValueAndForceNotify reruns ProcessIndicators even when the state is unchanged.
            // This refreshes the indicator and restarts any Time countdown.
            IndicatorState.SetValueAndForceNotify(QuestPresenter.CheckIndicator(this.Incendent, Scroll.QuestPanel.TimerCheck));
            // Repeat and Question open their panels and leave every box deselected. Only the other
            // states select this box and publish its Index to the panel.
            if (IndicatorState.Value == QuestIndicatorState.Repeat) {
                Scroll.QuestPanel.RepeatPanel.Show(this.Incendent);
            } else if (IndicatorState.Value == QuestIndicatorState.Question) {
                Scroll.QuestPanel.AddTimePanel.Show(this.Incendent);
            } else {
                this.Selected.Value = true;
                this.Scroll.QuestPanel.QuestIndex.Value = this.Index;
                // The tutorial advances only when it is waiting at the quest-info selection step.
                if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.SelectQuestInfo)
                    SceneTutorial.instance.tutorialController.NextStepQuest();
            }
            // The quest scroll is refreshed on every branch, after the selection and indicator
            // state have changed.
            Scroll.QuestPanel.MenuQuestContainer.UpdateQuestScroll();
        }

        void Start()
        {
            Scroll.QuestBoxesList.Add(this);
            // IndicatorState may already have been assigned before Start, so it is only created
            // when missing.
            if (IndicatorState == null) {
                IndicatorState = new ReactiveProperty<QuestIndicatorState>();
            }
            // A ReactiveProperty emits its current value on subscribe, so the indicator is drawn
            // once right away.
            IndicatorState.Subscribe(x => ProcessIndicators(x));
        }

        void ProcessIndicators(QuestIndicatorState x)
        {
            // Clearing disposes the previous one-second timer, so at most one countdown runs per
            // box whatever state comes next.
            _disposables.Clear();
            switch (x) {
                case QuestIndicatorState.Alert:
                    Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-attention", false);
                    Indicator.gameObject.SetActive(true);
                    Alarm.gameObject.SetActive(false);
                break;
                case QuestIndicatorState.Time:
                    Indicator.gameObject.SetActive(false);
                    Alarm.gameObject.SetActive(true);
                    TimerText.text = Scroll.QuestPanel.IncendentChecker.ParseTimer(this.Incendent);
                    Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Subscribe(y => {
                        float timeLeft;
                        TimerText.text = Scroll.QuestPanel.IncendentChecker.ParseTimer(this.Incendent, out timeLeft);
                        // The critical threshold is checked first, so the stronger alarm wins.
                        // With CriticalTime 60 and AttentionTime 300, a timeLeft of 120 gives
                        // Alarm and 30 gives the critical state.
                        if (timeLeft < ParseObjects.instance.incendent.CriticalTime) {
                            Alarm.State.Value = TimerAlarm.AlarmState.FFFUUUUUUUU;
                        } else if (timeLeft < ParseObjects.instance.incendent.AttentionTime) {
                            Alarm.State.Value = TimerAlarm.AlarmState.Alarm;
                        } else {
                            Alarm.State.Value = TimerAlarm.AlarmState.Normal;
                        }
                        // When time runs out, the state is recomputed and pushed through
                        // IndicatorState. That calls back into this method, which clears this
                        // timer.
                        if (timeLeft <= 0f) {
                            IndicatorState.SetValueAndForceNotify(QuestPresenter.CheckIndicator(this.Incendent, Scroll.QuestPanel.TimerCheck));
                        }
                    }).AddTo(_disposables);
                break;
                case QuestIndicatorState.Complete:
                    // Showing the Complete indicator also marks the quest as looked at.
                    this.Incendent.Quest.Looked = true;
                    Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-done", false);
                    Indicator.gameObject.SetActive(true);
                    Alarm.gameObject.SetActive(false);
                break;
                case QuestIndicatorState.Question:
                    Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-question", false);
                    Indicator.gameObject.SetActive(true);
                    Alarm.gameObject.SetActive(false);
                break;
                case QuestIndicatorState.Repeat:
                    Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-repeat", false);
                    Indicator.gameObject.SetActive(true);
                    Alarm.gameObject.SetActive(false);
                break;
                case QuestIndicatorState.None:
                    Indicator.gameObject.SetActive(false);
                    Alarm.gameObject.SetActive(false);
                break;
            }
        }

        void OnEnable()
        {
            // A delay of three ticks on the main-thread scheduler, which ignores time scale,
            // defers the refresh past enabling. ProcessIndicators is called directly, so the
            // visuals change but IndicatorState keeps its old value.
            Observable.Timer(TimeSpan.FromTicks(3), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x => {
                ProcessIndicators(QuestPresenter.CheckIndicator(this.Incendent, Scroll.QuestPanel.TimerCheck));
            });
        }

        void OnDisable()
        {

        }

        void OnDestroy()
        {
            // The box leaves the shared list, so a later Selection call does not touch a destroyed
            // box, and its countdown timer is disposed.
            Scroll.QuestBoxesList.Remove(this);
            _disposables.Clear();
        }
    }
}
