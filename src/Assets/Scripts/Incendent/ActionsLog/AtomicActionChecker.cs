/*
 * Records atomic actions into a per-save-slot log. The log is loaded from ParseObjects when Start
 * runs, is written back every 30 minutes and is written again on quit. Zenject calls Init, which
 * sets the static Instance and IncendentChecker. The static AddAction ignores actions until Start
 * has set GameActive, and it appends to the list of the current save slot.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Survival.Incendent
{
    public class AtomicActionChecker : MonoBehaviour
    {
        public static AtomicActionChecker Instance;
        public static IncendentChecker IncendentChecker;

        public static bool GameActive = false;

        private CompositeDisposable _disposables = new CompositeDisposable();

        public AtomicActionsLog Log;

        private void LoadActions()
        {
            Log = ParseObjects.instance.ActionsLog;
        }

        public static void AddAction(AtomicAction act)
        {
            // Returns early until Start has loaded Log, so AddAction is not used before Log has
            // been loaded.
            if (!GameActive)
                return;
            Instance.Log.AtomicActionsSlot[SaveController.CurrentSlot].Add(act);
        }

        [Inject]
        public void Init(IncendentChecker checker)
        {
            Instance = this;
            IncendentChecker = checker;
        }

        public void ClearLog(int slot)
        {
            Log.AtomicActionsSlot[slot].Clear();
        }

        private void Start()
        {
            LoadActions();
            GameActive = true;

            Observable
                .Interval(TimeSpan.FromMinutes(30))
                .Subscribe(x =>
                {
                    ParseObjects.instance.ActionsLog = Log;
                })
                .AddTo(_disposables);
        }

        public void SaveLog()
        {
            ParseObjects.instance.ActionsLog = Log;
        }

        private void OnApplicationQuit()
        {
            SaveLog();
            // Disposes the 30-minute subscription so it stops writing the log.
            _disposables.Clear();
        }

        private void OnDestroy()
        {
            _disposables.Clear();
        }
    }
}
