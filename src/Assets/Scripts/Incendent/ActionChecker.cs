/*
 * Keeps a static Instance that Init sets and checks whether an action's current amount has reached
 * its required amount. The result is stored in action.Check and also returned. Start loads the
 * actions.
 */
using System;
using UnityEngine;

namespace Survival.Incendent
{
    public partial class ActionChecker : MonoBehaviour
    {
        public static ActionChecker Instance;

        private void AddAmount(Action act, float amount)
        {
            act.Amount += amount;
        }

        public bool CheckActionCondition(Action action)
        {
            // Reaching the required amount exactly counts as met.
            action.Check = action.CurrentAmount >= action.Amount ? true : false;
            return action.Check;
        }

        public void Init()
        {
            Instance = this;
        }

        private void Start()
        {
            LoadActions();
        }

        private void Update()
        {
        }
    }
}
