/*
 * Drives the compact quest strip on the main screen: it switches between a collapsed and an
 * expanded height, turns the presented quests into models for the MainScreenQuestScroll adapter,
 * and shows one summary indicator for all quests. Start wires the three buttons and sets up the
 * frame and interval timers, most of them added to _disposables, which OnDestroy and
 * OnApplicationQuit clear. Once a second the presented quests are rechecked and the summary state
 * is written to IndicatorState, whose subscriber swaps the indicator sprite. The scroll calls
 * UpdateQuestScroll back after its delayed adapter init.
 */
using System;using System.Collections.Generic;using System.Linq;using DG.Tweening;using TMPro;using UniRx;using UniRx.Triggers;using UnityEngine;
using Survival.UnityPT;using Zenject;
using Survival.Interface.Game.Tutorial;
using TimerChecker = Survival.Timer.TimerChecker;

namespace Survival.Incendent
{
	public class MenuQuestContainer : QuestPresenter
	{
		public ObservablePointerClickTrigger OpenScrollButton, CloseScrollButton;
		public ObservablePointerClickTrigger OpenMenuButton;
		public RepeatPanel RepeatPanel;
		public AddTimePanel AddTimePanel;
		private RectTransform _rect;

		private CompositeDisposable _disposables = new CompositeDisposable();
		public PanelQuest PanelQuest;
		public UnityEngine.UI.Image Indicator;
		[HideInInspector]
		public ReactiveProperty<QuestIndicatorState> IndicatorState;
		public MainScreenQuestScroll MainScroll;
		[HideInInspector]
		public Transform OpenScrollTransform;
		[HideInInspector]
		public Transform OpenMenuTransform;
		[HideInInspector]
		public Transform AppleQuestBoxTransform;
		
		/// <summary>
		/// Zenject calls this on injection; the two-argument Init overload receives the checker and
		/// timer before the panel is stored.
		/// </summary>
		[Inject]
		public void Init(IncendentChecker checker, PanelQuest panelQuest, TimerChecker timerChecker)
		{
			Init(checker, timerChecker);
			PanelQuest = panelQuest;
		}
		void Awake()
		{
			_rect = GetComponent<RectTransform>();
		}

		public void PanelQuestShow()
		{
			PanelQuest.Show();
			PanelQuest.InfoPanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Snaps the indicator to 20 degrees, then swings it to -20 and back for 7 yoyo loops of
		/// 0.09 s (about 0.63 s), then resets it to 0. SetUpdate(true) runs the tweens on unscaled
		/// time, so they still play while the game is paused.
		/// </summary>
		private void CompleteJolting()
		{
			Indicator.transform.DORotate(new Vector3(0, 0, 20), 0).SetUpdate(true);
			Indicator.transform.DORotate(new Vector3(0, 0, -20), .09f).SetEase(Ease.Linear).SetUpdate(true).SetLoops(7, LoopType.Yoyo)
				.OnComplete(() =>
				{
					Indicator.transform.DORotate(new Vector3(0, 0, 0), 0).SetUpdate(true);
				});	
		}
		private void Start()
		{
			OpenScrollButton.OnPointerClickAsObservable().Subscribe(x =>
			{
				OpenScroller();
			});
			CloseScrollButton.OnPointerClickAsObservable().Subscribe(x =>
			{
				CloseScroller();
			});
			OpenMenuButton.OnPointerClickAsObservable().Subscribe(x =>
			{
				// Quests are checked before the canvas switch so the panel opens on current data.
				IncendentChecker.CheckIncendents();
				CanvasSwitcher.SwitchOnCanvas(PanelQuest.transform.root.GetComponent<Canvas>(), () =>
				{
					PanelQuest.Show();
				});
				CloseScroller();
				if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.PressQuestMenu)
					SceneTutorial.instance.tutorialController.NextStepQuest();
			});
			// Collapses the strip once, on the third late-update frame after Start.
			Observable.EveryLateUpdate().SampleFrame(3).First().Subscribe(x =>
			{
				CloseScroller();
			}).AddTo(_disposables);
			// IndicatorState is null until this line runs, which is why UpdateQuestScroll checks
			// it before writing.
			IndicatorState = new ReactiveProperty<QuestIndicatorState>();
			// Every 15 s of real time, repeats the jolt for as long as the summary state stays
			// Complete.
			Observable.Interval(TimeSpan.FromSeconds(15),Scheduler.MainThreadIgnoreTimeScale)
				.Where(x => IndicatorState.Value == QuestIndicatorState.Complete).Subscribe(x =>
			{
				CompleteJolting();
			}).AddTo(_disposables);
			// A ReactiveProperty pushes its current value on subscribe, so the indicator is set at
			// once; Complete also starts one jolt immediately.
			IndicatorState.Subscribe(x =>
			{
				switch (x)
				{
					case QuestIndicatorState.Alert:
						Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-attention");
						Indicator.gameObject.SetActive(true);
						break;
					case QuestIndicatorState.Time:
						Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-time");
						Indicator.gameObject.SetActive(true);
						break;
					case QuestIndicatorState.Complete:
						Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-done");
						CompleteJolting();
						Indicator.gameObject.SetActive(true);
						break;
					case QuestIndicatorState.Question:
						Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-question");
						Indicator.gameObject.SetActive(true);
						break;
					case QuestIndicatorState.Repeat:
						Indicator.sprite = MyLoad.sprite("icon/quest/indicators/indicator-repeat");
						Indicator.gameObject.SetActive(true);
						break;
					case QuestIndicatorState.None:
						Indicator.gameObject.SetActive(false);
						break;
				}
			});
			// Runs whether or not the strip is open, so the indicator keeps tracking quest
			// changes.
			Observable.Interval(TimeSpan.FromSeconds(1),Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
			{
				CheckPresentedQuests();
				IndicatorState.Value = CheckIndicatorState(PresentedQuest.ToList());
			}).AddTo(_disposables);
			OpenScrollTransform = OpenScrollButton.GetComponent<Transform>();
		}

