/*
 * Main-screen icon for one incident, showing its image, status indicator and countdown. A click
 * deselects every box in the scroll, marks the quest as looked and recomputes the indicator. A
 * Repeat state opens the repeat panel and a Question state opens the add-time panel. Any other
 * state selects the box and switches to the quest canvas, which a few frames later sets the
 * panel's quest index to this box's Index. Indicator changes go through ProcessIndicators; in the
 * Time state it runs a one-second countdown that updates the text and alarm level, and it
 * re-evaluates the state when time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Survival.Interface.Game.Tutorial;

namespace Survival.Incendent
{
	public class MainScreenQuestBox : MonoBehaviour
	{
		// Incendent image
		public Image QuestImage;
		// Quest and it's ID
		public int Index;
		// New indicator
		public Image Indicator;
		// Indicator for Time
		public GameObject TimerBack;
		public Text TimerText;
		// Incendent
		public Incendent Incendent;
		// Timer Alarm effect
		public TimerAlarm Alarm;

		[HideInInspector] public StringReactiveProperty ImagePath;
		[HideInInspector] public ReactiveProperty<QuestIndicatorState> IndicatorState;
		[HideInInspector] public MainScreenQuestScroll Scroll;
		// Current quest
		public BoolReactiveProperty Selected;
		

		// Quest name
		[HideInInspector] public StringReactiveProperty Name;

		ObservablePointerClickTrigger _clickTrigger;
		private CompositeDisposable _disposables = new CompositeDisposable();

		void Awake()
		{
			// ImagePath is not created here, so it must already exist when Awake runs; each path
			// is loaded from the icon folder.
			ImagePath.Subscribe(x => { QuestImage.sprite = MyLoad.sprite("icon/" + x); });

			Name = new StringReactiveProperty();

			GetComponent<ObservablePointerClickTrigger>().OnPointerClickAsObservable()
				.Subscribe(x =>
				{
					foreach (var questBox in Scroll.QuestBoxesList)
					{
						questBox.Selected.Value = false;
					}

					Incendent.Quest.Looked = true;
					// Forcing the notification reruns ProcessIndicators even when the state is
					// unchanged, which restarts any countdown.
					IndicatorState.SetValueAndForceNotify(
						QuestPresenter.CheckIndicator(Incendent, Scroll.QuestPanel.TimerCheck));

					if (IndicatorState.Value == QuestIndicatorState.Repeat)
					{
						Scroll.QuestPanel.RepeatPanel.Show(Incendent);
					}
					else if (IndicatorState.Value == QuestIndicatorState.Question)
					{
						Scroll.QuestPanel.AddTimePanel.Show(Incendent);
					}
					else
					{
						Selected.Value = true;
						CanvasSwitcher.SwitchOnCanvas(
							Scroll.QuestPanel.PanelQuest.transform.root.GetComponent<Canvas>(),
							ShowIncendent, Incendent);
						// The tutorial step advances only when the quest panel actually opens, not
						// when a repeat or add-time panel appears.
						if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.PressQuestIcon)
							SceneTutorial.instance.tutorialController.NextStepQuest();
					}
				});
		}

		void ShowIncendent(Incendent incendent)
		{
			Scroll.QuestPanel.PanelQuestShow();
			// Fires once, about three frames after the panel is shown. ForceNotify makes
			// subscribers react even if the index already equals Index.
			Observable.First(Observable.EveryUpdate().SampleFrame(3)).Subscribe(x =>
			{
				Scroll.QuestPanel.PanelQuest.QuestIndex.SetValueAndForceNotify(Index);
			});
		}

		void ProcessIndicators(QuestIndicatorState x)
		{
			// Disposing the previous one-second timer first keeps at most one countdown per box;
			// every state change starts from a clean slate.
			_disposables.Clear();
			switch (x)
			{
				case QuestIndicatorState.Alert:
					Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-attention");
					Indicator.gameObject.SetActive(true);
					TimerBack.SetActive(false);
					break;
				case QuestIndicatorState.Time:
					Indicator.gameObject.SetActive(false);
					TimerBack.SetActive(true);
					// The text is written immediately so that it does not wait one second for the
					// first interval tick.
					TimerText.text = Scroll.QuestPanel.IncendentChecker.ParseTimer(Incendent);

					Observable.Interval(System.TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
						.Subscribe(y =>
						{
							float time;
							TimerText.text = Scroll.QuestPanel.IncendentChecker.ParseTimer(Incendent, out time);
							// The critical threshold is checked first and wins when both apply.
							// For example, with CriticalTime 10 and AttentionTime 60, a time of 30
							// gives Alarm, 5 gives the top alarm and 90 gives Normal.
							if (time < ParseObjects.instance.incendent.CriticalTime)
							{
								Alarm.State.Value = TimerAlarm.AlarmState.FFFUUUUUUUU;
							}
							else
							if (time < ParseObjects.instance.incendent.AttentionTime)
							{
								Alarm.State.Value = TimerAlarm.AlarmState.Alarm;
							}
							else
							{
								Alarm.State.Value = TimerAlarm.AlarmState.Normal;
							}
							
							// Once the time reaches zero the state is recomputed and pushed, which
							// re-enters ProcessIndicators and disposes this timer.
							if (time <= 0)
							{
								IndicatorState.SetValueAndForceNotify(
									QuestPresenter.CheckIndicator(Incendent, Scroll.QuestPanel.TimerCheck));
							}
						}).AddTo(_disposables);
					break;
				case QuestIndicatorState.Complete:
					Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-done");
					Indicator.gameObject.SetActive(true);
					TimerBack.SetActive(false);
					break;
				case QuestIndicatorState.Question:
					Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-question");
					Indicator.gameObject.SetActive(true);
					TimerBack.SetActive(false);
					break;
				case QuestIndicatorState.Repeat:
					Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-repeat");
					Indicator.gameObject.SetActive(true);
					TimerBack.SetActive(false);
					break;
				case QuestIndicatorState.None:
					Indicator.gameObject.SetActive(false);
					TimerBack.SetActive(false);
					break;
			}
		}

		// Add to quest list
		void Start()
		{
			Scroll.QuestBoxesList.Add(this);
			// An existing IndicatorState is kept; subscribing runs ProcessIndicators right away
			// with the current value.
			if (IndicatorState == null)
			{
				IndicatorState = new ReactiveProperty<QuestIndicatorState>();
			}
			IndicatorState.Subscribe(ProcessIndicators);
		}

		void OnApplicationQuit()
		{
			_disposables.Clear();
		}

		void OnEnable()
		{
			// Boxes with no incident skip the refresh. Calling ProcessIndicators directly updates
			// the visuals without changing IndicatorState's value.
			if (Incendent == null)
				return;

			Observable.First(Observable.EveryUpdate().SampleFrame(3)).Subscribe(x =>
			{
				ProcessIndicators(QuestPresenter.CheckIndicator(Incendent, Scroll.QuestPanel.TimerCheck));
			});
		}

		void OnDisable()
		{			
		}

		void OnDestroy()
		{
			// The countdown is always disposed, but the box is removed from the scroll list only
			// when it has an incident.
			_disposables.Clear();
			if (Incendent == null)
				return;

			Scroll.QuestBoxesList.Remove(this);
		}
	}
}
