/*
 * Lets other threads queue actions that run on the main thread during Update. MApplication.Init
 * creates the object that drains the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Выполняет действия из других потоков в главном потоке (в Update)
public class DoOnMainThread : MonoBehaviour
{
    private static readonly Queue<Action> actions = new Queue<Action>();

    public static void AddAction(Action action)
    {
        lock (actions)
        {
            actions.Enqueue(action);
        }
    }

    private void Update()
    {
        while (true)
        {
            Action action;
            // The lock covers only the dequeue, so an action can queue another without blocking.
            // The loop runs until the queue is empty, including any newly added actions.
            lock (actions)
            {
                if (actions.Count == 0)
                {
                    return;
                }
                action = actions.Dequeue();
            }
            action();
        }
    }
}
