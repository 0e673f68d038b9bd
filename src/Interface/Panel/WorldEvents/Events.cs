/*
 * Routes game events by their exact runtime type. Each typed listener is wrapped in an untyped one
 * and chained into a single multicast delegate per event type. A second map, from the original
 * callback to its wrapper, lets RemoveListener unchain exactly what AddListener added. Raise
 * invokes only the chain stored for e.GetType().
 */
using System;
using System.Collections.Generic;

// Шина игровых событий: подписка по типу события и рассылка.
public class Events
{
    private static Events eventsInstance;

    public static Events instance
    {
        get
        {
            if (eventsInstance == null)
            {
                eventsInstance = new Events();
            }

            return eventsInstance;
        }
    }

    public delegate void EventDelegate<T>(T e) where T : WorldEvents;

    private delegate void EventDelegate(WorldEvents e);

    private readonly Dictionary<Type, EventDelegate> delegates = new Dictionary<Type, EventDelegate>();

    private readonly Dictionary<Delegate, EventDelegate> delegateLookup = new Dictionary<Delegate, EventDelegate>();

    public void AddListener<T>(EventDelegate<T> del) where T : WorldEvents
    {
        // Adding an equal delegate a second time is ignored, so it still runs only once per Raise.
        if (delegateLookup.ContainsKey(del))
        {
            return;
        }

        // The cast to T holds because this wrapper is placed only in the chain stored under
        // typeof(T).
        EventDelegate internalDelegate = e => del((T) e);
        delegateLookup[del] = internalDelegate;

        EventDelegate tempDel;
        if (delegates.TryGetValue(typeof(T), out tempDel))
        {
            delegates[typeof(T)] = tempDel + internalDelegate;
        }
        else
        {
            delegates[typeof(T)] = internalDelegate;
        }
    }

    public void RemoveListener<T>(EventDelegate<T> del) where T : WorldEvents
    {
        EventDelegate internalDelegate;
        if (!delegateLookup.TryGetValue(del, out internalDelegate))
        {
            return;
        }

        EventDelegate tempDel;
        if (delegates.TryGetValue(typeof(T), out tempDel))
        {
            tempDel -= internalDelegate;
            // When the last wrapper is removed, the chain becomes null and its key is dropped, so
            // Raise finds no entry.
            if (tempDel == null)
            {
                delegates.Remove(typeof(T));
            }
            else
            {
                delegates[typeof(T)] = tempDel;
            }
        }

        delegateLookup.Remove(del);
    }

    public void Raise(WorldEvents e)
    {
        EventDelegate del;
        // Matching is by exact type: raising EventAttackObjectPanel does not reach listeners of
        // its base EventAttackObject. When a type has no listeners, nothing happens.
        if (delegates.TryGetValue(e.GetType(), out del))
        {
            // Delegates are immutable, so listeners added or removed during this call take effect
            // from the next Raise.
            del.Invoke(e);
        }
    }
}
