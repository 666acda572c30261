// Stand-in for UnityEngine.SceneManagement.SceneManager, Scene and LoadSceneMode (Unity engine API): scenes are built by a host-supplied hook (SceneBuilder, stand-in only).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int handleValue;

        internal Scene(int handle) { handleValue = handle; }

        private SceneManager.SceneData Data { get { return SceneManager.Lookup(handleValue); } }

        public string name { get { SceneManager.SceneData d = Data; return d == null ? null : d.name; } }

        public bool Equals(Scene other) { return handleValue == other.handleValue; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return handleValue; }
        public override string ToString() { return name; }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        private sealed class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        internal const int DontDestroyHandle = -1;
        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<string> buildOrder = new List<string>();
        private static readonly List<PendingLoad> pending = new List<PendingLoad>();
        private static int activeHandle;
        private static int nextHandle = 1;

        /// <summary>Stand-in only: set by the host or a test; called with the scene name to create that scene's objects.</summary>
        public static Action<string> SceneBuilder;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static int ActiveHandle
        {
            get
            {
                // A scene is made lazily here, as an unnamed scene on first use; Unity always
                // starts with the first scene of the build already loaded.
                if (activeHandle == 0) activeHandle = AddScene(string.Empty).handle;
                return activeHandle;
            }
        }

        internal static SceneData Lookup(int handle)
        {
            if (handle == DontDestroyHandle) return new SceneData { handle = handle, name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
            if (handle == 0 || ActiveHandle == 0) return null;
            return scenes.Find(s => s.handle == handle);
        }

        private static SceneData AddScene(string name)
        {
            // Build indexes come from the order in which names are first loaded here; in Unity
            // they come from the scene list in Build Settings, and a scene not in that list cannot
            // be loaded.
            int index = buildOrder.IndexOf(name);
            if (index < 0) { buildOrder.Add(name); index = buildOrder.Count - 1; }
            SceneData d = new SceneData { handle = nextHandle++, name = name, buildIndex = index, loaded = true };
            scenes.Add(d);
            return d;
        }

        public static Scene GetActiveScene() { return new Scene(ActiveHandle); }

        /// <summary>Loads now when called between frames (host or test code); from inside a frame the load happens at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (EngineLoop.InFrame) pending.Add(new PendingLoad { name = sceneName, mode = mode });
            else Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            // Progress jumps to 0.9 at once, the point where Unity's own progress stops while
            // activation is held back; no gradual loading is simulated before that.
            op.SetProgress(0.9f);
            pending.Add(new PendingLoad { name = sceneName, mode = mode, operation = op });
            return op;
        }

        /// <summary>Called by the frame loop at the start of each frame.</summary>
        internal static void ProcessPendingLoads()
        {
            foreach (PendingLoad p in pending.ToArray())
            {
                if (p.operation != null && !p.operation.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p.name, p.mode);
                if (p.operation != null) p.operation.Complete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in Engine.gameObjects.ToArray())
                    if (!g.destroyed && !g.isAsset && g.transform.parentRef == null && g.sceneHandle != DontDestroyHandle)
                        Engine.DestroyNow(g);
                foreach (SceneData s in scenes) s.loaded = false;
                scenes.Clear();
            }
            SceneData data = AddScene(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                activeHandle = data.handle;
            }
            int previousActive = activeHandle;
            activeHandle = data.handle;
            Engine.Suspend();
            try
            {
                Action<string> builder = SceneBuilder;
                if (builder != null) builder(sceneName);
            }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                if (mode == LoadSceneMode.Additive) activeHandle = previousActive;
                Engine.Resume();
            }
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                try { handler(new Scene(data.handle), mode); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Called by EngineLoop.Reset: forgets all scenes and pending loads (the SceneBuilder hook and sceneLoaded subscribers stay).</summary>
        internal static void ResetState()
        {
            scenes.Clear();
            buildOrder.Clear();
            pending.Clear();
            activeHandle = 0;
        }
    }
}
