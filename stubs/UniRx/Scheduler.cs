// Replacement for UniRx: the main-thread schedulers (Scheduler.MainThread, MainThreadIgnoreTimeScale) and
// the per-frame streams (EveryUpdate), run by the engine stand-in's frame loop on System.Reactive's
// virtual-time scheduler.
extern alias Rx;
using System;
using System.Collections.Generic;
using UnityEngine;
using RxDisposable = Rx::System.Reactive.Disposables.Disposable;
using RxObservable = Rx::System.Reactive.Linq.Observable;
using RxScheduler = Rx::System.Reactive.Concurrency.IScheduler;
using HistoricalScheduler = Rx::System.Reactive.Concurrency.HistoricalScheduler;

namespace UniRx
{
    // A scheduler the game hands to the time-based operators.
    public interface IScheduler
    {
    }

    public static class Scheduler
    {
        // Game time: waits stretch with Time.timeScale and stop while it is zero.
        public static IScheduler MainThread
        {
            get { return FrameLoop.Scaled; }
        }

        // Real time of the frame loop: a fixed step each frame whatever the time scale.
        public static IScheduler MainThreadIgnoreTimeScale
        {
            get { return FrameLoop.Unscaled; }
        }

        internal static RxScheduler ToRx(IScheduler scheduler)
        {
            return (RxScheduler)(scheduler ?? MainThread);
        }
    }

    // A virtual-time scheduler whose clock is moved on by the frames; a throwing action is logged as Unity
    // does and ends only the stream it belongs to.
    internal sealed class FrameScheduler : HistoricalScheduler, IScheduler
    {
        private readonly bool scaled;
        private readonly DateTimeOffset start;
        private double seconds;

        public FrameScheduler(bool scaled)
        {
            this.scaled = scaled;
            start = Clock;
        }

        public void Step()
        {
            seconds += scaled ? Time.deltaTime : Time.unscaledDeltaTime;
            DateTimeOffset target = start + TimeSpan.FromSeconds(seconds);
            if (target > Clock) AdvanceTo(target);
        }

        public override IDisposable ScheduleAbsolute<TState>(TState state, DateTimeOffset dueTime, Func<RxScheduler, TState, IDisposable> action)
        {
            return base.ScheduleAbsolute(state, dueTime, (self, s) =>
            {
                try
                {
                    return action(self, s);
                }
                catch (Exception e)
                {
                    EngineLoop.LogException(e);
                    return RxDisposable.Empty;
                }
            });
        }
    }

    // Hooks the frame loop once: each frame the schedulers' clocks move on, then the per-frame streams tick.
    internal static class FrameLoop
    {
        private static readonly List<Action> ticks = new List<Action>();

        internal static FrameScheduler Scaled = new FrameScheduler(true);
        internal static FrameScheduler Unscaled = new FrameScheduler(false);

        static FrameLoop()
        {
            EngineLoop.Updated += OnFrame;
            EngineLoop.Resetting += OnReset;
        }

        // A count from 0 each frame, starting with the frame after the subscription (as a coroutine would).
        public static IObservable<long> EveryFrame()
        {
            return RxObservable.Create<long>(observer =>
            {
                int subscribedFrame = Time.frameCount;
                long count = 0;
                Action tick = () =>
                {
                    if (Time.frameCount > subscribedFrame) observer.OnNext(count++);
                };
                ticks.Add(tick);
                return RxDisposable.Create(() => ticks.Remove(tick));
            });
        }

        private static void OnFrame()
        {
            Guard(Scaled.Step);
            Guard(Unscaled.Step);
            foreach (Action tick in ticks.ToArray())
            {
                if (!ticks.Contains(tick)) continue;
                if (!Guard(tick)) ticks.Remove(tick);
            }
        }

        private static bool Guard(Action a)
        {
            try
            {
                a();
                return true;
            }
            catch (Exception e)
            {
                EngineLoop.LogException(e);
                return false;
            }
        }

        private static void OnReset()
        {
            ticks.Clear();
            Scaled = new FrameScheduler(true);
            Unscaled = new FrameScheduler(false);
        }
    }
}
