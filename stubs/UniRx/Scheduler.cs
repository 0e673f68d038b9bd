// Replacement for UniRx: the main-thread schedulers (Scheduler.MainThread, MainThreadIgnoreTimeScale) and
// the per-frame streams (EveryUpdate), run by the engine stand-in's frame loop; System.Reactive's
// scheduler queue holds the timed work.
extern alias Rx;
using System;
using System.Collections.Generic;
using UnityEngine;
using RxDisposable = Rx::System.Reactive.Disposables.Disposable;
using RxObservable = Rx::System.Reactive.Linq.Observable;
using RxScheduler = Rx::System.Reactive.Concurrency.IScheduler;
using Rx::System.Reactive.Concurrency;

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

    // A queue of timed actions on the engine's clock (Time.time, or unscaledTime), run once a frame. A wait
    // counts from the time of the frame that asked for it and ends in a later frame, as with Unity. A
    // throwing action is logged as Unity does and ends only the stream it belongs to.
    internal sealed class FrameScheduler : RxScheduler, IScheduler
    {
        // The engine's float clock drifts: a due time this close after a frame's time is reached by it.
        private const double Drift = 0.001;

        private readonly bool scaled;
        private readonly SchedulerQueue<double> queue = new SchedulerQueue<double>();

        public FrameScheduler(bool scaled)
        {
            this.scaled = scaled;
        }

        private double Seconds
        {
            get { return scaled ? Time.time : Time.unscaledTime; }
        }

        public DateTimeOffset Now
        {
            get { return DateTimeOffset.MinValue + TimeSpan.FromSeconds(Seconds); }
        }

        public IDisposable Schedule<TState>(TState state, Func<RxScheduler, TState, IDisposable> action)
        {
            return Schedule(state, TimeSpan.Zero, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<RxScheduler, TState, IDisposable> action)
        {
            return Enqueue(state, Seconds + Math.Max(2 * Drift, dueTime.TotalSeconds), action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<RxScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }

        private IDisposable Enqueue<TState>(TState state, double due, Func<RxScheduler, TState, IDisposable> action)
        {
            var item = new ScheduledItem<double, TState>(this, state, action, due);
            queue.Enqueue(item);
            return item;
        }

        // Runs what is due by now, in order of due time, including what those actions ask for by now.
        public void Step()
        {
            while (queue.Count > 0 && queue.Peek().DueTime <= Seconds + Drift)
            {
                ScheduledItem<double> item = queue.Dequeue();
                try
                {
                    item.Invoke();
                }
                catch (Exception e)
                {
                    EngineLoop.LogException(e);
                }
            }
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
