// Replacement for UniRx: its bridges to Unity's UI: a UnityEvent (Button.onClick) as a stream, and a
// stream shown in a Text.
extern alias Rx;
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using RxDisposable = Rx::System.Reactive.Disposables.Disposable;
using RxObservable = Rx::System.Reactive.Linq.Observable;
using RxSubscribe = Rx::System.ObservableExtensions;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        // Each Invoke of the event, while subscribed.
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return RxObservable.Create<Unit>(observer =>
            {
                UnityAction listener = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(listener);
                return RxDisposable.Create(() => unityEvent.RemoveListener(listener));
            });
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IDisposable SubscribeToText(this IObservable<string> source, Text text)
        {
            return RxSubscribe.Subscribe(source, x => text.text = x);
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text)
        {
            return RxSubscribe.Subscribe(source, x => text.text = x.ToString());
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text, Func<T, string> selector)
        {
            return RxSubscribe.Subscribe(source, x => text.text = selector(x));
        }
    }
}
