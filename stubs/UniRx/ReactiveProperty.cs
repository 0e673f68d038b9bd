// Replacement for UniRx: ReactiveProperty<T> and its serializable Int/Bool/String/Float forms, and
// ToReactiveProperty. A subscriber gets the current value at once, then each change.
extern alias Rx;
using System;
using System.Collections.Generic;
using UnityEngine;
using RxSubscribe = Rx::System.ObservableExtensions;
using Rx::System.Reactive.Subjects;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField]
        private T value;

        // The subscribers are not part of the value, nor copied with it.
        [NonSerialized]
        private Subject<T> changes;

        /// <summary>
        /// Unlike UniRx's ReactiveProperty&lt;T&gt;, this type has no constructor that takes an
        /// initial value, so the value starts at default(T).
        /// </summary>
        public ReactiveProperty()
        {
        }

        internal ReactiveProperty(IObservable<T> source)
        {
            RxSubscribe.Subscribe(source, x => Value = x);
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T newValue)
        {
            value = newValue;
            if (changes != null) changes.OnNext(newValue);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (changes == null) changes = new Subject<T>();
            observer.OnNext(value);
            return changes.Subscribe(observer);
        }

        public override string ToString()
        {
            return value == null ? "(null)" : value.ToString();
        }
    }

    /// <summary>
    /// This and the other typed forms have only the parameterless constructor, whereas UniRx's
    /// versions also take an initial value.
    /// </summary>
    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
    }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    {
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
    }

    [Serializable]
    public class StringReactiveProperty : ReactiveProperty<string>
    {
    }

    public static class ReactivePropertyExtensions
    {
        // A property that follows the source's values.
        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source)
        {
            return new ReactiveProperty<T>(source);
        }
    }
}
