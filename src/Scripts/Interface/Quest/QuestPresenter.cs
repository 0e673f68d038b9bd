/*
 * Base presenter for the quest list. It gathers the current save slot's started quests and the
 * completed ones still worth showing, then sorts them. It refreshes whenever that slot's Started,
 * Completed or Failed collections gain or lose an entry. Init must supply the IncendentChecker and
 * TimerChecker before CheckPresentedQuests runs, because the sorter and ShowSelectedQuest use
 * them. UpdateQuestScroll is empty here and is what subclasses override to redraw, while the
 * static CheckIndicator picks the badge for a single quest.
 */
using System;
using UnityEngine;
using System.Linq;
using UniRx;
using Survival.Timer;

namespace Survival.Incendent
{
    public class QuestPresenter : MonoBehaviour
	{
        /// <summary>
        /// Start creates this only when no value was assigned beforehand, so an index set from
        /// outside survives start-up.
        /// </summary>
        public IntReactiveProperty QuestIndex;
        public ReactiveProperty<Incendent> SelectedQuest;
        public ReactiveCollection<Incendent> PresentedQuest = new ReactiveCollection<Incendent>();

        [HideInInspector]
		public IncendentChecker IncendentChecker;

		public TimerChecker		TimerCheck;

        /// <summary>
        /// Holds the six collection subscriptions made in Start; clearing it in OnDestroy stops
        /// them calling UpdateQuestScroll after the object is gone.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();
		
		public virtual void Init(IncendentChecker checker, TimerChecker timerChecker)
    	{
    		IncendentChecker = checker;
			TimerCheck = timerChecker;
    	}

        protected virtual void CheckPresentedQuests()
        {
            // Only slots 0 to 2 are read; any other slot leaves PresentedQuest as it was.
            if (SaveController.CurrentSlot < 0 || SaveController.CurrentSlot > 2)
            {
                return;
            }

            // Started quests with a Quest are always kept. Completed ones are kept while
            // unclaimed, or while Repeats allows another run: Repeats.Repeats is null or above
            // zero, or a Cost is set with a nonzero Count. Union drops entries that are equal
            // under default equality.
            PresentedQuest = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot]
                .Where(q => q != null && q.Quest != null)
               .Union(ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot]
                .Where(q => q != null && q.Quest != null && (!q.Quest.Claimed || q.Properties != null && q.Properties.Repeats != null && (q.Properties.Repeats.Repeats == null || q.Properties.Repeats.Repeats > 0 || q.Properties.Repeats.Cost != null && q.Properties.Repeats.Count != 0))))
               .ToReactiveCollection();

            var list = PresentedQuest.ToList();
            // Sorting goes through a plain list and then a new collection, so a subscriber on the
            // old PresentedQuest instance sees no change.
            list.Sort(new QuestSorter(IncendentChecker, TimerCheck));
            PresentedQuest = list.ToReactiveCollection();
        }

        void Start()
        {
            SelectedQuest = new ReactiveProperty<Incendent>();
            if (null == QuestIndex)
                QuestIndex = new IntReactiveProperty();

            PresentedQuest = new ReactiveCollection<Incendent>();

            UpdateQuestScroll();

            ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot]
                .ObserveAdd()
                .Subscribe(x =>
                {
                    UpdateQuestScroll();
                }).AddTo(_disposables);

            ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot]
                .ObserveAdd()
                .Subscribe(x =>
                {
                    UpdateQuestScroll();

                }).AddTo(_disposables);

            ParseObjects.instance.CurrentUserIncendents.Failed[SaveController.CurrentSlot]
                .ObserveAdd()
                .Subscribe(x =>
                {
                    UpdateQuestScroll();

                }).AddTo(_disposables);

            ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot]
                .ObserveRemove()
                .Subscribe(x =>
                {
                    UpdateQuestScroll();
                }
            ).AddTo(_disposables);

            ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot]
                .ObserveRemove()
                .Subscribe(x =>
                {
                    UpdateQuestScroll();
                }
            ).AddTo(_disposables);

            ParseObjects.instance.CurrentUserIncendents.Failed[SaveController.CurrentSlot]
                .ObserveRemove()
                .Subscribe(x =>
                {
                    UpdateQuestScroll();
                }
            ).AddTo(_disposables);
        }

        void OnDestroy()
        {
            _disposables.Clear();
        }

        public void ShowSelectedQuest(Incendent incendent)
        {
            IncendentChecker.ShowSelectedQuest(incendent);
        }

		public virtual void UpdateQuestScroll() { }

		/// <summary>
		/// The order of the checks sets the priority: Time, then Alert, then Question, then
		/// Complete, then Repeat, else None. incendent must be non-null, since Quest is read first.
		/// </summary>
		public static QuestIndicatorState CheckIndicator(Incendent incendent, TimerChecker timerChecker)
        {
            if (incendent.Quest == null)
            {
                return QuestIndicatorState.None;
            }

            bool? state = incendent.Properties != null && incendent.Properties.Timer != null ? timerChecker.CheckTimer(incendent.Properties.Timer.TimerGuid, incendent.Properties.Timer.Timer) : null;

            // state is null when the quest has no timer. A false timer result wins over every
            // other badge and also marks the quest as seen.
            if (state != null && incendent.Properties != null && incendent.Properties.Timer != null && state == false)
            {
                incendent.Quest.Looked = true;
                return QuestIndicatorState.Time;
            }
                
            // Membership is tested with IncendentNameComparer, not by reference. Completed quests
            // that are unclaimed or carry a repeat Cost are marked Looked here, so they never
            // reach the Alert badge below.
            if (ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Contains(incendent, new IncendentNameComparer()) && incendent.Quest != null)
            {
                if (!incendent.Quest.Claimed)
                {
                    incendent.Quest.Looked = true;
                }

                if (incendent.Properties != null && incendent.Properties.Repeats != null && incendent.Properties.Repeats.Cost != null)
                {
                    incendent.Quest.Looked = true;
                }
            }

            if (!incendent.Quest.Looked)
            {
                return QuestIndicatorState.Alert;
            }

            // Question needs both a true timer result and a timer Cost; a true result without a
            // Cost falls through to the next check.
            if (state != null && incendent.Properties != null && incendent.Properties.Timer != null && state == true && incendent.Properties.Timer.Cost != null)
            {
                return QuestIndicatorState.Question;
            }

            if (ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Contains(incendent, new IncendentNameComparer()) && incendent.Quest != null)
            {
                if (!incendent.Quest.Claimed)
                {
                    return QuestIndicatorState.Complete;
                }

                // Reached only for a claimed completed quest, which gets Repeat when a repeat Cost
                // is set and None otherwise.
                if (incendent.Properties != null && incendent.Properties.Repeats != null && incendent.Properties.Repeats.Cost != null)
                {
                    return QuestIndicatorState.Repeat;
                }
            }

            return QuestIndicatorState.None;
        }
	}
}
