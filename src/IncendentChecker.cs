/*
 * Tracks quest-like incendents against the current save slot's log of atomic player actions. A
 * once-a-second tick, which runs while the slot is 0, 1 or 2, does three things in order: it fails
 * started incendents whose own timer has run out and that have no timer cost, it starts configured
 * incendents whose start conditions hold, and it completes started ones whose completion
 * conditions hold. Each condition holds actions. An action is checked by filtering the logged
 * atomic actions by mapped type, start time, a coordinate rectangle and reflected
 * Whats/Withs/Froms fields, then comparing the summed amounts with a target. Incendent state lives
 * in the per-slot Started, Completed and Failed lists of
 * ParseObjects.instance.CurrentUserIncendents. The same code also computes progress, formats
 * remaining time, and charges currency for skips, repeats and time extensions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DTT.Utils.Extensions;
using Parse;
using Survival;
using Survival.Interface.Game.Offer;
using Survival.Interface.Game.Tutorial;
using Survival.Timer;
using Survival.Utils;
using UniRx;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;
using Object = System.Object;

namespace Survival.Incendent
{
    public class IncendentChecker : MonoBehaviour 
    {
        /// <summary>
        /// Set in Init, so it points at the most recently injected checker.
        /// </summary>
        public static IncendentChecker Instance;
        /// <summary>
        /// Filled from ParseObjects in Start. The checking loops read
        /// ParseObjects.instance.incendent directly rather than through this field.
        /// </summary>
        public IncendentConfigCollection Incendents;
        /// <summary>
        /// Maps each config action type to the atomic log-entry type it counts. CheckActionType
        /// looks types up here, so an action type without an entry throws KeyNotFoundException when
        /// it is filtered. The map built in Init has no key leading to AtomicDrop or AtomicDeath.
        /// </summary>
        public Dictionary<Type, Type> ActionToAtomics;
        
        /// <summary>
        /// Owns the once-per-second interval subscription created in Start. OnApplicationQuit
        /// clears it.
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();
        private AtomicActionChecker _atomicChecker;
        /// <summary>
        /// Used to refresh the quest scrolls after weighted starts and after every completion, so
        /// it must be assigned before the first tick that starts or completes anything.
        /// </summary>
        public PanelQuest Panel;
        /// <summary>
        /// Receives the collected rewards in ClaimReward.
        /// </summary>
        private RewardPanel _rewardPanel;
        /// <summary>
        /// Hidden together with the quest panel whenever a paid operation finds the balance too
        /// low.
        /// </summary>
        private QuestInfoPanel _questInfoPanel;
        /// <summary>
        /// Opens the shop for the currency that fell short in AddRepeat, AddTime and SkipAction.
        /// </summary>
        private GoToShop _goToShop;
        private PanelQuest _panelQuest;
        /// <summary>
        /// Owns every timer this class creates. It answers elapsed/expired queries by guid and also
        /// gates the whole check on the slot's start timer.
        /// </summary>
        private TimerChecker _timerChecker;
        public bool InDrag = false;
        
        /// <summary>
        /// Copies the collection reference. Later changes to ParseObjects.instance.incendent are
        /// not reflected here.
        /// </summary>
        void LoadIncendents()
        {
            Incendents = ParseObjects.instance.incendent;
        }

        /// <summary>
        /// Zenject method injection. It sets Instance and ActionToAtomics, which the tick in Start
        /// relies on, so injection has to happen before the first tick fires.
        /// </summary>
        [Inject]
        public void Init(AtomicActionChecker atomicChecker, RewardPanel panel, QuestInfoPanel questInfoPanel, TimerChecker timerChecker,
            GoToShop goTo, PanelQuest panelQuest)
        {
            Instance = this;
            ActionToAtomics = new Dictionary<Type, Type>
            {
                {typeof(Get), typeof(AtomicGet)},
                {typeof(Time), typeof(AtomicTime)},
                {typeof(Use), typeof(AtomicUse)},
                {typeof(Destruction), typeof(AtomicDestruction)},
                {typeof(Accustom), typeof(AtomicAccustom)},
                {typeof(Spend), typeof(AtomicSpend)},
                {typeof(Implement), typeof(AtomicImplement)},
                {typeof(Resurrect), typeof(AtomicResurrect)},
                {typeof(CallPet), typeof(AtomicCallPet)},
                {typeof(ButtonAction), typeof(AtomicButton)}
            };
            _atomicChecker = atomicChecker;
            _rewardPanel = panel;
            _questInfoPanel = questInfoPanel;
            _timerChecker = timerChecker;
            _goToShop = goTo;
            _panelQuest = panelQuest;
        }
        
        /// <summary>
        /// Loads the config and starts the one-second polling loop that drives all incendent state
        /// changes.
        /// </summary>
        void Start()
        {
            LoadIncendents();
            // The scheduler ignores Time.timeScale, so checks keep running while game time is
            // scaled or paused.
            Observable
                .Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(x =>
               {
                   // Any slot outside 0..2 skips the tick entirely. CurrentSlot indexes every
                   // per-slot list and log used below.
                   if (SaveController.CurrentSlot < 0 || SaveController.CurrentSlot > 2) return;
                   // Runs before CheckIncendents so that incendents whose timers expired leave
                   // Started before start and completion checks run on the same tick.
                   CheckTimer();
                   CheckIncendents();
               })
                .AddTo(_disposables);
        }

        /// <summary>
        /// Inclusive on both ends: with start 10:00 and end 11:00, an actTime of exactly 10:00 or
        /// 11:00 returns true. Callers pass DateTime.MaxValue as the end, which turns this into "at
        /// or after start".
        /// </summary>
        public bool CheckTime(DateTime startTime, DateTime endTime, DateTime actTime)
        {
            if (actTime <= endTime && startTime <= actTime)
                return true;
            return false;
        }

        /// <summary>
        /// Unlike CheckTime, both bounds are exclusive: an action stamped exactly at min or at max
        /// returns false.
        /// </summary>
        public bool CheckWhen(AtomicAction action, DateTime min, DateTime max)
        {
            if (action.Time > min && action.Time < max)
                return true;
            return false;
        }

        /// <summary>
        /// Tries each atomic type in turn and compares What.Name by ordinal string equality. A
        /// successful cast whose What is null returns false at once instead of trying later types.
        /// Types without a branch here, such as AtomicTime, AtomicButton and AtomicDeath, always
        /// give false.
        /// </summary>
        public bool CheckWhatName(AtomicAction action, ActionEntityWhat item)
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.What == null)
                    return false;
                if (atomGet.What.Name == item.Name)
                    return true;
            }
            if (action.Cast(out AtomicDestruction atomDestruction))
            {
                if (atomDestruction.What == null)
                    return false;
                if (atomDestruction.What.Name == item.Name)
                    return true;
            }
            if (action.Cast(out AtomicDrop atomDrop))
            {
                if (atomDrop.What == null)
                    return false;
                if (atomDrop.What.Name == item.Name)
                    return true;
            }
            if (action.Cast(out AtomicSpend atomSpend))
            {
                if (atomSpend.What == null)
                    return false;
                if (atomSpend.What.Name == item.Name)
                    return true;
            }
            if (action.Cast(out AtomicUse atomUse))
            {
                if (atomUse.What == null)
                    return false;
                if (atomUse.What.Name == item.Name)
                    return true;
            }
            if (action.Cast(out AtomicAccustom atomAccustom))
            {
                if (atomAccustom.What == null)
                    return false;
                if (atomAccustom.What.Name == item.Name)
                    return true;
            }
            if (action.Cast(out AtomicCallPet atomicCallPet))
            {
                if (atomicCallPet.What == null)
                    return false;
                if (atomicCallPet.What.Name == item.Name)
                    return true;
            }
            if (action.Cast(out AtomicImplement atomicImplement))
            {
                if (atomicImplement.What == null)
                    return false;
                if (atomicImplement.What.Name == item.Name)
                    return true;
            }
            if (action.Cast(out AtomicResurrect atomicResurrect))
            {
                if (atomicResurrect.What == null)
                    return false;
                if (atomicResurrect.What.Name == item.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that discards the difference and the sum.
        /// </summary>
        public bool CheckWhatAmount<T>(List<T> _actionsList, float amount) where T : AtomicAction
        {
            float difference;
            float sum;
            
            return CheckWhatAmount(_actionsList, amount, out difference, out sum);
        }

        /// <summary>
        /// Adds What.Amount over every entry of a supported atomic type and skips entries whose
        /// What is null. Both sides are truncated to int before comparing: a sum of 2.9 against an
        /// amount of 3 gives 2 &gt;= 3, which is false, while 3.4 against 3.9 gives 3 &gt;= 3,
        /// which is true. An empty list sums to 0 and passes only when the truncated amount is 0 or
        /// less.
        /// </summary>
        public bool CheckWhatAmount<T>(List<T> _actionsList, float amount, out float difference, out float sum) where T : AtomicAction
        {
            // Both out values are assigned on every path, including an empty list.
            sum = 0;
            foreach (var _act in _actionsList)
            {
                if (_act.Cast(out AtomicGet atomGet))
                {
                    if (atomGet.What == null)
                        continue;
                    sum += atomGet.What.Amount;
                    continue;
                }
                if (_act.Cast(out AtomicDestruction atomDestruction))
                {
                    if (atomDestruction.What == null)
                        continue;
                    sum += atomDestruction.What.Amount;
                    continue;
                }
                if (_act.Cast(out AtomicDrop atomDrop))
                {
                    if (atomDrop.What == null)
                        continue;
                    sum += atomDrop.What.Amount;
                    continue;
                }
                if (_act.Cast(out AtomicSpend atomSpend))
                {
                    if (atomSpend.What == null)
                        continue;
                    sum += atomSpend.What.Amount;
                    continue;
                }
                if (_act.Cast(out AtomicUse atomUse))
                {
                    if (atomUse.What == null)
                        continue;
                    sum += atomUse.What.Amount;
                    continue;
                }
                if (_act.Cast(out AtomicAccustom atomAccustom))
                {
                    if (atomAccustom.What == null)
                        continue;
                    sum += atomAccustom.What.Amount;
                    continue;
                }
                if (_act.Cast(out AtomicCallPet atomicCallPet))
                {
                    if (atomicCallPet.What == null)
                        continue;
                    sum += atomicCallPet.What.Amount;
                    continue;
                }
                if (_act.Cast(out AtomicImplement atomicImplement))
                {
                    if (atomicImplement.What == null)
                        continue;
                    sum += atomicImplement.What.Amount;
                    continue;
                }
                // Resurrect entries are summed here without a continue, so the AtomicButton cast
                // below is also tried for the same entry.
                if (_act.Cast(out AtomicResurrect atomicResurrect))
                {
                    if (atomicResurrect.What == null)
                        continue;
                    sum += atomicResurrect.What.Amount;
                }
                // Button entries are counted here, but CheckWhatName has no button branch. A
                // button entry therefore only gets past a Whats filter when Whats is null or
                // through the unnamed dino rule.
                if (_act.Cast(out AtomicButton button))
                {
                    if (button.What == null)
                        continue;
                    sum += button.What.Amount;
                }
            }
            // The difference is negative once the sum exceeds the target. DiffEntities passes it
            // on as the remaining quantity used to price a proportional skip.
            difference = amount - sum;
            // Truncation means fractional progress never completes a whole unit, and a fractional
            // target such as 2.5 is satisfied by a sum of 2.
            if ((int) sum >= (int) amount)
                return true;
            return false;
        }

        /// <summary>
        /// Only Get, Destruction and Implement entries are compared on their With entity. An entry
        /// passes when its With is an instrument whose Subtype equals the requested one.
        /// </summary>
        public bool CheckWhereWithInstrumentCategory(AtomicAction action, ActionEntityWhereWithInstrument instrument)
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.With.Cast(out ActionEntityWhereWithInstrument item))
                    if (item.Subtype == instrument.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicDestruction atomDestruction))
            {
                if (atomDestruction.With.Cast(out ActionEntityWhereWithInstrument item))
                    if (item.Subtype == instrument.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicImplement atomicImplement))
            {
                if (atomicImplement.With.Cast(out ActionEntityWhereWithInstrument item))
                    if (item.Subtype == instrument.Subtype)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Reports whether the entry's What is an instance of T. The is-check is false for a null
        /// What, so null entities never match.
        /// </summary>
        public bool CheckWhatActionEntityType<T>(AtomicAction action) where T : ActionEntityWhat
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.What is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicDestruction atomDestruction))
            {
                if (atomDestruction.What is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicDrop atomDrop))
            {
                if (atomDrop.What is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicSpend atomSpend))
            {
                if (atomSpend.What is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicUse atomUse))
            {
                if (atomUse.What is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicAccustom atomAccustom))
            {
                if (atomAccustom.What is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicCallPet atomicCallPet))
            {
                if (atomicCallPet.What is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicImplement atomicImplement))
            {
                if (atomicImplement.What is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicResurrect atomicResurrect))
            {
                if (atomicResurrect.What is T)
                {
                    return true;
                }   
            }
            return false;
        }

        /// <summary>
        /// Appends the entries of coordCol that satisfy each configured what. A null array keeps
        /// every entry. Results are appended per what and never deduplicated, so an entry matching
        /// two whats is added twice and later summed twice: one Get of 3 wood with whats "wood" and
        /// an unnamed item filter of the same subtype contributes 6.
        /// </summary>
        void FillListByWhat<T>(IEnumerable<T> coordCol, ref List<T> whatList, ActionEntityWhat[] whats) where T : AtomicAction
        {
            if (whats == null)
            {
                foreach (var item in coordCol)
                {
                    whatList.Add(item);
                }

                return;
            }
            
            foreach (ActionEntityWhat what in whats)
            {
                // A null Name is not equal to String.Empty, so it takes the name-matching branch.
                if (what.Name != String.Empty)
                {
                    var resCol =
                        from q in coordCol.AsEnumerable()
                        where CheckWhatName(q, what) select q;
                    
                    foreach (var item in resCol)
                    {
                        whatList.Add(item);
                    }
                }
                else
                {
                    // The item and currency checks are separate ifs. An unnamed what that matches
                    // neither and is not a dino adds nothing, which removes every entry for that
                    // what.
                    if (what.Cast(out ActionEntityWhatItem item))
                    {
                        var resCol =
                            from q in coordCol.AsEnumerable()
                            where CheckWhatItemCategory(q, item) select q;
                    
                        foreach (var i in resCol)
                        {
                            whatList.Add(i);
                        }
                    }
                    if (what.Cast(out ActionEntityWhatCurrency curr))
                    {
                        var resCol =
                            from q in coordCol.AsEnumerable()
                            where CheckWhatCurrencyCategory(q, curr) select q;
                    
                        foreach (var i in resCol)
                        {
                            whatList.Add(i);
                        }
                    }
                    // An unnamed dino what applies no filter and appends every remaining entry.
                    if (what.Cast(out ActionEntityWhatDino dino))
                    {
                        foreach (var i in coordCol)
                        {
                            whatList.Add(i);
                        }
                        
                    }
                }
                
            }
        }

        /// <summary>
        /// Same append-per-entry rule as FillListByWhat, using the With entity. The last else
        /// passes every entry through for an unnamed with that is neither an instrument nor a
        /// currency.
        /// </summary>
        void FillListByWhereWith<T>(IEnumerable<T> coordCol, ref List<T> whereWithList, ActionEntityWhereWith[] whereWiths) where T : AtomicAction
        {
            if (whereWiths == null)
            {
                foreach (var item in coordCol)
                {
                    whereWithList.Add(item);
                }
                return;
            }
            
            foreach (ActionEntityWhereWith whereWith in whereWiths)
            {
                // Named withs are matched through CheckWhereWithName, which null-checks With, so
                // entries without a With are dropped rather than throwing.
                if (whereWith.Name != String.Empty)
                {
                    var resCol =
                        from q in coordCol.AsEnumerable()
                        where CheckWhereWithName(q, whereWith) select q;
                    
                    foreach (var item in resCol)
                    {
                        whereWithList.Add(item);
                    }
                }
                else
                {
                    if (whereWith.Cast(out ActionEntityWhereWithInstrument inst))
                    {
                        var resCol =
                            from q in coordCol.AsEnumerable()
                            where CheckWhereWithInstrumentCategory(q, inst) select q;
                    
                        foreach (var i in resCol)
                        {
                            whereWithList.Add(i);
                        }
                    }
                    else if (whereWith.Cast(out ActionEntityWhereWithCurrency curr))
                    {
                        var resCol =
                            from q in coordCol.AsEnumerable()
                            where CheckWhereWithCurrencyCategory(q, curr) select q;
                    
                        foreach (var i in resCol)
                        {
                            whereWithList.Add(i);
                        }
                    }
                    else
                    {
                        foreach (var item in coordCol)
                        {
                            whereWithList.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a named from, an entry must match both the name and the runtime type name of its
        /// From entity. For an unnamed from, only the type is checked. As with the other fillers,
        /// each from appends its own matches.
        /// </summary>
        void FillListByWhereFrom<T>(List<T> coordCol, ref List<T> whereFromsList, ActionEntityWhereFrom[] whereFroms) where T : AtomicAction
        {
            if (whereFroms == null)
            {
                foreach (var item in coordCol)
                {
                    whereFromsList.Add(item);
                }
                return;
            }
            
            for (int j = 0; j < whereFroms.Length; j++)
            {
                ActionEntityWhereFrom whereFrom = whereFroms[j];
                if (whereFrom.Name != String.Empty)
                {
                    // ToList snapshots the input, so the appends below cannot change the sequence
                    // being filtered.
                    var resCol =
                        from q in coordCol.ToList()
                        where CheckWhereFromName(q, whereFrom) select q;
                    
                    var res2Col =
                        from q in resCol.ToList()
                        where CheckWhereFromType(q, whereFrom) select q;
                    
                    foreach (var item in res2Col)
                    {
                        whereFromsList.Add(item);
                    }
                }
                else
                {
                    var res2Col =
                        from q in coordCol.ToList()
                        where CheckWhereFromType(q, whereFrom) select q;
                    
                    foreach (var item in res2Col)
                    {
                        whereFromsList.Add(item);
                    }
                }
                
            }
        }

        /// <summary>
        /// Builds the set of logged entries that count toward one action. The pipeline filters by
        /// exact mapped atomic type, then by time at or after the incendent's StartTime, then by
        /// the action's Coords rectangle, then by the What, With and From filters in that order.
        /// The filters are found by reflection on fields named Whats, Withs and Froms. A filter
        /// whose field does not exist on U is skipped, and a field that holds null or another type
        /// becomes null through the as-cast, which the fillers treat as "keep all".
        /// </summary>
        List<T> FillAtomicActionList<T, U>(List<T> list, U act, Incendent incendent) where T : AtomicAction where U : Action, new()
        {
            var resCol =
                from q in list.AsEnumerable()
                where CheckActionType(q, typeof(U)) select q;

            var gets = new List<T>();
            foreach (var item in resCol)
            {
                // The Cast extension both type-checks and converts, which narrows the AtomicAction
                // entries to T.
                if (item.Cast(out T atomicGet))
                    gets.Add(atomicGet);
            }

            // StartTime is stamped by SetTimer when an incendent starts, so entries logged before
            // the start, or before the last AddTime, are not counted.
            var start = incendent.Properties.StartTime;
            var rsCol =
                from q in gets.AsEnumerable()
                where CheckTime(start, DateTime.MaxValue, q.Time)
                select q;

            // Position.Z is checked against the rectangle's Y bounds. Null Coords accept every
            // position.
            var dsCol =
                from q in rsCol.AsEnumerable()
                where CheckCoordinates(act.Coords, q.Position.X, q.Position.Z)
                select q;
            
            // GetFields only returns fields, both public and non-public. A Whats, Withs or Froms
            // declared as a property would not be found and its filter would be skipped.
            var fields = typeof(U).GetFields( BindingFlags.NonPublic |  BindingFlags.Instance | BindingFlags.Public);
            var whatCol =
                from q in fields.AsEnumerable()
                where q.Name == "Whats"
                select q;
            
            var fromCol =
                from q in fields.AsEnumerable()
                where q.Name == "Froms"
                select q;
            
            var withCol =
                from q in fields.AsEnumerable()
                where q.Name == "Withs"
                select q;

            List<T> whatList = new List<T>();
            List<T> whereWithList = new List<T>();
            List<T> whereFromList = new List<T>();

            
            // LINQ is deferred here: dsCol, and the time and type filters behind it, are only
            // evaluated when the filler enumerates them.
            if (whatCol.Any())
            {
                FillListByWhat(dsCol, ref whatList, whatCol.First().GetValue(act) as ActionEntityWhat[]);
            }
            else
            {
                whatList = dsCol.ToList();
            }
            
            
            if (withCol.Any())
            {
                FillListByWhereWith(whatList, ref whereWithList, withCol.First().GetValue(act) as ActionEntityWhereWith[]);
            }
            else
            {
                // Without a Withs field, the What result list itself is passed on unfiltered.
                whereWithList = whatList;
            }
            
            
            if (fromCol.Any())
            {
                FillListByWhereFrom(whereWithList, ref whereFromList, fromCol.First().GetValue(act) as ActionEntityWhereFrom[]);
            }
            else
            {
                whereFromList = whereWithList;
            }
            
            return whereFromList;

        }

        /// <summary>
        /// Once act.Check is true this returns true without re-reading the log. Because
        /// CheckAllConditions writes the result back into Check, a generic action that has passed,
        /// or that was paid off through SkipAction, stays passed.
        /// </summary>
        bool CheckIncendentGenericAction<T, U>(List<T> list, U act, Incendent incendent) where T : AtomicAction where U : Action, new()
        {
            if (act.Check) return true;
            var entityList = FillAtomicActionList(list, act, incendent);

            // The target is the larger of Amount and the CurrentAmount rolled by SetRandomAmount.
            // For example, with Amount 5 and CurrentAmount 7.3 the summed entries must reach 7
            // after truncation.
            return act.Check = CheckWhatAmount(entityList, Mathf.Max(act.Amount, act.CurrentAmount));
        }

        /// <summary>
        /// Returns true if any AtomicDeath was logged at or after the incendent's StartTime.
        /// Position is not consulted.
        /// </summary>
        bool CheckDeathInZone<T>(List<T> list, Incendent incendent) where T : AtomicAction
        {
            var resCol =
                from q in list.AsEnumerable()
                where q.Cast(out AtomicDeath death) select q;

            var dds = new List<AtomicDeath>();
            foreach (var item in resCol)
            {
                if (item.Cast(out AtomicDeath atomicDeath))
                    dds.Add(atomicDeath);
            }
            
            var start = incendent.Properties.StartTime;
            var dsCol =
                from q in dds.AsEnumerable() where CheckTime(start, DateTime.MaxValue, q.Time) select q;

            var deaths = dsCol.ToList();
            
            if (deaths.Any())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queries the action's own timer first. If the timer checker returns null for it, the
        /// slot's game-start timer is queried with the same target. If both return null,
        /// ArgumentOutOfRangeException is thrown. The result is returned even when the incendent
        /// was failed in the steps below.
        /// </summary>
        bool CheckTimer<T>(List<T> list, Time time, Incendent incendent) where T : AtomicAction
        {
            var check = _timerChecker.CheckTimer(time.TimerGuid, Mathf.Max(time.Amount, time.CurrentAmount)) ??
                        _timerChecker.CheckTimer(_timerChecker.Timers.GamestartTimers[SaveController.CurrentSlot], Mathf.Max(time.Amount, time.CurrentAmount)) 
                        ?? throw new ArgumentOutOfRangeException();

            // For accumulating time actions, a death since the start fails the whole incendent.
            // That failure calls CheckStarts and removes the incendent from Started in the middle
            // of CheckCompletes, which is why CheckCompletes re-reads its index afterwards.
            if (time.Accumulate && CheckDeathInZone(list, incendent))
            {
                FailIncendent(incendent);
            }

            // Standing outside the rectangle resets the action's timer to zero, so the required
            // time has to be spent without leaving the zone. Null Coords accept every position, so
            // the timer is never reset in that case.
            if (!CheckCoordinates(time.Coords, SceneIsland.instance.player.position.x, SceneIsland.instance.player.position.z))
            {
                _timerChecker.ZeroTimer(time.TimerGuid);
            }
            
            return check;
        }

        /// <summary>
        /// Progress for a non-accumulating Get based on the current inventory: it counts item whats
        /// by template name, or by subtype when the name is empty and the subtype is not NoneType,
        /// and ignores non-item whats. Holding 3 against Amount 5 and CurrentAmount 4 gives 3 / 5 =
        /// 0.6.
        /// </summary>
        float PercentInventory(Get get, out float sum)
        {
            sum = 0;
            foreach (ActionEntityWhat what in get.Whats)
            {
                if (what.Cast(out ActionEntityWhatItem item))
                {
                    if (item.Name != String.Empty)
                    {
                        sum += MyPlayer.instance.items.GetItemCountByTemplateId(item.Name);
                    }
                    else if (item.Subtype != WeaponType.NoneType)
                    {
                        sum += MyPlayer.instance.items.GetSubtypeCountByTemplateSubtype(item.Subtype);
                    }
                }
            }
            return sum / Mathf.Max(get.Amount, get.CurrentAmount);
        }

        /// <summary>
        /// Same counting as PercentInventory but with an int sum and a pass/fail result. Because
        /// this reflects what is held now rather than the log, and CheckAllConditions overwrites
        /// Check each tick, the action can go back to unchecked when items leave the inventory.
        /// </summary>
        public bool CheckInventory(Get get)
        {
            int sum = 0;
            foreach (ActionEntityWhat what in get.Whats)
            {
                if (what.Cast(out ActionEntityWhatItem item))
                {
                    if (item.Name != String.Empty)
                    {
                        sum += MyPlayer.instance.items.GetItemCountByTemplateId(item.Name);
                    }
                    else if (item.Subtype != WeaponType.NoneType)
                    {
                        sum += MyPlayer.instance.items.GetSubtypeCountByTemplateSubtype(item.Subtype);
                    }
                }
            }
            return sum >= Mathf.Max(get.Amount, get.CurrentAmount);
        }

        /// <summary>
        /// Routes each action kind to its checker. Get splits on Accumulate: accumulating gets
        /// count logged entries since the start, others look at the inventory. Action kinds not
        /// listed return false.
        /// </summary>
        public bool CheckIncendentAction(List<AtomicAction> list, Action action, Incendent incendent)
        {
            if (action.Cast(out Get get))
            {
                if (get.Accumulate)
                    return CheckIncendentGenericAction(list, get, incendent);
                else
                    return CheckInventory(get);
            }
            if (action.Cast(out Use use))
                return CheckIncendentGenericAction(list, use, incendent);
            if (action.Cast(out Destruction destruction))
                return CheckIncendentGenericAction(list, destruction, incendent);
            if (action.Cast(out Accustom accustom))
                return CheckIncendentGenericAction(list, accustom, incendent);
            if (action.Cast(out Spend spend))
                return CheckIncendentGenericAction(list, spend, incendent);
            if (action.Cast(out Implement implement))
                return CheckIncendentGenericAction(list, implement, incendent);
            if (action.Cast(out Resurrect resurrect))
                return CheckIncendentGenericAction(list, resurrect, incendent);
            if (action.Cast(out CallPet callPet))
                return CheckIncendentGenericAction(list, callPet, incendent);
            if (action.Cast(out Time time))
                return CheckTimer(list, time, incendent);
            if (action.Cast(out ButtonAction buttonAction))
                return CheckIncendentGenericAction(list, buttonAction, incendent);
            return false;
        }

        /// <summary>
        /// Keeps every unweighted action and replaces all weighted actions with a single one chosen
        /// by cumulative weight. With weights 1 and 3 the sums are [1, 4] and the roll falls in [0,
        /// 4]: a roll of 2.5 passes 1 and stops at index 1. With no weighted actions the method
        /// returns before changing anything. The chosen action is re-added at the end, so it moves
        /// to the last position of Actions.
        /// </summary>
        void SetActionByWeight(ref Condition condition)
        {
            List<Action> resAction =
                (from q in condition.Actions where q.Weight != null select q).ToList();

            float weightSum = 0;
            List<float> sums = new List<float>();
            foreach (Action action in resAction)
            {
                weightSum += (float) action.Weight;
                sums.Add(weightSum);
            }

            // The roll is taken before the empty check. A weight total of 0 gives a roll of 0,
            // which stops at the first entry.
            float randomizer = Random.Range(0, weightSum);
            if (sums.Count < 1) return;
            int i = 0;
            // The loop stops at the first cumulative sum that is at least the roll. The largest
            // roll equals the last sum, which keeps the index in range.
            while (randomizer > sums[i])
            {
                i++;
            }

            foreach (Action action in resAction)
            {
                condition.Actions.Remove(action);
            }

            condition.Actions.Add(resAction[i]);
        }

        /// <summary>
        /// Without MaxAmount the target is Amount. Otherwise it is a random float between Amount
        /// and MaxAmount, which CheckWhatAmount later truncates when comparing.
        /// </summary>
        void SetRandomAmount(ref Action action)
        {
            if (action.MaxAmount == null)
            {
                action.CurrentAmount = action.Amount;
            }
            else
            {
                action.CurrentAmount = Random.Range(action.Amount, (float) action.MaxAmount);
            }
        }

        /// <summary>
        /// Every condition must pass. A condition needs Choice passing actions, or all of its
        /// actions when Choice is 0. For example, with three actions and Choice 2, two passing
        /// actions are enough. Every action is evaluated and its Check stored even after the
        /// condition is already satisfied, because progress display reads Check and the timer check
        /// has side effects. An empty condition list passes, and so does a condition with no
        /// actions and Choice 0.
        /// </summary>
        bool CheckAllConditions(List<AtomicAction> list, ref List<Condition> conditions, ref Incendent incendent)
        {
            List<bool> resConditionsBool = new List<bool>();
            foreach (var condition in conditions)
            {
                int check;
                if (condition.Choice == 0)
                {
                    check = condition.Actions.Count;
                }
                else
                {
                    check = condition.Choice;
                }
                int sum = 0;
                foreach (Action action in condition.Actions)
                {
                    // Check is overwritten here on every evaluation. The early return in
                    // CheckIncendentGenericAction therefore sees the value stored on the previous
                    // tick.
                    action.Check = (CheckIncendentAction(list, action, incendent));
                    if (action.Check)
                        sum += 1;
                }

                if (sum >= check)
                {
                    resConditionsBool.Add(true);
                }
                else
                {
                    resConditionsBool.Add(false);
                }
            }

            foreach (var b in resConditionsBool)
            {
                if (!b)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Evaluates the Starts conditions against the given log. The incendent is passed by ref so
        /// CheckStarts can hand in the config array element directly.
        /// </summary>
        public bool CheckIncendentStart(List<AtomicAction> list, ref Incendent incendent)
        {
            return CheckAllConditions(list, ref incendent.Starts, ref incendent);
        }

        /// <summary>
        /// Stamps StartTime with network UTC time whenever Properties exists; this marks the moment
        /// from which logged actions count. A new countdown timer is created only when a Timer is
        /// configured with a non-zero length, and its guid is stored on the incendent.
        /// </summary>
        void SetTimer(Incendent incendent)
        {
            if (incendent.Properties == null) return;

            var time = MyNetworkTime.Instance.GetTimeUTC();
            incendent.Properties.StartTime = time;

            if (incendent.Properties.Timer == null || Math.Abs(incendent.Properties.Timer.Timer) < Single.Epsilon
            ) return;

            incendent.Properties.Timer.TimerGuid = _timerChecker.AddTimer();
        }

        /// <summary>
        /// Each Time action gets its own timer guid, which CheckTimer and PercentTimer later query.
        /// </summary>
        void SetConditionActionTimer(ref Time time)
        {
            time.TimerGuid = _timerChecker.AddTimer();
        }

        /// <summary>
        /// Prepares an incendent for play and appends it to the slot's Started list. The steps run
        /// in this order: weighted actions in each Completes condition are narrowed to one, every
        /// action's Check is reset and its target is re-rolled, the start time and incendent timer
        /// are set, and each Time action gets a fresh timer. The object passed in is the one added,
        /// so an incendent started from CheckStarts is the config entry itself and carries this
        /// state.
        /// </summary>
        void StartIncendent(Incendent incendent)
        {
            for (var i = 0; i < incendent.Completes.Count; i++)
            {
                Condition condition = incendent.Completes[i];
                SetActionByWeight(ref condition);
                incendent.Completes[i] = condition;

                for (var j = 0; j < incendent.Completes[i].Actions.Count; j++)
                {
                    var action = incendent.Completes[i].Actions[j];
                    action.Check = false;
                    SetRandomAmount(ref action);
                    incendent.Completes[i].Actions[j] = action;
                }
            }

            // This runs after the amounts are rolled, and the StartTime it stamps defines which
            // logged entries count from here on.
            SetTimer(incendent);
            
            foreach (var cond in incendent.Completes)
            {
                foreach (var action in cond.Actions)
                {
                    if (action.Cast(out Time act))
                    {
                        SetConditionActionTimer(ref act);
                    }
                }
            }

            MyAnalytics.QuestStart(incendent.Name);

            // A restarted incendent shows its reward as unclaimed again.
            if (incendent.Quest != null)
                incendent.Quest.Claimed = false;
            ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].Add(incendent);
            // Moves the tutorial on only for the incendent named "quest_001".
            if (incendent.Name == "quest_001")
                SceneTutorial.instance.tutorialController.SetQuestStep(AppleQuestTutorialStep.PressQuestMenu);
        }

        /// <summary>
        /// Walks each configured group. A group is skipped while any started incendent in it
        /// carries a Weight, so at most one weighted incendent per group is active through this
        /// path. Within a group, unweighted incendents whose start conditions hold start
        /// immediately, and weighted ones that qualify go into a draw that picks one by cumulative
        /// weight, as in SetActionByWeight. The quest scrolls are refreshed only after such a
        /// weighted start.
        /// </summary>
        void CheckStarts()
        {
            for (var i = 0; i < ParseObjects.instance.incendent.Incindents.Length; i++)
            {
                
                List<Incendent> weightedIncendents = new List<Incendent>();
                var curincInds = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot];
                var configInds = ParseObjects.instance.incendent.Incindents[i].Incindents;
                // Intersect uses the default equality of Incendent rather than
                // IncendentNameComparer. This works because started entries coming from
                // CheckStarts are the config objects themselves.
                var inBothIncendents = curincInds.Intersect(configInds).ToList();
                bool weightedExist = false;
                if (inBothIncendents.Any())
                {
                    foreach (var b in inBothIncendents)
                    {
                        if (b.Weight != null)
                            weightedExist = true;
                    }
                }
                
                if (weightedExist)
                    continue;

                for (var j = 0; j < ParseObjects.instance.incendent.Incindents[i].Incindents.Length; j++)
                {
                    // Anything already started or completed, matched by name, is not considered
                    // again here.
                    if (ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].Contains(ParseObjects.instance.incendent.Incindents[i].Incindents[j],
                        new IncendentNameComparer()) || ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Contains(ParseObjects.instance.incendent.Incindents[i].Incindents[j],
                        new IncendentNameComparer()))
                    {
                       continue;
                    }
                    
                    // Completed entries have already been skipped above, so this block decides for
                    // failed ones: they are reconsidered only when Properties.Repeats exists and
                    // its Repeats value is not 0.
                    if (ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Contains(ParseObjects.instance.incendent.Incindents[i].Incindents[j],
                            new IncendentNameComparer()) || ParseObjects.instance.CurrentUserIncendents.Failed[SaveController.CurrentSlot].Contains(ParseObjects.instance.incendent.Incindents[i].Incindents[j],
                            new IncendentNameComparer()))
                    {
                        if (ParseObjects.instance.incendent.Incindents[i].Incindents[j].Properties.Repeats == null) continue;
                        if (ParseObjects.instance.incendent.Incindents[i].Incindents[j].Properties.Repeats.Repeats == 0) continue;
                    }
                    
                    // The start conditions are checked against the slot's whole atomic log, using
                    // the config incendent's current StartTime.
                    if (CheckIncendentStart(_atomicChecker.Log.AtomicActionsSlot[SaveController.CurrentSlot], ref ParseObjects.instance.incendent.Incindents[i].Incindents[j]))
                    {
                        if (ParseObjects.instance.incendent.Incindents[i].Incindents[j].Weight == null)
                            StartIncendent(ParseObjects.instance.incendent.Incindents[i].Incindents[j]);
                        else
                            weightedIncendents.Add(ParseObjects.instance.incendent.Incindents[i].Incindents[j]);
                    }
                }
                
                float weightSum = 0;
                List<float> sums = new List<float>();
                foreach (Incendent action in weightedIncendents)
                {
                    if (action.Weight == null) continue;
                    weightSum += (float) action.Weight;
                    sums.Add(weightSum);
                }

                float randomizer = Random.Range(0, weightSum);
                // A group with no qualifying weighted incendent stops here, before any draw or UI
                // refresh.
                if (sums.Count < 1) continue;
                int n = 0;
                while (randomizer > sums[n])
                {
                    n++;
                }

                StartIncendent(weightedIncendents[n]);

                // The refresh is deferred by five TimeSpan ticks, i.e. 500 nanoseconds, on the
                // main-thread scheduler instead of running inside this loop.
                Observable
                    .Timer(TimeSpan.FromTicks(5), Scheduler.MainThreadIgnoreTimeScale)
                    .Subscribe(x =>
                    {
                        Panel.UpdateQuestScroll();
                        Panel.MenuQuestContainer.UpdateQuestScroll();
                    });
            }
        }

        /// <summary>
        /// Buys another run of an incendent. It first resolves the stored copy by name, looking in
        /// Completed and then in Started. It returns without charging when no Cost is set or when a
        /// set Count is below 1. After a successful charge it bumps Repeats, multiplies Cost by
        /// Ratio, reduces Count, removes the copy from both lists and restarts it. For example, a
        /// cost of 10 with a ratio of 1.5 makes the next repeat cost 15.
        /// </summary>
        public void AddRepeat(Incendent incendent)
        {
            if (ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList().
                Contains(incendent, new IncendentNameComparer()))
            {
                incendent = ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList().
                    Find(x => x.Name == incendent.Name);
            }
            else if(ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ToList().
                Contains(incendent, new IncendentNameComparer()))
            {
                incendent = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ToList().
                    Find(x => x.Name == incendent.Name);
            }
            
            if (incendent.Properties.Repeats.Cost == null) return;
            if (incendent.Properties.Repeats.Count != null)
                if (incendent.Properties.Repeats.Count < 1) return;
            // Only GOLD and SAPPHIRE are charged. Any other currency value falls through and the
            // repeat goes ahead without payment.
            switch (incendent.Properties.Repeats.Currency)
            {
                case Currency.GOLD:
                    // If the balance is short, the shop opens for that currency, the quest panels
                    // close, and nothing about the incendent changes.
                    if (Balance.golds < incendent.Properties.Repeats.Cost)
                    {
                        _goToShop.PanelShow(Currency.GOLD);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }
                    else
                    {
                        Balance.golds -= (float) incendent.Properties.Repeats.Cost;
                    }
                    break;
                case Currency.SAPPHIRE:
                    if (Balance.crystalEgg < incendent.Properties.Repeats.Cost)
                    {
                        _goToShop.PanelShow(Currency.SAPPHIRE);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }
                    else
                    {
                        Balance.crystalEgg -= (float) incendent.Properties.Repeats.Cost;
                    }

                    break;
            }
            incendent.Properties.Repeats.Repeats += 1;
            incendent.Properties.Repeats.Cost *= incendent.Properties.Repeats.Ratio;
            if (incendent.Properties.Repeats.Count != null)
                incendent.Properties.Repeats.Count -= 1;
            // Removal uses default equality, which matches because the reference removed here is
            // the one just resolved from these lists.
            if (ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList().
                Contains(incendent, new IncendentNameComparer()))
            {
                ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Remove(incendent);
            }
            if(ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ToList().
                Contains(incendent, new IncendentNameComparer()))
            {
                ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].Remove(incendent);
            }
            
            StartIncendent(incendent);
        }

        /// <summary>
        /// Returns target minus counted, using the larger of Amount and CurrentAmount as the target
        /// and the slot's log. It is negative when the action is already over-fulfilled.
        /// </summary>
        private float DiffEntities<T>(T act, Incendent incendent) where T : Action, new()
        {
            var entityList = FillAtomicActionList(_atomicChecker.Log.AtomicActionsSlot[SaveController.CurrentSlot], act, incendent);
            float difference;
            float sum;

            CheckWhatAmount(entityList, Mathf.Max(act.Amount, act.CurrentAmount), out difference, out sum);
            return difference;
        }

        /// <summary>
        /// Splits 1.0 equally among the Completes conditions, and each condition's share equally
        /// among its actions. Every action counts, regardless of Choice. Actions already checked
        /// count as 1, others count their clamped percentage. For example, with two conditions, one
        /// done action in the first and two actions at 0.5 and 0 in the second, the result is 0.5 +
        /// 0.25 × 0.5 = 0.625. An incendent with no Completes returns 0.
        /// </summary>
        public float ComputeCompletionPercentage(Incendent incendent)
        {
            float res = 0;
            float condPers = (1f / incendent.Completes.Count);
            foreach (Condition condition in incendent.Completes)
            {
                float actPers = condPers / condition.Actions.Count;
                foreach (Action action in condition.Actions)
                {
                    float value;
                    if (action.Check)
                        value = 1f;
                    else
                    {
                        value = Mathf.Clamp(PercentEntities(action, incendent), 0f, 1f);
                    }

                    res += value * actPers;
                }
            }

            return res;
        }

        public float PercentEntities(Action action, Incendent incendent)
        {
            return PercentEntities(action, incendent, out float sum);
        }

        /// <summary>
        /// Dispatches the same way as CheckIncendentAction. The out sum carries the raw counted
        /// quantity for display.
        /// </summary>
        public float PercentEntities(Action action, Incendent incendent, out float sum)
        {
            if (action.Cast(out Get get))
            {
                if (get.Accumulate)
                    return PercentGenericEntities(get, incendent, out sum);
                else
                    return PercentInventory(get, out sum);
            }
            if (action.Cast(out Use use))
                return PercentGenericEntities(use, incendent, out sum);
            if (action.Cast(out Destruction destruction))
                return PercentGenericEntities(destruction, incendent, out sum);
            if (action.Cast(out Accustom accustom))
                return PercentGenericEntities(accustom, incendent, out sum);
            if (action.Cast(out Spend spend))
                return PercentGenericEntities(spend, incendent, out sum);
            if (action.Cast(out Implement implement))
                return PercentGenericEntities(implement, incendent, out sum);
            if (action.Cast(out Resurrect resurrect))
                return PercentGenericEntities(resurrect, incendent, out sum);
            if (action.Cast(out CallPet callPet))
                return PercentGenericEntities(callPet, incendent, out sum);
            if (action.Cast(out ButtonAction buttonAction))
                return PercentGenericEntities(buttonAction, incendent, out sum);
            
            // Any action kind not matched above is treated as a Time action.
            action.Cast(out Time time);
            return PercentTimer(time, out sum);
        }

        public float PercentTimer(Time time)
        {
            return PercentTimer(time, out float sum);
        }
        
        /// <summary>
        /// The elapsed value from ProceedTimer divided by the target. For example, 30 elapsed
        /// against a target of 120 gives 0.25.
        /// </summary>
        public float PercentTimer(Time time, out float sum)
        {
            sum = _timerChecker.ProceedTimer(time.TimerGuid);
            return sum / Mathf.Max(time.Amount, time.CurrentAmount);
        }

        public float PercentGenericEntities<T>(T act, Incendent incendent) where T : Action, new()
        {
            return PercentGenericEntities(act, incendent, out float sum);
        }

        /// <summary>
        /// The sum comes from CheckWhatAmount (its bool result is ignored), while the divisor is
        /// the larger of Amount and CurrentAmount. For example, 3 counted with Amount 4 and
        /// CurrentAmount 6 gives 0.5.
        /// </summary>
        public float PercentGenericEntities<T>(T act, Incendent incendent, out float sum) where T : Action, new()
        {
            var entityList = FillAtomicActionList(_atomicChecker.Log.AtomicActionsSlot[SaveController.CurrentSlot], act, incendent);
            float difference;
            
            CheckWhatAmount(entityList, act.Amount, out difference, out sum);
            return sum / Mathf.Max(act.Amount, act.CurrentAmount);
        }

        /// <summary>
        /// Marks one action as done for a price. With a constant switch the price is Cost.
        /// Otherwise the price is the remaining difference times Cost, truncated to int: 2.5
        /// remaining at a Cost of 10 charges 25. A skip persists only for actions whose checker
        /// honours Check, i.e. the generic ones. Time and inventory gets are re-evaluated each tick
        /// and overwrite Check.
        /// </summary>
        public void SkipAction<T>(ref T act, Incendent incendent) where T : Action, new()
        {
            if (act.CurrencySkip == null) return;
            switch (act.CurrencySkip)
            {
                case Currency.GOLD:
                    int value;
                    if (act.Switch == SkipSwitch.constant)
                    {
                        value = (int) act.Cost;
                    }
                    else
                    {
                        var diff = DiffEntities<T>(act, incendent);
                        value = (int) (diff * act.Cost);
                    }

                    // If the balance is short, the shop opens and the action stays unchecked.
                    if (Balance.golds < value)
                    {
                        _goToShop.PanelShow(Currency.GOLD);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }
                    else
                    {
                        Balance.golds -= value;
                        act.Check = true;
                    }
                    break;
                case Currency.SAPPHIRE:
                    if (act.Switch == SkipSwitch.constant)
                    {
                        value = (int) act.Cost;
                    }
                    else
                    {
                        var diff = DiffEntities<T>(act, incendent);
                        value = (int) (diff * act.Cost);
                    }

                    if (Balance.crystalEgg < value)
                    {
                        _goToShop.PanelShow(Currency.SAPPHIRE);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }
                    else
                    {
                        Balance.crystalEgg -= value;
                        act.Check = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Fails the started incendent at index i. Unlike the overload that takes an Incendent, it
        /// does not re-run CheckStarts. CheckTimer calls it while walking the list backwards, so
        /// RemoveAt does not shift entries it has yet to visit.
        /// </summary>
        void FailIncendent(int i)
        {
            Incendent failed = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot][i];
            if (failed.Properties.Repeats != null)
                failed.Properties.Repeats.Repeats -= 1;
            ParseObjects.instance.CurrentUserIncendents.Failed[SaveController.CurrentSlot].Add(failed);
            // The incendent is added to Failed before it is removed from Started, so it is in one
            // list or the other at every point.
            ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].RemoveAt(i);
            
            WorldEvents.EventCompleteQuest();
        }

        /// <summary>
        /// Looks up the started copy by name and returns if there is none. It moves the copy to
        /// Failed and immediately runs CheckStarts, which can start further incendents. Those are
        /// appended after the current index of a backward walk in CheckCompletes, so they are not
        /// revisited on this pass.
        /// </summary>
        public void FailIncendent(Incendent incendent)
        {
            Incendent failed = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ToList().
                Find(x => x.Name == incendent.Name);
            if (failed == null) return;
            if (failed.Properties.Repeats != null)
                if (failed.Properties.Repeats.Repeats != null)
                    failed.Properties.Repeats.Repeats -= 1;
            ParseObjects.instance.CurrentUserIncendents.Failed[SaveController.CurrentSlot].Add(failed);
            ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].Remove(failed);
            
            CheckStarts();

            WorldEvents.EventCompleteQuest();
        }

        /// <summary>
        /// Picks the localization key from the runtime type name. Incendent entities use their Name
        /// as the key, dino entities use "#" plus the Name, and everything else uses "#GameIcon" +
        /// Name + "Info"; for example, the name Axe gives "#GameIconAxeInfo".
        /// </summary>
        void CheckSingleActionWhatEntityPlacer<T>(T actEntity, StringBuilder whatsString) where T : ActionEntityWhat
        {
            Type typeP = actEntity.GetType();
            switch (typeP.Name)
            {
                case "ActionEntityWhatIncendent":
                    whatsString.Append(Localization.GetText(actEntity.Name));
                    break;
                case "ActionEntityWhatDino":
                    whatsString.Append(Localization.GetText("#" + actEntity.Name));
                    break;
                default:
                    whatsString.Append(Localization.GetText("#GameIcon" + actEntity.Name + "Info"));
                    break;
            }
        }

        /// <summary>
        /// Same key scheme as the what placer, except that with-entities have no incendent case.
        /// </summary>
        void CheckSingleActionWhereWithEntityPlacer<T>(T actEntity, StringBuilder whatsString) where T : ActionEntityWhereWith
        {
            Type typeP = actEntity.GetType();
            switch (typeP.Name)
            {
                case "ActionEntityWhereWithDino":
                    whatsString.Append(Localization.GetText("#" + actEntity.Name));
                    break;
                default:
                    whatsString.Append(Localization.GetText("#GameIcon" + actEntity.Name + "Info"));
                    break;
            }
        }

        /// <summary>
        /// Same three key forms as the what placer, applied to from-entities.
        /// </summary>
        void CheckSingleActionWhereFromEntityPlacer<T>(T actEntity, StringBuilder whatsString) where T : ActionEntityWhereFrom
        {
            Type typeP = actEntity.GetType();
            switch (typeP.Name)
            {
                case "ActionEntityWhereFromIncendent":
                    whatsString.Append(Localization.GetText(actEntity.Name));
                    break;
                case "ActionEntityWhereFromDino":
                    whatsString.Append(Localization.GetText("#" + actEntity.Name));
                    break;
                default:
                    whatsString.Append(Localization.GetText("#GameIcon" + actEntity.Name + "Info"));
                    break;
            }
        }

        /// <summary>
        /// Reflects over typeof(T), not over the runtime type, which is why CheckSinglePlacer casts
        /// to the concrete type first. It appends comma-separated localized names to the three
        /// builders. Nothing is cleared here, so the caller owns resetting them between actions.
        /// </summary>
        void CheckActionSinglePlacer<T>(T act, StringBuilder whatsString, StringBuilder fromsString, StringBuilder withsString) 
            where T : Action
        {
            var type = typeof(T);
            var fields = type.GetFields( BindingFlags.NonPublic |  BindingFlags.Instance | BindingFlags.Public);
            var whatCol =
                (from q in fields.AsEnumerable()
                    where q.Name == "Whats"
                    select q).ToList();
            
            var fromCol =
                (from q in fields.AsEnumerable()
                    where q.Name == "Froms"
                    select q).ToList();
            
            var withCol =
                (from q in fields.AsEnumerable()
                    where q.Name == "Withs"
                    select q).ToList();

            if (whatCol.Any())
            {
                var whats = whatCol.First().GetValue(act) as ActionEntityWhat[];
                if (whats != null)
                    for (int j = 0; j < whats.Length; j++)
                    {
                        if (j > 0)
                        {
                            whatsString.Append(", ");
                        }
                        var what = whats[j];
                        CheckSingleActionWhatEntityPlacer<ActionEntityWhat>(what, whatsString);
                    }
            }
            
            if (fromCol.Any())
            {
                var froms = fromCol.First().GetValue(act) as ActionEntityWhereFrom[];
                if (froms != null)
                    for (int j = 0; j < froms.Length; j++)
                    {
                        if (j > 0)
                        {
                            fromsString.Append(", ");
                        }
                        var from = froms[j];
                        CheckSingleActionWhereFromEntityPlacer<ActionEntityWhereFrom>(from, fromsString);
                    }
            }

            if (withCol.Any())
            {
                var withs = withCol.First().GetValue(act) as ActionEntityWhereWith[];
                if (withs != null)
                    for (int j = 0; j < withs.Length; j++)
                    {
                        if (j > 0)
                        {
                            withsString.Append(", ");
                        }
                        var with = withs[j];
                        CheckSingleActionWhereWithEntityPlacer<ActionEntityWhereWith>(with, withsString);
                    }
            }
        }

        /// <summary>
        /// Matches on the simple runtime type name. Time, ButtonAction and any other kind not
        /// listed leave all three builders unchanged.
        /// </summary>
        public void CheckSinglePlacer(Action action, StringBuilder whatsString, StringBuilder fromsString, StringBuilder withsString)
        {
            Type typeP = action.GetType();
            switch (typeP.Name)
            {
                case "Get":
                    CheckActionSinglePlacer(action as Get, whatsString, fromsString, withsString);
                    break;
                case "Use":
                    CheckActionSinglePlacer(action as Use, whatsString, fromsString, withsString);
                    break;
                case "Destruction":
                    CheckActionSinglePlacer(action as Destruction, whatsString, fromsString, withsString);
                    break;
                case "Accustom":
                    CheckActionSinglePlacer(action as Accustom, whatsString, fromsString, withsString);
                    break;
                case "Spend":
                    CheckActionSinglePlacer(action as Spend, whatsString, fromsString, withsString);
                    break;
                case "Resurrect":
                    CheckActionSinglePlacer(action as Resurrect, whatsString, fromsString, withsString);
                    break;
                case "CallPet":
                    CheckActionSinglePlacer(action as CallPet, whatsString, fromsString, withsString);
                    break;
                case "Implement":
                    CheckActionSinglePlacer(action as Implement, whatsString, fromsString, withsString);
                    break;
            }
        }

        /// <summary>
        /// Completes the started incendent at index i. If Completed already holds one with the same
        /// name, as after a repeat, the existing entry is kept and no duplicate is added. Either
        /// way the started entry is removed, the completion event fires, the tutorial may advance,
        /// and the quest scrolls are refreshed.
        /// </summary>
        void CompleteIncendent(int i)
        {
            Incendent completed = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot][i];

            var comp = ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList().Find(x => x.Name == completed.Name);
            if (comp != null)
            {
                completed = comp;
            }
            else
            {
                ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Add(completed);
            }

            MyAnalytics.QuestComplete(completed.Name);
            ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].RemoveAt(i);
            
            WorldEvents.EventCompleteQuest();
            if (MyPlayer.instance.tutorial.AppleQuestTutorialStep == AppleQuestTutorialStep.Progress)
                SceneTutorial.instance.tutorialController.NextStepQuest();
            
            Panel.UpdateQuestScroll();
            Panel.MenuQuestContainer.UpdateQuestScroll();
        }

        /// <summary>
        /// Incendents without Properties, without a Timer or with a zero-length timer never time
        /// out. A null answer from the timer checker throws ArgumentOutOfRangeException rather than
        /// being read as false.
        /// </summary>
        bool CheckFailTimer(Incendent incendent)
        {
            if (incendent.Properties == null || incendent.Properties.Timer == null || Math.Abs(incendent.Properties.Timer.Timer) < Single.Epsilon)
                return false;
            var check = _timerChecker.CheckTimer(incendent.Properties.Timer.TimerGuid,
                incendent.Properties.Timer.Timer);
            if (check == null) throw new ArgumentOutOfRangeException();
            if ((bool) check)
                return true;
            
            return false;
        }

        /// <summary>
        /// Prepends a single '0' for values below 10, which gives two-digit fields.
        /// </summary>
        void TimerAddZero(int i, ref StringBuilder sB)
        {
            if (i < 10)
                sB.Append('0');
        }

        public string ParseTimer(Incendent incendent)
        {
            return ParseTimer(incendent, out var timeRes);
        }

        /// <summary>
        /// Formats the remaining seconds in three layouts. With days left the day count is padded
        /// to at least three digits, so 2 days 5 hours gives "002:05". With hours but no days the
        /// layout is hours and minutes, e.g. "01:07". Under an hour it is minutes and seconds, e.g.
        /// 65 seconds gives "01:05". Without a timer it returns an empty string and 0.
        /// </summary>
        public string ParseTimer(Incendent incendent, out float timeRes)
        {
            if (incendent.Properties.Timer == null)
            {
                timeRes = 0;
                return String.Empty;
            }

            // Timer.Timer is passed as the countdown length, so AddTime changing it also changes
            // what remains.
            timeRes = _timerChecker.LeftTime(incendent.Properties.Timer.TimerGuid,
                incendent.Properties.Timer.Timer);
            
            TimeSpan t = TimeSpan.FromSeconds(timeRes);
            StringBuilder sB = new StringBuilder();
            if (t.Days > 0)
            {
                TimerAddZero(t.Days / 10, ref sB);
                TimerAddZero(t.Days, ref sB);
                sB.Append(t.Days);
                sB.Append(":");
            }
            if (t.Days > 0 || t.Hours > 0)
            {
                TimerAddZero(t.Hours, ref sB);
                sB.Append(t.Hours);
                if (t.Days <= 0)
                    sB.Append(":");
            }

            if (t.Days <= 0)
            {
                TimerAddZero(t.Minutes, ref sB);
                sB.Append(t.Minutes);
                if (t.Hours <= 0)
                    sB.Append(":");
            }

            if (t.Days <= 0 && t.Hours <= 0)
            {
                TimerAddZero(t.Seconds, ref sB);
                sB.Append(t.Seconds);
            }
            
            return sB.ToString();
        }
        
        /// <summary>
        /// Walks Started backwards so that FailIncendent(i) can remove entries safely. A timed-out
        /// incendent that has a Timer.Cost is not failed here; it stays in Started with its timer
        /// expired until AddTime is bought.
        /// </summary>
        void CheckTimer()
        {
            for (var i = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].Count - 1; i > -1; i--)
            {
                if (CheckFailTimer(ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot][i]))
                {
                    if (ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot][i].Properties.Timer.Cost == null)
                        FailIncendent(i);
                }
            }
        }

        /// <summary>
        /// Buys more time. It returns when no Cost is set, resolves the stored copy by name, and
        /// charges as AddRepeat does. It then sets the timer length to Count, multiplies Cost by
        /// Ratio, drops the old timer and calls SetTimer, which also re-stamps StartTime. As a
        /// result, logged entries from before the extension stop counting toward the generic
        /// actions.
        /// </summary>
        public void AddTime(Incendent incendent)
        {
            if (incendent.Properties.Timer.Cost == null) return;
            if (ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList().
                Contains(incendent, new IncendentNameComparer()))
            {
                incendent = ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList().
                    Find(x => x.Name == incendent.Name);
            }
            else if(ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ToList().
                Contains(incendent, new IncendentNameComparer()))
            {
                incendent = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ToList().
                    Find(x => x.Name == incendent.Name);
            }
            
            // As in AddRepeat, a currency other than GOLD or SAPPHIRE is not charged.
            switch (incendent.Properties.Timer.Currency)
            {
                case Currency.GOLD:
                    if (Balance.golds < incendent.Properties.Timer.Cost)
                    {
                        _goToShop.PanelShow(Currency.GOLD);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }
                    else
                    {
                        Balance.golds -= (float) incendent.Properties.Timer.Cost;
                    }
                    break;
                case Currency.SAPPHIRE:
                    if (Balance.crystalEgg < incendent.Properties.Timer.Cost)
                    {
                        _goToShop.PanelShow(Currency.SAPPHIRE);
                        _questInfoPanel.Hide();
                        _panelQuest.Hide();
                        return;
                    }
                    else
                    {
                        Balance.crystalEgg -= (float) incendent.Properties.Timer.Cost;
                    }

                    break;
            }
            incendent.Properties.Timer.Timer = incendent.Properties.Timer.Count;
            incendent.Properties.Timer.Cost *= incendent.Properties.Timer.Ratio;
            _timerChecker.RemoveTimer(incendent.Properties.Timer.TimerGuid);
            SetTimer(incendent);
        }

        /// <summary>
        /// Walks Started backwards, checking each incendent's Completes conditions against the
        /// slot's log.
        /// </summary>
        void CheckCompletes()
        {
            for (var i = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].Count - 1; i > -1; i--)
            {
                Incendent res = ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot][i];
                // res is passed by ref; for Time actions this evaluation can fail the incendent
                // and change Started.
                bool complete = CheckIncendentComplete(_atomicChecker.Log.AtomicActionsSlot[SaveController.CurrentSlot], ref res);
                // условие на время могло провалить квест и убрать его из списка
                if (ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].ElementAtOrDefault(i) != res)
                    continue;
                if (complete)
                {
                    CompleteIncendent(i);
                }
                else
                {
                    // Writes the entry back so that the Check flags and the reference from the
                    // evaluation stay at this index.
                    ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot][i] = res;
                }
            }
        }

        /// <summary>
        /// Does nothing until the slot's game-start timer is initialised. Starts run before
        /// completes, so an incendent started on this tick is already tested for completion, though
        /// only against entries at or after its new StartTime.
        /// </summary>
        public void CheckIncendents()
        {
            if (!_timerChecker.CheckInitStartTimer(SaveController.CurrentSlot)) return;
            CheckStarts(); 
            CheckCompletes();
        }

        public bool CheckIncendentComplete(List<AtomicAction> list, ref Incendent incendent)
        {
            return CheckAllConditions(list, ref incendent.Completes, ref incendent);
        }

        /// <summary>
        /// Requires an exact runtime type match with the mapped atomic type, so subclasses of that
        /// type do not match. A t with no entry in ActionToAtomics throws KeyNotFoundException.
        /// </summary>
        public bool CheckActionType(AtomicAction action, Type t)
        {
            if (action.GetType() == ActionToAtomics[t])
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only Get, Spend and Use entries carry a From here. Any other atomic type returns false.
        /// </summary>
        public bool CheckWhereFromActionEntityType<T>(AtomicAction action) where T : ActionEntityWhereFrom
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.From is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicSpend atomSpend))
            {
                if (atomSpend.From is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicUse atomUse))
            {
                if (atomUse.From is T)
                {
                    return true;
                }   
            }
            return false;
        }

        /// <summary>
        /// Only Get, Destruction and Implement entries carry a With here. The is-check is false
        /// when With is null.
        /// </summary>
        public bool CheckWhereWithActionEntityType<T>(AtomicAction action) where T : ActionEntityWhereWith
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.With is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicDestruction atomDestruction))
            {
                if (atomDestruction.With is T)
                {
                    return true;
                }   
            }
            if (action.Cast(out AtomicImplement atomicImplement))
            {
                if (atomicImplement.With is T)
                {
                    return true;
                }   
            }
            return false;
        }

        /// <summary>
        /// Matches when the entry's With is a currency entity whose Subtype equals the requested
        /// one. It covers the same three atomic types as the instrument check.
        /// </summary>
        public bool CheckWhereWithCurrencyCategory(AtomicAction action, ActionEntityWhereWithCurrency currency)
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.With.Cast(out ActionEntityWhereWithCurrency item))
                    if (item.Subtype == currency.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicDestruction atomDestruction))
            {
                if (atomDestruction.With.Cast(out ActionEntityWhereWithCurrency item))
                    if (item.Subtype == currency.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicImplement atomicImplement))
            {
                if (atomicImplement.With.Cast(out ActionEntityWhereWithCurrency item))
                    if (item.Subtype == currency.Subtype)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// With is null-checked before the name comparison, so entries without a With simply do not
        /// match.
        /// </summary>
        public bool CheckWhereWithName(AtomicAction action, ActionEntityWhereWith with)
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.With != null && atomGet.With.Name == with.Name)
                    return true;
            }
            if (action.Cast(out AtomicDestruction atomDestruction))
            {
                if (atomDestruction.With != null && atomDestruction.With.Name == with.Name)
                    return true;
            }
            if (action.Cast(out AtomicImplement atomicImplement))
            {
                if (atomicImplement.With != null && atomicImplement.With.Name == with.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both bounds are strict, with AX/BX bounding x and AY/BY bounding z. With AX 0, BX 10, AY
        /// 0 and BY 10, the point (5, 5) is inside and (10, 5) on the edge is outside. Null
        /// coordinates accept every point.
        /// </summary>
        public bool CheckCoordinates(RectCoords _coords, float x, float z)
        {
            if (_coords == null)
                return true;
            if (x < _coords.BX && x > _coords.AX)
                if (z < _coords.BY && z > _coords.AY)
                    return true;
            return false;
        }

        /// <summary>
        /// Compares From.Name for Get, Spend and Use entries only; unlike the with check, From is
        /// not null-checked first.
        /// </summary>
        public bool CheckWhereFromName(AtomicAction action, ActionEntityWhereFrom from)
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.From.Name == from.Name)
                    return true;
            }
            if (action.Cast(out AtomicSpend atomSpend))
            {
                if (atomSpend.From.Name == from.Name)
                    return true;
            }
            if (action.Cast(out AtomicUse atomUse))
            {
                if (atomUse.From.Name == from.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a field named From from the entry's runtime type and compares simple type names,
        /// so the namespace is ignored. Entry types without such a field return false, so a
        /// non-null Froms array drops them in FillListByWhereFrom.
        /// </summary>
        public bool CheckWhereFromType(AtomicAction action, ActionEntityWhereFrom from)
        {
            var type = action.GetType();
            var fields = type.GetFields( BindingFlags.NonPublic |  BindingFlags.Instance | BindingFlags.Public);
            var fromCol =
                (from q in fields.AsEnumerable()
                    where q.Name == "From"
                    select q).ToList();
            
            if (fromCol.Any())
            {
                var act = fromCol.First().GetValue(action) as ActionEntityWhereFrom;
                if (act.GetType().Name == from.GetType().Name)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Matches when the entry's What is a currency entity with the same Subtype. Only Get,
        /// Destruction, Drop, Spend and Use are covered.
        /// </summary>
        public bool CheckWhatCurrencyCategory(AtomicAction action, ActionEntityWhatCurrency currency)
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.What.Cast(out ActionEntityWhatCurrency item))
                    if (item.Subtype == currency.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicDestruction atomDestruction))
            {
                if (atomDestruction.What.Cast(out ActionEntityWhatCurrency item))
                    if (item.Subtype == currency.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicDrop atomDrop))
            {
                if (atomDrop.What.Cast(out ActionEntityWhatCurrency item))
                    if (item.Subtype == currency.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicSpend atomSpend))
            {
                if (atomSpend.What.Cast(out ActionEntityWhatCurrency item))
                    if (item.Subtype == currency.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicUse atomUse))
            {
                if (atomUse.What.Cast(out ActionEntityWhatCurrency item))
                    if (item.Subtype == currency.Subtype)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Same as the currency check, but for item entities compared by Subtype. Unnamed item
        /// whats in FillListByWhat rely on it.
        /// </summary>
        public bool CheckWhatItemCategory(AtomicAction action, ActionEntityWhatItem item)
        {
            if (action.Cast(out AtomicGet atomGet))
            {
                if (atomGet.What.Cast(out ActionEntityWhatItem act))
                    if (act.Subtype == item.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicDestruction atomDestruction))
            {
                if (atomDestruction.What.Cast(out ActionEntityWhatItem act))
                    if (act.Subtype == item.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicDrop atomDrop))
            {
                if (atomDrop.What.Cast(out ActionEntityWhatItem act))
                    if (act.Subtype == item.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicSpend atomSpend))
            {
                if (atomSpend.What.Cast(out ActionEntityWhatItem act))
                    if (act.Subtype == item.Subtype)
                        return true;
            }
            if (action.Cast(out AtomicUse atomUse))
            {
                if (atomUse.What.Cast(out ActionEntityWhatItem act))
                    if (act.Subtype == item.Subtype)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the items, money and pets from every aftermath, marks the quest claimed, shows
        /// the reward panel and raises the claim event. It then handles repeats. When
        /// Properties.Repeats exists but its Repeats value is null, the completed copy is restarted
        /// on every claim. When Repeats is a number, it is reduced by one and the copy restarts
        /// only while it stays above 0: a value of 2 becomes 1 and restarts, and a value of 1
        /// becomes 0 and does not.
        /// </summary>
        public void ClaimReward(Incendent incendent)
        {
            var items = new List<ShopTemplateActionsItems>();
            List<ShopTemplateActionsMoney> money = new List<ShopTemplateActionsMoney>();
            List<ShopTemplateActionsPet> pet = new List<ShopTemplateActionsPet>();
            
            foreach (Aftermath aftermath in incendent.Aftermaths)
            {
                items.AddRange(aftermath.Items);
            }

            foreach (var aftermath in incendent.Aftermaths)
            {
                money.AddRange(aftermath.Money);
            }

            foreach (var aftermath in incendent.Aftermaths)
            {
                pet.AddRange(aftermath.Pet);
            }

            incendent.Quest.Claimed = true;
            
            // GOLD and an incendent source entity carrying this incendent's name are passed to the
            // panel along with the rewards.
            _rewardPanel.Show(items.ToArray(), money.ToArray(), pet.ToArray(), Currency.GOLD,
                new ActionEntityWhereFromIncendent(){Name = incendent.Name});
            
            WorldEvents.EventClaimQuest();
            
            if (incendent.Properties != null)
                if (incendent.Properties.Repeats != null)
                    if (incendent.Properties.Repeats.Repeats == null)
                    {
                        Incendent completed =
                            ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList()
                                .Find(x => x.Name == incendent.Name);
                        if (completed != null)
                        {
                            ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Remove(completed);
                            // The copy is removed from Completed first, so that StartIncendent
                            // puts it back into Started without it being in both lists.
                            StartIncendent(completed);
                        }
                    }
                    else
                    {
                        if (incendent.Properties.Repeats.Repeats > 0)
                        {
                            incendent.Properties.Repeats.Repeats -= 1;
                        }
                        
                        if (incendent.Properties.Repeats.Repeats > 0)
                        {
                            Incendent completed =
                                ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].ToList()
                                    .Find(x => x.Name == incendent.Name);
                            if (completed != null)
                            {
                                ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Remove(completed);
                                StartIncendent(completed);
                            }
                        }
                    }
        }

        /// <summary>
        /// Forwards to the info panel, which reads the incendent itself.
        /// </summary>
        public void ShowSelectedQuest(Incendent incendent)
        {
            _questInfoPanel.Show(incendent);
        }

        /// <summary>
        /// Assigns CurrentUserIncendents back to itself; any effect comes from that member's
        /// setter.
        /// </summary>
        public void SaveIncendents()
        {
            CurrentIncendentsCollection currentIncendents = ParseObjects.instance.CurrentUserIncendents;
            ParseObjects.instance.CurrentUserIncendents = currentIncendents;
        }
        
        /// <summary>
        /// Saves first, then clears the subscription, which stops the one-second checks.
        /// </summary>
        void OnApplicationQuit()
        {
            SaveIncendents();
            _disposables.Clear();
        }
    }
}
