// Replacement for UniRx: the Observable factories and operators the game chains, Subscribe, Unit,
// CompositeDisposable and AddTo; the work is done by System.Reactive.
extern alias Rx;
using System;
using RxObservable = Rx::System.Reactive.Linq.Observable;
using RxSubscribe = Rx::System.ObservableExtensions;
using RxComposite = Rx::System.Reactive.Disposables.CompositeDisposable;

namespace UniRx
{
    // The value of a stream that only says "it happened".
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public static class Observable
    {
        // Without a scheduler the timers run on game time, as UniRx's default main-thread scheduler.
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Timer(dueTime, Scheduler.MainThread);
        }

        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler)
        {
            return RxObservable.Timer(dueTime, Scheduler.ToRx(scheduler));
        }

        public static IObservable<long> Interval(TimeSpan period)
        {
            return Interval(period, Scheduler.MainThread);
        }

        public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler)
        {
            return RxObservable.Interval(period, Scheduler.ToRx(scheduler));
        }

        public static IObservable<long> EveryUpdate()
        {
            return FrameLoop.EveryFrame();
        }

        // The frame loop has no hook after LateUpdate: this ticks with EveryUpdate, once a frame.
        public static IObservable<long> EveryLateUpdate()
        {
            return FrameLoop.EveryFrame();
        }

        // Every frameCount frames, the latest value if one came since the last sample.
        public static IObservable<T> SampleFrame<T>(this IObservable<T> source, int frameCount)
        {
            return RxObservable.Sample(source, RxObservable.Where(FrameLoop.EveryFrame(), i => (i + 1) % frameCount == 0));
        }

        // UniRx's First is a stream of the first value, not a blocking call.
        public static IObservable<T> First<T>(this IObservable<T> source)
        {
            return RxObservable.FirstAsync(source);
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return RxObservable.Where(source, predicate);
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return RxObservable.Select(source, selector);
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return RxSubscribe.Subscribe(source, onNext);
        }
    }

    // Subscriptions held together: Clear disposes them and keeps the container usable.
    public sealed class CompositeDisposable
    {
        private readonly RxComposite items = new RxComposite();

        internal void Add(IDisposable item)
        {
            items.Add(item);
        }

        public void Clear()
        {
            items.Clear();
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }
}
