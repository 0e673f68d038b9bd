// Replacement for UniRx.Triggers: components that turn the UI's pointer events on their object (a click,
// a drag's start, moves and end) into streams. The host delivers clicks (`tap PATH`); nothing here drags.
extern alias Rx;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Rx::System.Reactive.Subjects;

namespace UniRx.Triggers
{
    // The stream of one event, raised while the component is active and enabled (as Unity's EventSystem only
    // sends to those); it completes when the component is destroyed.
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        private Subject<PointerEventData> events;

        internal IObservable<PointerEventData> Events()
        {
            if (events == null) events = new Subject<PointerEventData>();
            return events;
        }

        internal void Raise(PointerEventData eventData)
        {
            if (events != null && isActiveAndEnabled) events.OnNext(eventData);
        }

        private void OnDestroy()
        {
            if (events != null) events.OnCompleted();
        }
    }

    public class ObservablePointerClickTrigger : ObservableTriggerBase, IPointerClickHandler
    {
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            Raise(eventData);
        }

        public IObservable<PointerEventData> OnPointerClickAsObservable()
        {
            return Events();
        }
    }

    public class ObservableBeginDragTrigger : ObservableTriggerBase, IBeginDragHandler
    {
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            Raise(eventData);
        }

        public IObservable<PointerEventData> OnBeginDragAsObservable()
        {
            return Events();
        }
    }

    public class ObservableDragTrigger : ObservableTriggerBase, IDragHandler
    {
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            Raise(eventData);
        }

        public IObservable<PointerEventData> OnDragAsObservable()
        {
            return Events();
        }
    }

    public class ObservableEndDragTrigger : ObservableTriggerBase, IEndDragHandler
    {
        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            Raise(eventData);
        }

        public IObservable<PointerEventData> OnEndDragAsObservable()
        {
            return Events();
        }
    }
}
