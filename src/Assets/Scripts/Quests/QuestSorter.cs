/*
 * Orders incendents for display through a chain of tiers, where the first tier that separates the
 * two decides. Non-null comes before null, and incendents in the current save slot's Completed
 * collection (matched with IncendentNameComparer) come first. Then come those whose Timer has a
 * Cost, then those whose Repeats has a Cost, then any with a Timer ordered by least time left, and
 * finally higher completion percentage. Ties inside the cost tiers, on equal time left and on
 * equal percentages fall back to string.Compare on Name.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Timer;
using Zenject;
using Models = Survival.Incendent;
using Object = UnityEngine.Object;

namespace Survival.Incendent
{
    public class QuestSorter : IComparer<Models.Incendent>
    {
        private readonly IncendentChecker _incendentChecker;
        private readonly TimerChecker     _timerChecker;

        public QuestSorter(IncendentChecker checker, TimerChecker timerChecker)
        {
            _incendentChecker = checker;
            _timerChecker     = timerChecker;
        }

        /// <summary>
        /// Nulls sort after any incendent, and two nulls compare equal.
        /// </summary>
        public int Compare(Models.Incendent x, Models.Incendent y)
        {
            if(x == null && y == null)
            {
                return 0;
            }
            else if(x != null && y == null)
            {
                return -1;
            }
            else if(x == null)
            {
                return 1;
            }

            // Looked up on every comparison, so the order follows the Completed collection of
            // whichever slot is current while sorting.
            UniRx.ReactiveCollection<Models.Incendent> currentIncendents = ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot];


            if(currentIncendents.Contains(x , new IncendentNameComparer()) && !currentIncendents.Contains(y, new IncendentNameComparer()))
            {
                return -1;
            }
            else if(!currentIncendents.Contains(x , new IncendentNameComparer()) && currentIncendents.Contains(y, new IncendentNameComparer()))
            {
                return 1;
            }
            else if(x.Properties != null && x.Properties.Timer != null && x.Properties.Timer.Cost != null &&
               (y.Properties == null || y.Properties.Timer == null || y.Properties.Timer.Cost == null))
            {
                return -1;
            }
            else if((x.Properties == null || x.Properties.Timer == null || x.Properties.Timer.Cost == null) &&
                     y.Properties != null && y.Properties.Timer != null && y.Properties.Timer.Cost != null)
            {
                return 1;
            }
            else if(x.Properties != null && x.Properties.Timer != null && x.Properties.Timer.Cost != null &&
                    y.Properties != null && y.Properties.Timer != null && y.Properties.Timer.Cost != null)
            {
                // When both have a timer cost, the names alone decide; remaining time is not
                // compared for them.
                return string.Compare(x.Name, y.Name);
            }
            else if(x.Properties != null && x.Properties.Repeats != null && x.Properties.Repeats.Cost != null &&
                    (y.Properties == null || y.Properties.Repeats == null || y.Properties.Repeats.Cost == null) )
            {
                return -1;
            }
            else if((x.Properties == null || x.Properties.Repeats == null || x.Properties.Repeats.Cost == null) &&
                    (y.Properties != null && y.Properties.Repeats != null && y.Properties.Repeats.Cost != null))
            {
                return 1;
            }
            else if(x.Properties != null && x.Properties.Repeats != null && x.Properties.Repeats.Cost != null &&
                    y.Properties != null && y.Properties.Repeats != null && y.Properties.Repeats.Cost != null)
            {
                return string.Compare(x.Name, y.Name);
            }
            else if(x.Properties != null && x.Properties.Timer != null && (y.Properties == null || y.Properties.Timer == null))
            {
                return -1;
            }
            else if((x.Properties == null || x.Properties.Timer == null) && (y.Properties != null && y.Properties.Timer != null))
            {
                return 1;
            }
            else if(x.Properties != null && x.Properties.Timer != null && y.Properties != null && y.Properties.Timer != null)
            {
                // Smaller time left sorts first; example: 30 against 120 returns -1, placing x
                // ahead.
                float xLeft = _timerChecker.LeftTime(x.Properties.Timer.TimerGuid, x.Properties.Timer.Timer);
                float yLeft = _timerChecker.LeftTime(y.Properties.Timer.TimerGuid, y.Properties.Timer.Timer);

                if(xLeft < yLeft)
                {
                    return -1;
                }
                else if(xLeft > yLeft)
                {
                    return 1;
                }
                else
                {
                    return string.Compare(x.Name, y.Name);
                }
            }
            else if(_incendentChecker.ComputeCompletionPercentage(x) > _incendentChecker.ComputeCompletionPercentage(y))
            {
                // Percentages are recomputed for each test; example: 0.8 against 0.5 puts x first.
                return -1;
            }
            else if(_incendentChecker.ComputeCompletionPercentage(x) < _incendentChecker.ComputeCompletionPercentage(y))
            {
                return 1;
            }
            else if(System.Math.Abs(_incendentChecker.ComputeCompletionPercentage(x) - _incendentChecker.ComputeCompletionPercentage(y)) < float.Epsilon)
            {
                return string.Compare(x.Name, y.Name);
            }

            // Reached only when a percentage is NaN, since every comparison above is then false;
            // the pair is treated as equal.
            return 0;
        }
    }
}
