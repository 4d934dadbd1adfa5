// Helper for the SDK stand-ins (ads, Metrix, GameAnalytics, store, Play review): runs their callbacks on the engine
// thread on a later frame, as the real SDKs call back on the main thread. Internal to Stubs.
using System;
using System.Collections.Generic;

namespace StubsInternal
{
    internal static class LaterFrame
    {
        private struct Pending
        {
            public int frame;
            public Action action;
        }

        private static readonly List<Pending> queue = new List<Pending>();

        // The frame count last seen; when it goes back the engine loop was reset (between tests),
        // and what was queued before belongs to the old run.
        private static int lastFrame;

        // Runs action in the engine's frame hook of a frame after the current one.
        public static void Run(Action action)
        {
            lock (queue)
            {
                DropIfReset();
                queue.Add(new Pending { frame = UnityEngine.Time.frameCount, action = action });
            }
            // Removing first keeps exactly one subscription.
            UnityEngine.EngineLoop.FrameUpdate -= Flush;
            UnityEngine.EngineLoop.FrameUpdate += Flush;
        }

        private static void Flush()
        {
            int now = UnityEngine.Time.frameCount;
            List<Action> due = new List<Action>();
            lock (queue)
            {
                DropIfReset();
                for (int i = 0; i < queue.Count; i++)
                {
                    if (queue[i].frame != now)
                    {
                        due.Add(queue[i].action);
                        queue.RemoveAt(i);
                        i--;
                    }
                }
            }
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // One failing callback must not drop the others queued for this frame.
                    UnityEngine.Debug.LogError(e.ToString());
                }
            }
        }

        private static void DropIfReset()
        {
            int now = UnityEngine.Time.frameCount;
            if (now < lastFrame)
            {
                queue.Clear();
            }
            lastFrame = now;
        }
    }
}
