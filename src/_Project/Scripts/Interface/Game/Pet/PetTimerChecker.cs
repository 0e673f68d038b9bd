/*
 * Unity component that starts a resurrection timer when a tamed pet dies and revives the pet once
 * it runs out. Death events add or restart a timer keyed by save slot and pet name; a
 * once-a-second poll removes expired timers of the current slot and calls Resurrect. Timers live
 * in ParseObjects.TimerResPetCollection, fetched lazily and assigned back after each change.
 */
using System;
using UniRx;
using UnityEngine;

// Воскрешение питомцев: погибший питомец (HP = 0) воскресает через resurrectionHours по сетевому времени
public class PetTimerChecker : MonoBehaviour
{
    public float resurrectionHours = 6f;
    private PetResurrectionTimersCollection _timers;
    private CompositeDisposable _disposables = new CompositeDisposable();

    private PetResurrectionTimersCollection Timers
    {
        get
        {
            if (_timers == null)
            {
                _timers = ParseObjects.instance.TimerResPetCollection;
            }
            return _timers;
        }
    }

    private void OnEnable()
    {
        Events.instance.AddListener<EventTamePetDie>(PetDieListener);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EventTamePetDie>(PetDieListener);
    }

    private void Start()
    {
        // Ticks every real second on the main thread, unaffected by Time.timeScale, so a paused
        // game still checks timers.
        Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x => CheckTimers())
            .AddTo(_disposables);
    }

    private void OnDestroy()
    {
        _disposables.Clear();
    }

    private void PetDieListener(EventTamePetDie arg)
    {
        // The event is ignored unless the pet's HP is really 0 or less.
        if (arg.template == null || MyPlayer.instance.petCollection.GetHP(arg.template.name) > 0)
        {
            return;
        }
        // A second death while a timer exists restarts that timer instead of adding another.
        PetResurrectionTimersCollection.Timer timer = Find(arg.template.name);
        if (timer == null)
        {
            timer = new PetResurrectionTimersCollection.Timer { Slot = SaveController.CurrentSlot, PetName = arg.template.name };
            Timers.Timers.Add(timer);
        }
        // E.g. a death at 10:00 UTC with 6 hours gives an end time of 16:00 UTC.
        timer.EndTime = MyNetworkTime.Instance.GetTimeUTC().AddHours(resurrectionHours);
        Save();
    }

    public TimeSpan LeftTime(NPCTemplate template)
    {
        PetResurrectionTimersCollection.Timer timer = Find(template.name);
        if (timer == null)
        {
            return TimeSpan.Zero;
        }
        TimeSpan left = timer.EndTime - MyNetworkTime.Instance.GetTimeUTC();
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    public void DeleteTimer(string petName)
    {
        PetResurrectionTimersCollection.Timer timer = Find(petName);
        if (timer != null)
        {
            Timers.Timers.Remove(timer);
            Save();
        }
    }

    // истёкшие таймеры: питомец воскресает и его снова можно позвать
    private void CheckTimers()
    {
        // Without network time no timer expires, so the local clock alone cannot revive a pet.
        if (!MyNetworkTime.Instance.isNetworkTime)
        {
            return;
        }
        DateTime now = MyNetworkTime.Instance.GetTimeUTC();
        // FindAll builds a separate list, so removing from Timers inside the loop does not disturb
        // the enumeration; timers of other slots are left alone.
        var expired = Timers.Timers.FindAll(t => t.Slot == SaveController.CurrentSlot && t.EndTime <= now);
        foreach (PetResurrectionTimersCollection.Timer timer in expired)
        {
            Timers.Timers.Remove(timer);
            NPCTemplate template = ParseObjects.instance.npcs.GetTemplateByName(timer.PetName);
            // The timer is dropped either way; Resurrect runs only if the template exists and the
            // pet is still dead.
            if (template != null && MyPlayer.instance.petCollection.isDie(timer.PetName))
            {
                MyPlayer.instance.petCollection.Resurrect(template);
            }
        }
        if (expired.Count > 0)
        {
            Save();
        }
    }

    private PetResurrectionTimersCollection.Timer Find(string petName)
    {
        return Timers.Timers.Find(t => t.Slot == SaveController.CurrentSlot && t.PetName == petName);
    }

    private void Save()
    {
        ParseObjects.instance.TimerResPetCollection = Timers;
    }
}
