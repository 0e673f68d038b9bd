/*
 * Shows one incendent in a detail panel: its icon, caption and localized description with
 * placeholder tokens filled in, one row per action in the conditions scroll, up to six reward
 * slots, and a progress bar. At full progress the bar enables the claim button; otherwise it may
 * show a countdown with an alarm level. Show stores the incendent, clears earlier subscriptions,
 * fills the static content, then refreshes progress at once and every real-time second. The
 * per-second refresh and the claim click handler share one CompositeDisposable that Show and Hide
 * clear, so repeated Shows do not stack ticks or click handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using SimpleInventory.Models;
using Models = Survival.Incendent;
using Survival.Quest;
using Survival.Timer;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Interface.Game.Tutorial;
using Action = Survival.Incendent.Action;
using Object = System.Object;
using Time = Survival.Incendent.Time;

namespace Survival.Incendent
{
    public class QuestInfoPanel : MonoBehaviour
    {
        public QuestConditionsScroll ConditonScroll;

        public Models.Incendent CurrentIncendent;

        public Image QuestImage;
        public Text QuestCaptionText;

        public Text QuestDescriptionText;
        public Image ProgressBar;

        public Image[] RewardImages;

        public Text[] RewardCountText;

        public TimerAlarm Alarm;

        public GameObject ProgressContainer;

        public Button ClaimButton;

        public Text ProgressPercent;

        public Text TimerText;

        public GameObject TimerBack;

        public GameObject ActiveClaimText;
        public GameObject InActiveClaimText;

        public IncendentChecker IncendentChecker;
        private PanelQuest               _panelQuest;
        private TimerChecker             _timerChecker;

        public Transform RewardContainer, GrayBack, RewardCaptionImage, CaptionContainer;

        public ChestGlow Glow;

        public AnimationCurve InCurve;

        /// <summary>
        /// Subscriptions for the incendent on display; Clear disposes them but leaves the container
        /// usable for the next Show.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// Zenject calls this injected method to supply the checker, quest panel and timer checker;
        /// Hide, UpdatePercentage and the claim handler dereference these fields, so it must run
        /// before any of them.
        /// </summary>
        [Inject]
        public void Init(IncendentChecker checker, PanelQuest panel, TimerChecker timerChecker)
        {
            IncendentChecker = checker;
            _panelQuest      = panel;
            _timerChecker    = timerChecker;
        }

        public void Show(Models.Incendent incendent)
        {
            ClickSound.instance.PlayClick5();
            CurrentIncendent = incendent;
            // Drops the previous incendent's one-second ticker and claim handler; without this
            // each Show would add another ticker and another ClaimReward subscription to the
            // button.
            _disposables.Clear();
            // UpdateInfo adds the new claim handler to _disposables, so it has to run after the
            // Clear above.
            UpdateInfo();
            UpdatePercentage();
            // The interval runs on the main thread and ignores Time.timeScale, so the percentage
            // and countdown keep refreshing while the game's time scale is zero.
            var disposable = Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe(x =>
                    {
                        UpdatePercentage();
                    })
                    .AddTo(_disposables);

            // The entrance animation plays only when the panel was hidden; showing another
            // incendent while it is open just swaps the content.
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);

                // How far the reward block, gray backing and conditions scroll start above their
                // resting places. Example: caption at y 900, rewards at y 500 and screen height
                // 1000 give 900 - 500 - 200 = 200, so those three start 200 higher and drop back
                // to their saved y values.
                var heightOffset = CaptionContainer.position.y - RewardContainer.position.y - Screen.height/5;

                var startX = transform.position.x;
                // Each part's resting position is saved before it is displaced, so the tweens
                // below return it there; the panel itself starts one screen width to the right.
                transform.position = new Vector3(transform.position.x + Screen.width, transform.position.y);

                var rewardY = RewardContainer.position.y;
                RewardContainer.position = new Vector3(RewardContainer.position.x, RewardContainer.position.y + heightOffset);

                var grayY = GrayBack.position.y;
                GrayBack.position = new Vector3(GrayBack.position.x, GrayBack.position.y + heightOffset);

                var scrollY = ConditonScroll.transform.position.y;
                ConditonScroll.transform.position = new Vector3(ConditonScroll.transform.position.x, ConditonScroll.transform.position.y + heightOffset);

                var rewardImageY = RewardCaptionImage.position.y;
                // Moved under CaptionContainer for the animation so it tweens on its own instead
                // of following RewardContainer; it is put back under RewardContainer when the
                // GrayBack drop completes.
                RewardCaptionImage.SetParent(CaptionContainer);

                var seq = DOTween.Sequence();
                // SetUpdate(true) applies to the whole sequence, so it runs on unscaled time; the
                // slide takes 0.8 s.
                seq.Append(transform.DOMoveX(startX,0.8f).SetEase(InCurve)).SetUpdate(true);
                // The four drops all start at 0.7 s, overlapping the last 0.1 s of the slide, and
                // end together at 0.9 s.
                seq.Insert(0.7f, RewardContainer.DOMoveY(rewardY, 0.2f).SetEase(Ease.Linear));
                seq.Insert(0.7f, GrayBack.DOMoveY(grayY, 0.2f).SetEase(Ease.Linear).OnComplete(() => { RewardCaptionImage.SetParent(RewardContainer); }));
                seq.Insert(0.7f, RewardCaptionImage.DOMoveY(rewardImageY-heightOffset,0.2f).SetEase(Ease.Linear));
                seq.Insert(0.7f, ConditonScroll.transform.DOMoveY(scrollY, 0.2f).SetEase(Ease.Linear));
            }
        }

        /// <summary>
        /// Besides hiding, tells the quest panel to deselect and disposes the ticker and claim
        /// handler, so nothing refreshes or claims while the panel is closed.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            _panelQuest.DeselectQuest();
            _disposables.Clear();
            ClickSound.instance.PlayClick1();
        }

        /// <summary>
        /// Splits 1 evenly across the conditions in Completes, and each condition's share evenly
        /// across its actions. A checked action adds its full share; any other adds its share times
        /// PercentEntities clamped to 0..1. Example: two conditions, the first with one checked
        /// action, the second with four actions of which one is half done: 0.5 + 0.125 * 0.5 =
        /// 0.5625. With an empty Completes the loop never runs and the result is 0, and a condition
        /// with no actions adds nothing.
        /// </summary>
        private float ComputeCompletionPercentage()
        {
            float percentage = 0;

            var condPercent = 1f/CurrentIncendent.Completes.Count;

            foreach(var condition in CurrentIncendent.Completes)
            {
                var actPercent = condPercent/condition.Actions.Count;

                foreach(var action in condition.Actions)
                {
                    if(action.Check == true)
                    {
                        percentage += actPercent;
                    }
                    else
                    {
                        float act = IncendentChecker.PercentEntities(action, CurrentIncendent);
                        percentage += Mathf.Clamp01(act) * actPercent;
                    }
                }
            }

            return percentage;
        }
        /// <summary>
        /// Loads the localized text for key x. Only if it holds at least one of the three tokens
        /// does it gather text from every action of every condition through CheckSinglePlacer into
        /// three builders, then swap each token for its builder's contents. The result becomes the
        /// description either way.
        /// </summary>
        private void CheckPlacers(string x)
        {
            var    loadedText = Localization.GetText(x);
            string whatPlacer = "&what&", fromPlacer = "&from&", withPlacer = "&wherewith&";

            if(loadedText.Contains(whatPlacer) || loadedText.Contains(fromPlacer) || loadedText.Contains(withPlacer))
            {
                StringBuilder whats  = new StringBuilder();
                StringBuilder froms  = new StringBuilder();
                StringBuilder withs  = new StringBuilder();

                foreach(var condition in CurrentIncendent.Completes)
                {
                    foreach(var action in condition.Actions)
                    {
                        IncendentChecker.CheckSinglePlacer(action, whats, froms, withs);
                    }
                }

                loadedText = loadedText.Replace(whatPlacer, whats.ToString());
                loadedText = loadedText.Replace(fromPlacer, froms.ToString());
                loadedText = loadedText.Replace(withPlacer, withs.ToString());
            }

            QuestDescriptionText.text = loadedText;
        }
        /// <summary>
        /// Returns PercentEntities for one action and passes out its sum; UpdateConditionScroll
        /// uses only the sum, for the count text.
        /// </summary>
        private float ComputeActionPercentage(Models.Action action, out float sum)
        {
             return IncendentChecker.PercentEntities(action, CurrentIncendent, out sum);
        }

        /// <summary>
        /// Uses the action's Icon when set. Otherwise it searches the runtime type's instance
        /// fields, public or not, for one named Whats; if that holds an ActionEntityWhat array, the
        /// first element's Name becomes the image path. If neither applies, ImagePath keeps
        /// whatever the new model had.
        /// </summary>
        private void SetImage<T>(T action, QuestConditionsScroll.ConditionModel newModel) where T : Models.Action
        {
            if (action.Icon != null)
                newModel.ImagePath = action.Icon;
            else
            {
                Type t = action.GetType();
                FieldInfo[] fieldInfos = t.GetFields(BindingFlags.Instance |
                                                     BindingFlags.Public |
                                                     BindingFlags.NonPublic);
                var actWhat = fieldInfos.AsEnumerable().Where(q => q.Name == "Whats").ToList();
                if (actWhat.Any())
                {
                    var whats = actWhat.First().GetValue(action) as ActionEntityWhat[];
                    if (whats != null)
                        newModel.ImagePath = whats[0].Name;
                }

            }
        }

        /// <summary>
        /// Tries act against each of the nine action kinds in turn and hands every successful cast
        /// to the matching typed SkipAction overload on the checker; the casts are independent
        /// checks, not an else-if chain.
        /// </summary>
        public void SkipAction(ref Action act)
        {
            Survival.Incendent.Get get;

            if(ActionCastHelper.Cast(act, out get))
            {
                IncendentChecker.SkipAction(ref get, CurrentIncendent);
            }

            Survival.Incendent.Time time;

            if(ActionCastHelper.Cast(act, out time))
            {
                IncendentChecker.SkipAction(ref time, CurrentIncendent);
            }

            Survival.Incendent.Use use;

            if(ActionCastHelper.Cast(act, out use))
            {
                IncendentChecker.SkipAction(ref use, CurrentIncendent);
            }

            Survival.Incendent.Destruction destruction;

            if(ActionCastHelper.Cast(act, out destruction))
            {
                IncendentChecker.SkipAction(ref destruction, CurrentIncendent);
            }

            Survival.Incendent.Accustom accustom;

            if(ActionCastHelper.Cast(act, out accustom))
            {
                IncendentChecker.SkipAction(ref accustom, CurrentIncendent);
            }

            Survival.Incendent.Spend spend;

            if(ActionCastHelper.Cast(act,out spend))
            {
                IncendentChecker.SkipAction(ref spend, CurrentIncendent);
            }

            Survival.Incendent.Implement implement;

            if(ActionCastHelper.Cast(act, out implement))
            {
                IncendentChecker.SkipAction(ref implement, CurrentIncendent);
            }

            Survival.Incendent.Resurrect resurrect;

            if(ActionCastHelper.Cast(act, out resurrect))
            {
                IncendentChecker.SkipAction(ref resurrect, CurrentIncendent);
            }

            Survival.Incendent.CallPet callPet;

            if (ActionCastHelper.Cast(act, out callPet))
            {
                IncendentChecker.SkipAction(ref callPet, CurrentIncendent);
            }
            // Rebuilds the rows so the skipped action's new state shows at once.
            UpdateConditionScroll();
        }

        /// <summary>
        /// Flattens every action of every condition, sorts them with ActionSorter and builds one
        /// row model each, with Index counting 0, 1, 2 in sorted order, then hands the list to the
        /// scroll.
        /// </summary>
        public void UpdateConditionScroll()
        {
            // Nothing is built while the scroll is inactive or disabled.
            if (!ConditonScroll.isActiveAndEnabled)
                return;


            MApplication.fullMenu = true;

            var data = new List<QuestConditionsScroll.ConditionModel>();
            int i = 0;

            var actions = new List<Action>();

            foreach (var condition in CurrentIncendent.Completes)
            {
                foreach(var action in condition.Actions)
                {
                    actions.Add(action);
                }
            }

            actions.Sort(new ActionSorter());

            foreach (var action in actions)
            {

                var newModel = new QuestConditionsScroll.ConditionModel();

                newModel.Index = i;

                SetImage(action, newModel);

                // Row state: Check for a completed action, Cost when it can be skipped with a
                // currency, otherwise None.
                if (action.Check)
                {
                    newModel.CheckState = CheckConditionVisualState.Check;
                }
                else
                {
                    if (action.CurrencySkip != null)
                    {
                        newModel.CheckState = CheckConditionVisualState.Cost;
                        newModel.Currency = action.CurrencySkip.Value;
                        newModel.Cost = (int)action.Cost;
                    }
                    else
                    {
                        newModel.CheckState = CheckConditionVisualState.None;
                    }
                }

                newModel.Action = action;

                float sum;
                ComputeActionPercentage(action, out sum);

                // Shown as sum over required amount, e.g. sum 3 and Amount 5 gives "3/5".
                newModel.ConditionCount = sum + "/" + action.Amount;

                newModel.MainText = action.Text;

                data.Add(newModel);

                i++;
            }

            ConditonScroll.UpdateQuests(data);
        }

        /// <summary>
        /// Chooses between two layouts. When complete, the claim button is enabled and the bar is
        /// pinned at 100%. While in progress, a timer, if the incendent has one, decides whether a
        /// countdown or an inactive claim button is shown.
        /// </summary>
        private void UpdatePercentage()
        {
            var complete = ComputeCompletionPercentage();

            // Approximately also catches results a hair under 1, such as 0.9999999 from summing
            // action shares, so a fully done quest can still be claimed.
            if ((complete - 1) >= 0 || Mathf.Approximately(complete, 1))
            {
                ClaimButton.transform.parent.gameObject.SetActive(true);
                ClaimButton.interactable = true;
                InActiveClaimText.SetActive(false);
                ActiveClaimText.SetActive(true);
                TimerBack.SetActive(false);
                // Set to exactly 1 so the bar is full and the text reads 100% even when the sum
                // overshoots.
                complete              = 1;
                ProgressBar.fillAmount  = complete;
                ProgressPercent.text = Mathf.RoundToInt((complete * 100)) + "%";

                Glow.CompleteGlow();
            }
            else
            {
                Glow.Stop();

                ProgressContainer.SetActive(true);
                ProgressBar.fillAmount  = complete;
                ProgressPercent.text = Mathf.RoundToInt((complete * 100)) + "%";

                if (CurrentIncendent.Properties != null && CurrentIncendent.Properties.Timer != null)
                {
                    var timerInactive =
                        _timerChecker.CheckTimer(CurrentIncendent.Properties.Timer.TimerGuid, CurrentIncendent.Properties.Timer.Timer);

                    // Only an explicit false from CheckTimer shows the countdown and hides the
                    // claim button; null or true falls to the inactive claim button below.
                    if (timerInactive != null && (bool) timerInactive == false)
                    {
                        ClaimButton.transform.parent.gameObject.SetActive(false);
                        TimerBack.SetActive(true);

                        // Alarm level by remaining time: below CriticalTime the strongest state,
                        // else below AttentionTime Alarm, else Normal. CriticalTime is tested
                        // first, so it wins when both thresholds are passed.
                        if(Alarm.State != null)
                        {
                            float timeLeft;
                            TimerText.text = IncendentChecker.ParseTimer(CurrentIncendent, out timeLeft);
                            if(timeLeft < ParseObjects.instance.incendent.CriticalTime)
                            {
                                Alarm.State.Value = TimerAlarm.AlarmState.FFFUUUUUUUU;
                            }
                            else if(timeLeft < ParseObjects.instance.incendent.AttentionTime)
                            {
                                Alarm.State.Value = TimerAlarm.AlarmState.Alarm;
                            }
                            else
                            {
                                Alarm.State.Value = TimerAlarm.AlarmState.Normal;
                            }
                        }
                    }
                    else
                    {
                        TimerBack.SetActive(false);
                        ClaimButton.transform.parent.gameObject.SetActive(true);
                        ClaimButton.interactable = false;
                        InActiveClaimText.SetActive(true);
                        ActiveClaimText.SetActive(false);
                    }
                }
                else
                {
                    TimerBack.SetActive(false);
                    ClaimButton.transform.parent.gameObject.SetActive(true);
                    ClaimButton.interactable = false;
                    InActiveClaimText.SetActive(true);
                    ActiveClaimText.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Fills the parts that do not change every second: icon, caption, description, claim
        /// handler and reward slots.
        /// </summary>
        public void UpdateInfo()
        {
            // Condition rows are built a few frames later rather than now; First ends the stream
            // after a single sample, so this runs once per call.
            var delay = Observable.EveryUpdate().SampleFrame(5).First().Subscribe(x =>
            {
                UpdateConditionScroll();
            });
            
            QuestImage.sprite       = MyLoad.sprite("icon/" + CurrentIncendent.Quest.Properties.Icon);
            QuestCaptionText.text   = Localization.GetText(CurrentIncendent.Name);

            CheckPlacers(CurrentIncendent.Quest.Properties.Description);

            // The handler reads CurrentIncendent at click time. It closes this panel, the quest
            // panel and its scroller before ClaimReward runs, then advances the quest tutorial
            // when the player is at its ClaimReward step.
            ClaimButton
                    .onClick
                    .AsObservable()
                    .Subscribe(x =>
                    {
                        Hide();
                        _panelQuest.Hide();
                        _panelQuest.MenuQuestContainer.CloseScroller();
                        IncendentChecker.ClaimReward(CurrentIncendent);
                        if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.ClaimReward)
                            SceneTutorial.instance.tutorialController.NextStepQuest();
                    })
                    .AddTo(_disposables);

            // Rewards are gathered in a fixed order across all aftermaths: every item first, then
            // every money reward, then every pet.
            var allShops = new List<ShopTemplateAction>();

            foreach(var aftermath in CurrentIncendent.Aftermaths)
            {
                foreach(var shopItems in aftermath.Items)
                {
                    allShops.Add(shopItems);
                }
            }

            foreach(var aftermath in CurrentIncendent.Aftermaths)
            {
                foreach(var money in aftermath.Money)
                {
                    allShops.Add(money);
                }
            }

            foreach(var aftermath in CurrentIncendent.Aftermaths)
            {
                foreach(var pet in aftermath.Pet)
                {
                    allShops.Add(pet);
                }
            }

            // Six reward slots are filled, so RewardImages and RewardCountText need at least six
            // entries; rewards past the sixth are not shown. Example: two items and one money
            // reward fill slots 0 to 2 and clear 3 to 5.
            for (int i = 0; i < 6; i++)
            {
                if (i < allShops.Count)
                {
                    RewardImages[i].transform.parent.GetComponent<Image>().color =
                        new Color(1f, 1f, 1f, 1f);
                    RewardImages[i].gameObject.SetActive(true);
                    RewardImages[i].sprite = MyLoad.sprite("icon/" + allShops[i].name);
                    var shopItems = allShops[i] as ShopTemplateActionsItems;
                    if(shopItems != null)
                    {
                        RewardCountText[i].text = shopItems.amount.ToString();
                    }
                    var shopMoney = allShops[i] as ShopTemplateActionsMoney;
                    if(shopMoney != null)
                    {
                        RewardCountText[i].text = shopMoney.amount.ToString();
                    }
                    var petItems = allShops[i] as ShopTemplateActionsPet;
                    if(petItems != null)
                    {
                        RewardCountText[i].text = "1";
                    }
                   
                }
                else
                {
                    // Unused slots hide the icon, make the slot background fully transparent and
                    // clear the count, so leftovers from a previously shown incendent disappear.
                    RewardImages[i].gameObject.SetActive(false);
                    RewardImages[i].transform.parent.GetComponent<Image>().color =
                        new Color(1f, 1f, 1f, 0f);
                    RewardCountText[i].text = string.Empty;
                }
            }
        }
    }
}