		public void StartMenuShakeAnimation()
		{
			OpenMenuTransform = OpenMenuButton.GetComponent<Transform>();
			// Punches 10 degrees around z for 0.8 s after a 2 s delay; DORestart on completion
			// restarts the tween, delay included, so the shake repeats.
			OpenMenuTransform.DOPunchRotation(Vector3.forward * 10, .80f, 5, 20).SetDelay(2).Play().OnComplete(()=>
				{
					OpenMenuTransform.DORestart();
				});
		}

		/// <summary>
		/// Expands the strip to 260 high, rebuilds the scroll on the third frame, then on the
		/// seventh looks up the "quest_001" box, which needs the rebuilt box list.
		/// </summary>
		public void OpenScroller()
		{
			OpenScrollButton.gameObject.SetActive(false);
			CloseScrollButton.gameObject.SetActive(true);
			_rect.sizeDelta = new Vector2(_rect.sizeDelta.x, 260f);
			Observable.EveryUpdate().SampleFrame(3).First().Subscribe(x =>
			{
				UpdateQuestScroll();
			}).AddTo(_disposables);
			Observable.EveryUpdate().SampleFrame(7).First().Subscribe(x =>
			{
				MainScroll.AppleQuestBoxTransfom = MainScroll.FindQuestBoxTransforn("quest_001");
			}).AddTo(_disposables);
			ClickSound.instance.PlayClick4();
			if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.PressArrow)
				SceneTutorial.instance.tutorialController.NextStepQuest();
		}
		
		public void CloseScroller()
		{
			OpenScrollButton.gameObject.SetActive(true);
			CloseScrollButton.gameObject.SetActive(false);
			// 50 is the collapsed height; OpenScroller sets 260.
			_rect.sizeDelta = new Vector2(_rect.sizeDelta.x, 50f);
			ClickSound.instance.PlayClick4();
		}

		/// <summary>
		/// The quest check and indicator update run even when MainScroll is inactive; models are
		/// built only when it is active.
		/// </summary>
		public override void UpdateQuestScroll()
		{
			CheckPresentedQuests();
			if(IndicatorState != null) IndicatorState.Value = CheckIndicatorState(PresentedQuest.ToList());
			if (!MainScroll.isActiveAndEnabled) return;
			var models = new List<MainScreenQuestScroll.QuestModel>();
			int i = 0;
			if (PresentedQuest == null) return;
			foreach (var incendentVar in PresentedQuest)
			{
				var model = new MainScreenQuestScroll.QuestModel();
				model.ImagePath = incendentVar.Quest.Properties.Icon;
				model.Name = incendentVar.Name;
				// Index is the position in PresentedQuest, so the third quest gets 2.
				model.Index = i;
				model.Incendent = incendentVar;
				model.IndicatorState = CheckIndicator(incendentVar, TimerCheck);

				models.Add(model);
				i++;
			}
			MainScroll.UpdateQuests(models);
		}

		private bool CheckIndicatorByState(List<QuestIndicatorState> states, QuestIndicatorState state)
		{
			// True when any entry equals state.
			var query = from q in states.AsEnumerable()
			            where q == state select q;
			if (query.Any()) return true;
			return false;
		}

		private QuestIndicatorState CheckIndicatorState(List<Incendent> incendents)
		{
			var states = new List<QuestIndicatorState>();
			foreach (var incendentVar in incendents)
			{
				states.Add(CheckIndicator(incendentVar, TimerCheck));
			}

			// Priority order: Time, Alert, Question, Complete, Repeat. For example, states
			// {Complete, Alert} give Alert, and an empty list gives None.
			if (CheckIndicatorByState(states, QuestIndicatorState.Time)) return QuestIndicatorState.Time;
			if (CheckIndicatorByState(states, QuestIndicatorState.Alert)) return QuestIndicatorState.Alert;
			if (CheckIndicatorByState(states, QuestIndicatorState.Question)) return QuestIndicatorState.Question;
			if (CheckIndicatorByState(states, QuestIndicatorState.Complete)) return QuestIndicatorState.Complete;
			if (CheckIndicatorByState(states, QuestIndicatorState.Repeat)) return QuestIndicatorState.Repeat;
			return QuestIndicatorState.None;
		}

		void OnApplicationQuit()
		{
			// Disposing the subscriptions stops the interval timers from calling into this
			// destroyed object.
			_disposables.Clear();
		}

		void OnDestroy()
		{
			_disposables.Clear();
		}
	}
}
