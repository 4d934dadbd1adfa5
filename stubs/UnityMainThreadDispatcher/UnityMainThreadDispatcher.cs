// Stand-in for UnityMainThreadDispatcher: work enqueued from any thread runs on the engine loop's thread, in the
// order it was enqueued, at the next frame (UnityEngine.EngineLoop.FrameUpdate).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher
{
    private static readonly UnityMainThreadDispatcher instance = new UnityMainThreadDispatcher();

    private readonly Queue<Action> work = new Queue<Action>();

    public static UnityMainThreadDispatcher Instance()
    {
        return instance;
    }

    public void Enqueue(Action action)
    {
        lock (work)
        {
            work.Enqueue(action);
            // The loop's hook is cleared when the engine resets; removing first keeps exactly one subscription.
            EngineLoop.FrameUpdate -= RunQueued;
            EngineLoop.FrameUpdate += RunQueued;
        }
    }

    private void RunQueued()
    {
        Action[] due;
        lock (work)
        {
            due = work.ToArray();
            work.Clear();
        }
        foreach (Action action in due)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
