// Stand-in for Unity's player loop. One call of Frame(dt) advances one frame: Start, FixedUpdate steps with 2D physics,
// Update, Invoke calls, coroutines, FrameUpdate (tweens), LateUpdate, scene loads, then end-of-frame destruction.
// Messages are found by reflection (private ones too) and sent in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Raised once a frame after Update and the coroutines (DOTween and other loop work hook here).</summary>
        public static event Action FrameUpdate;

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> delayedDestroys = new List<(Object, float)>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static int deferDepth;
        static float fixedAccumulator;

        static EngineLoop() { Networking.Http.KeepLocal(); }

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
        }

        /// <summary>Advances one frame by dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            // As in Unity, an await in a script resumes on the thread that runs the frames.
            if (SynchronizationContext.Current != MainThreadContext.Instance)
                SynchronizationContext.SetSynchronizationContext(MainThreadContext.Instance);
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.frameCount++;

            RunStarts();

            fixedAccumulator += Time.deltaTime;
            // Fixed steps run until the accumulator is used up, with no limit per frame. Unity
            // caps the time counted per frame with Time.maximumDeltaTime, which this stub lacks,
            // so one long dt here can run many FixedUpdate steps.
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float saved = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                ForEachLive(b => Call(b, "FixedUpdate"));
                Physics2D.Step(Time.fixedDeltaTime);
                Time.deltaTime = saved;
            }

            ForEachLive(b => Call(b, "Update"));
            RunInvocations();
            RunCoroutines();
            MainThreadContext.Instance.RunPending();
            FrameUpdate?.Invoke();
            ForEachLive(b => Call(b, "LateUpdate"));
            SceneManagement.SceneManager.ProcessLoads();
            EndOfFrame();
        }

        /// <summary>Runs frames of the given length until the given game time has passed.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds; t += dt) Frame(dt);
        }

        static void ForEachLive(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (!Object.Alive(b) || !b.started || !b.isActiveAndEnabled) continue;
                action(b);
            }
        }

        /// <summary>Sends Start to the behaviours that have not had it yet (input comes after them in Unity's frame).</summary>
        public static void RunStarts()
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.started || !b.awoken || !Object.Alive(b) || !b.isActiveAndEnabled) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return;
            object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb && name == "Start") mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && Object.Alive(mb) && mb.awoken) Call(mb, name, arg);
        }

        // ---- lifecycle ----

        /// <summary>While deferred (a scene being built), new components get Awake/OnEnable only when the build ends.</summary>
        public static void BeginDefer() { deferDepth++; }
        public static void EndDefer()
        {
            if (--deferDepth > 0) return;
            List<Component> list = deferred.ToList();
            deferred.Clear();
            foreach (Component c in list) Activate(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (deferDepth > 0) deferred.Add(c);
            else Activate(c);
        }

        static void Activate(Component c)
        {
            if (!Object.Alive(c) || !c.gameObject.activeInHierarchy) return;
            if (c is Collider2D col) Physics2D.Register(col);
            if (!(c is MonoBehaviour mb)) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (Object.Alive(mb) && mb.enabled && !mb.onEnableSent && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableSent = true;
                Call(mb, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableSent)
                {
                    mb.onEnableSent = false;
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (go.asset) return;
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                // Children that are inactive themselves do not change.
                if (t != go.transform && !t.gameObject.activeSelf) continue;
                if (!nowActive && !t.gameObject.activeInHierarchy)
                {
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                        Deactivate(c);
                    }
                }
                else if (nowActive && t.gameObject.activeInHierarchy)
                {
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        if (deferDepth > 0) { if (!deferred.Contains(c)) deferred.Add(c); }
                        else Activate(c);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb) || b.gameObject.asset || !b.gameObject.activeInHierarchy) return;
            if (value) Activate(mb);
            else Deactivate(mb);
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
        internal static void DestroyLater(Object obj, float t) { delayedDestroys.Add((obj, Time.time + t)); }

        static void EndOfFrame()
        {
            foreach (var d in delayedDestroys.ToList())
            {
                if (Time.time < d.at) continue;
                delayedDestroys.Remove(d);
                QueueDestroy(d.obj);
            }
            while (destroyQueue.Count > 0)
            {
                List<Object> list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in list) if (Object.Alive(o)) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList()) DestroyGameObject(t.gameObject);
                if (go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            GameObject.All.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelInvokes(mb, null);
                Deactivate(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        /// <summary>Destroys every scene object at once and clears the loop (used between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.All.ToList()) if (go.transform.parent == null && Object.Alive(go)) DestroyNow(go);
            behaviours.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            invocations.Clear();
            deferred.Clear();
            deferDepth = 0;
            FrameUpdate = null;
            Time.time = Time.unscaledTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            fixedAccumulator = 0;
            Physics2D.Reset();
            MainThreadContext.Instance.Clear();
            SceneManagement.SceneManager.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
        }

        /// <summary>Sends OnApplicationPause(bool) to every live behaviour.</summary>
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationQuit, then saves PlayerPrefs as Unity does on quit.</summary>
        public static void Quit()
        {
            // Only the message is sent and PlayerPrefs saved; the scene's objects stay alive.
            // Unity then sends OnDisable and OnDestroy as it shuts down.
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (Object.Alive(b) && b.awoken) Call(b, message, arg);
        }

        // ---- Invoke ----

        internal static void Schedule(MonoBehaviour target, string method, float delay)
        {
            invocations.Add(new Invocation { target = target, method = method, at = Time.time + delay });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            invocations.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }

        static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToList())
            {
                if (Time.time < i.at) continue;
                if (!Object.Alive(i.target)) { invocations.Remove(i); continue; }
                invocations.Remove(i);
                Call(i.target, i.method);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            owner.coroutines.Add(co);
            co.Step();
            return co;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.coroutines) c.stopped = true;
            mb.coroutines.Clear();
        }

        static void RunCoroutines()
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (b.coroutines.Count == 0) continue;
                foreach (Coroutine c in b.coroutines.ToList())
                {
                    if (!c.done && !c.stopped && Object.Alive(b) && c.Ready()) c.Step();
                }
                b.coroutines.RemoveAll(c => c.done || c.stopped);
            }
        }
    }

    /// <summary>Runs continuations posted from other threads once a frame, on the frame thread.</summary>
    sealed class MainThreadContext : SynchronizationContext
    {
        internal static readonly MainThreadContext Instance = new MainThreadContext();
        readonly Queue<(SendOrPostCallback, object)> pending = new Queue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) { lock (pending) pending.Enqueue((d, state)); }

        internal void Clear() { lock (pending) pending.Clear(); }

        internal void RunPending()
        {
            while (true)
            {
                (SendOrPostCallback d, object state) next;
                lock (pending)
                {
                    if (pending.Count == 0) return;
                    next = pending.Dequeue();
                }
                try
                {
                    next.d(next.state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public sealed class Coroutine
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        internal bool done, stopped;

        internal Coroutine(IEnumerator routine)
        {
            if (routine != null) stack.Push(routine);
            else done = true;
        }

        internal bool Finished { get { return done || stopped; } }

        internal bool Ready()
        {
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine c: return c.Finished;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                // Any other yielded value resumes at the next frame's coroutine pass after Update.
                // Unity resumes WaitForFixedUpdate after the physics step and WaitForEndOfFrame at
                // the end of the frame.
                default: return true;
            }
        }

        internal void Step()
        {
            waitingOn = null;
            while (stack.Count > 0 && !stopped)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                // Whatever was yielded, the routine resumes on a later frame once it is satisfied.
                waitingOn = yielded;
                if (yielded is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// unscaledTime is internal here, where Unity's Time.unscaledTime is public.
        /// </summary>
        internal static float unscaledTime { get; set; }
        /// <summary>
        /// fixedDeltaTime is fixed at 0.02 with no setter, while Unity lets scripts change it.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}
