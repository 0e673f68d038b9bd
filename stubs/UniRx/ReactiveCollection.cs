// Replacement for UniRx: ReactiveCollection<T>, a Collection<T> (so XmlSerializer reads and writes it as a
// list) whose additions and removals are streams; ToReactiveCollection.
extern alias Rx;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rx::System.Reactive.Subjects;

namespace UniRx
{
    /// <summary>
    /// Holds only the added item, whereas UniRx's CollectionAddEvent also carries the index it went
    /// in at.
    /// </summary>
    public struct CollectionAddEvent<T>
    {
        public CollectionAddEvent(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    /// <summary>
    /// Holds only the removed item, without the index that UniRx's CollectionRemoveEvent gives.
    /// </summary>
    public struct CollectionRemoveEvent<T>
    {
        public CollectionRemoveEvent(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    [Serializable]
    public class ReactiveCollection<T> : Collection<T>
    {
        [NonSerialized]
        private Subject<CollectionAddEvent<T>> added;
        [NonSerialized]
        private Subject<CollectionRemoveEvent<T>> removed;

        public ReactiveCollection()
        {
        }

        // A copy of the items: the source stays as it was.
        public ReactiveCollection(IEnumerable<T> collection)
        {
            foreach (T item in collection)
            {
                Items.Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (added != null) added.OnNext(new CollectionAddEvent<T>(item));
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            if (removed != null) removed.OnNext(new CollectionRemoveEvent<T>(item));
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd()
        {
            if (added == null) added = new Subject<CollectionAddEvent<T>>();
            return added;
        }

        public IObservable<CollectionRemoveEvent<T>> ObserveRemove()
        {
            if (removed == null) removed = new Subject<CollectionRemoveEvent<T>>();
            return removed;
        }
    }

    public static class ReactiveCollectionExtensions
    {
        public static ReactiveCollection<T> ToReactiveCollection<T>(this IEnumerable<T> source)
        {
            return new ReactiveCollection<T>(source);
        }
    }
}
