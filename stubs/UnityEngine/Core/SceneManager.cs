// Stand-in for the Unity engine: UnityEngine.SceneManagement. Scenes are built by EngineLoop.SceneBuilder (the Player).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string sceneName;
        internal int index;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return sceneName != null; } }
        public bool IsValid() { return sceneName != null; }
    }

    public static class SceneManager
    {
        static readonly List<string> known = new List<string>();
        static Scene active;
        static readonly Queue<KeyValuePair<string, LoadSceneMode>> pending = new Queue<KeyValuePair<string, LoadSceneMode>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // buildIndex: the order in which scenes were first loaded (no build settings here).
        static Scene Make(string name)
        {
            if (!known.Contains(name)) known.Add(name);
            return new Scene { sceneName = name, index = known.IndexOf(name) };
        }

        public static Scene GetActiveScene() { return active; }

        // Like Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// Any name is queued and loaded here; Unity logs an error for a scene that is not in the
        /// build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Enqueue(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }
        /// <summary>
        /// An index no scene has been loaded under yet throws ArgumentOutOfRangeException here;
        /// Unity logs an error instead.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { LoadScene(known[sceneBuildIndex]); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            bool loaded = false;
            var op = new AsyncOperation { doneWhen = () => loaded, progressOf = () => loaded ? 1f : 0.9f };
            System.Action run = null;
            run = () =>
            {
                if (!op.allowSceneActivation) { deferred.Add(run); return; }
                Load(sceneName, mode);
                loaded = true;
            };
            deferred.Add(run);
            return op;
        }
        static readonly List<System.Action> deferred = new List<System.Action>();

        internal static void RunPendingLoad()
        {
            var runs = deferred.ToArray();
            deferred.Clear();
            foreach (var r in runs) r();
            while (pending.Count > 0)
            {
                var p = pending.Dequeue();
                Load(p.Key, p.Value);
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            System.Console.Out.WriteLine("[Scene] Loading " + name + (mode == LoadSceneMode.Additive ? " (additive)" : ""));
            if (mode == LoadSceneMode.Single) EngineLoop.ClearScene();
            var scene = Make(name);
            if (mode == LoadSceneMode.Single) { active = scene; Time.LevelLoaded(); }
            try { EngineLoop.SceneBuilder?.Invoke(name); }
            catch (System.Exception e) { Debug.LogException(e); }
            var h = sceneLoaded;
            if (h != null)
                foreach (UnityAction<Scene, LoadSceneMode> d in h.GetInvocationList())
                {
                    try { d(scene, mode); }
                    catch (System.Exception e) { Debug.LogException(e); }
                }
        }
    }
}
