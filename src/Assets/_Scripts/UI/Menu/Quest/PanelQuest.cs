using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Interface.Game.Tutorial;
using TimerChecker = Survival.Timer.TimerChecker;

namespace Survival.Incendent
{
	public class PanelQuest : QuestPresenter
	{
		public GameObject Background;
		public QuestMainScroll MainScroll;

		private Transform MainWindowTransform;
		private float _startY;

		public MenuQuestContainer MenuQuestContainer;
		public RepeatPanel RepeatPanel;
		public AddTimePanel AddTimePanel;
		public QuestInfoPanel InfoPanel;
		public AnimationCurve InCurve;
		public AnimationCurve OutCurve;
		public Button BtnNext;
		public Button BtnPrev;

		public Sprite ButtonToggleInActiveSprite, ButtonToggleActiveSprite;
		public List<Sprite> ButtonIconInActiveSprites, ButtonIconActiveSprites;
		public List<Image> ButtonFolderToggles, ButtonFolderIcons;
		public Transform AboveScroller, BelowScroller;
		public IntReactiveProperty ToggleIndex;

		[Inject]
		public void Init(IncendentChecker checker, TimerChecker timerChecker, MenuQuestContainer menuQuestContainer, QuestInfoPanel infoPanel)
		{
			Init(checker, timerChecker);
			InfoPanel = infoPanel;
			MenuQuestContainer = menuQuestContainer;
			MainWindowTransform = transform;
			_startY = MainWindowTransform.position.y;
			ToggleIndex = new IntReactiveProperty();
			ToggleIndex.Subscribe(x =>
			{
				for (int i = 0; i < ButtonFolderToggles.Count; i++)
				{
					if (i == x)
						continue;
					ButtonFolderToggles[i].sprite = ButtonToggleInActiveSprite;
					ButtonFolderIcons[i].sprite = ButtonIconInActiveSprites[i];
					ButtonFolderToggles[i].transform.SetParent(BelowScroller);
					ButtonFolderToggles[i].transform.localScale = Vector3.one;
				}

				ButtonFolderToggles[x].sprite = ButtonToggleActiveSprite;
				ButtonFolderIcons[x].sprite = ButtonIconActiveSprites[x];
				ButtonFolderToggles[x].transform.SetParent(AboveScroller);
				ButtonFolderToggles[x].transform.localScale = Vector3.one;
				if (x == 1 || x == 2)
				{
					Observable.EveryUpdate().SampleFrame(3).First().Subscribe(y =>
					{
						ToggleIndex.Value = 0;
					});
				}
			});

			QuestIndex = new IntReactiveProperty();
			QuestIndex.Value = -1;
			QuestIndex.Subscribe(x =>
			{
				if (PresentedQuest == null || PresentedQuest.Count < 1 || PresentedQuest.Count <= x || x < 0) return;
				BtnNext.interactable = true;
				BtnPrev.interactable = true;
				if (x == PresentedQuest.Count - 1) BtnNext.interactable = false;
				if (x == 0) BtnPrev.interactable = false;
				MainScroll.ScrollTo(MainScroll.adapterParams.data.FindIndex(y => y.Index == x), 0.05f);
				Observable.Timer(TimeSpan.FromSeconds(0.05f), Scheduler.MainThreadIgnoreTimeScale).Subscribe(z =>
				{
					var box = MainScroll.QuestBoxesList.Find(y => y.Index == x);
					if(box != null) box.Selection();
				});
				InfoPanel.Show(PresentedQuest[x]);
			});
			ToggleIndex.Value = 0;
		}

		public void ButtonToggle(int i)
		{
			ToggleIndex.Value = i;
		}

		public void ButtonAchievement()
		{
#if UNITY_ANDROID && !IOS_OLD
			GPGSLogin.ShowAchivmentUI();
#else
			GameCenter.instance.ShowAchivmentUI();
#endif
		}

		public void ButtonLeaderBoard()
		{
#if UNITY_ANDROID && !IOS_OLD
			GPGSLogin.ShowLeaderboardUI();
#else
			GameCenter.instance.ShowLeaderboardUI();
#endif
		}

		public void PrevButton()
		{
			QuestIndex.Value--;
		}

		public void NextButton()
		{
			QuestIndex.Value++;
		}

		public void Show()
		{
			MainWindowTransform.DOScale(Vector3.one / 4, 1).From().SetUpdate(true).SetEase(Ease.OutExpo);
			Background.SetActive(true);
			MApplication.pause = true;
			UpdateQuestScroll();
			ClickSound.instance.PlayClick1();
		}

		public void Hide()
		{
			MainWindowTransform.DOScale(Vector3.zero, .35f).SetEase(Ease.OutExpo).SetUpdate(true).OnComplete(() =>
			{
				Background.SetActive(false);
				MApplication.pause = false;
				MainWindowTransform.localScale = Vector3.one;
				CanvasSwitcher.SwitchOffCanvas(transform.root.GetComponent<Canvas>());
			});
			UpdateQuestScroll();
			ClickSound.instance.PlayClick1();
			if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.CloseQuest)
				SceneTutorial.instance.tutorialController.NextStepQuest();
		}

		public void DeselectQuest()
		{
			foreach (var QuestBox in MainScroll.QuestBoxesList)
			{
				QuestBox.Selected.Value = false;
			}

			QuestIndex.Value = -1;
		}

		public void ClaimReward(Incendent incendent)
		{
			IncendentChecker.ClaimReward(incendent);
			MenuQuestContainer.UpdateQuestScroll();
			UpdateQuestScroll();
		}

		public override void UpdateQuestScroll()
		{

			if (!MainScroll.isActiveAndEnabled) return;
			MApplication.fullMenu = true;
			Debug.Log("UpdateQuestScroll");
			
			CheckPresentedQuests();
			var models = new List<QuestMainScroll.QuestModel>();
			int i = 0;
			foreach (var incendent in PresentedQuest)
			{
				var model = new QuestMainScroll.QuestModel();
				model.ImagePath = incendent.Quest.Properties.Icon;
				model.Caption = incendent.Name;
				model.Name = incendent.Name;
				model.Index = i;
				model.Progress = IncendentChecker.ComputeCompletionPercentage(incendent);
				model.RewardImages = new List<string>();
				var items = new List<ShopTemplateAction>();
				foreach (var item in incendent.Aftermaths)
				{
					foreach (var z in item.Items)
					{
						items.Add(z);
					}
				}
				foreach (var item in incendent.Aftermaths)
				{
					foreach (var z in item.Money)
					{
						items.Add(z);
					}
				}
				foreach (var item in incendent.Aftermaths)
				{
					foreach (var z in item.Pet)
					{
						items.Add(z);
					}
				}

				for (int j = 0; j < 8; j++)
				{
					if (items.Count > j)
					{
						model.RewardImages.Add(items[j].name);
					}
					else
					{
						model.RewardImages.Add(string.Empty);
					}
				}

				model.Incendent = incendent;
				model.IndicatorState = CheckIndicator(incendent, TimerCheck);

				models.Add(model);
				i++;
			}
			Observable.Timer(TimeSpan.FromMilliseconds(20), Scheduler.MainThreadIgnoreTimeScale).Subscribe(x =>
			{
				MainScroll.UpdateQuests(models);
			});
		}
	}
}
