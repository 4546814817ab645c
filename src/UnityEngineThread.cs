using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from any thread on the engine's thread, in Update.
/// </summary>
public class UnityEngineThread : MonoBehaviour
{
    private static readonly Queue<Action> Actions = new Queue<Action>();

    public static void Execute(Action action)
    {
        lock (Actions)
            Actions.Enqueue(action);
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (Actions)
            {
                if (Actions.Count == 0)
                    return;
                action = Actions.Dequeue();
            }

            action();
        }
    }
}
