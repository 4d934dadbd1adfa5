// Stand-in for Unity's scene loading: the start program registers a builder per scene name; LoadSceneAsync builds that
// scene on a later frame, after destroying every root object not kept by DontDestroyOnLoad, then raises sceneLoaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<(string name, AsyncOperation op)> pending = new List<(string, AsyncOperation)>();
        static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers the builder that makes the scene's objects (the start program's scenes).</summary>
        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        public static Scene GetActiveScene() { return active; }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { progress = 0.9f };
            pending.Add((name, op));
            return op;
        }

        /// <summary>
        /// Builds the scene at once, inside this call, unlike Unity, which finishes a Single load
        /// on the next frame.
        /// </summary>
        public static void LoadScene(string name) { Load(name); }

        internal static void ProcessLoads()
        {
            while (pending.Count > 0)
            {
                var next = pending[0];
                pending.RemoveAt(0);
                Load(next.name);
                next.op.Complete();
            }
        }

        static void Load(string name)
        {
            foreach (GameObject go in GameObject.All.ToList())
                if (Object.Alive(go) && go.transform.parent == null && !go.persistent) EngineLoop.DestroyNow(go);
            active = new Scene { name = name };
            EngineLoop.BeginDefer();
            try
            {
                builders[name]();
            }
            finally
            {
                EngineLoop.EndDefer();
            }
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            pending.Clear();
            sceneLoaded = null;
            active = new Scene();
        }
    }
}
