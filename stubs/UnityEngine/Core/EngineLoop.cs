// Stand-in for the Unity engine: the player loop. Not a Unity API; the Player calls Step once per frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Set by the Player: builds the named scene's objects after the old ones are gone.
        public static Action<string> SceneBuilder;

        // The Player's scene-file emulation. The scene and prefab files are not in the project, so the
        // Player builds scenes from blank placeholder objects, and missing prefabs load as placeholders.
        // A placeholder stands for an object of such a file: Transform.Find on it makes a missing child
        // placeholder, GetComponent on it adds a missing concrete component, and each component added to
        // it is first handed to PlaceholderFill (set by the Player: fills its null serialized fields) before
        // its Awake. Clones of placeholders are placeholders. MarkLacking names a component that the file's
        // object does not hold, which GetComponent then does not make.
        public static Action<Component> PlaceholderFill;
        public static void MarkPlaceholder(GameObject go) { go.placeholder = true; }
        public static void MarkLacking(GameObject go, Type type) { (go.lacks = go.lacks ?? new HashSet<Type>()).Add(type); }
        public static bool IsPlaceholder(GameObject go) { return go.placeholder; }

        // HTTP transfers under way (the Player holds game time to real time while there are any).
        public static int PendingRequests { get { return HttpJob.pending; } }

        // Other links to outside processes under way that run in real time, e.g. a peer-to-peer session of a
        // plug-in's stand-in: the Player holds game time to real time while there are any, as for HTTP.
        public static int OpenLinks;

        internal sealed class Invocation { public MonoBehaviour owner; public string name; public float at, rate; }

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static float fixedAccumulator;

        // Live objects of the loaded scenes, for the Player's find/tap.
        public static IEnumerable<GameObject> AllObjects { get { return GameObject.live.Where(g => !g.destroyed).ToArray(); } }

        internal static void ScheduleDestroy(Object obj, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, at)); }

        // Runs one frame.
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            SceneManagement.SceneManager.RunPendingLoad();

            RunStarts();
            fixedAccumulator += Time.deltaTime;
            for (int i = 0; i < 5 && fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; i++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Rigidbody2D.Simulate(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0f;
            Broadcast("Update");
            Animator.RunClipEvents();
            RunInvokes();
            RunCoroutines(false);
            RunStarts();
            Broadcast("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Application.EndFrame();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var b in behaviours.ToArray())
                {
                    if (b.started || !b.awoken || b.destroyed || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    any = true;
                    Messages.Call(b, "Start");
                }
                if (!any) break;
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled && Messages.Has(b.GetType(), message))
                    Messages.Call(b, message);
        }

        internal static void BroadcastAll(string message, object arg)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.awoken) Messages.Call(b, message, arg);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time < inv.at) continue;
                if (!inv.owner) { invokes.Remove(inv); continue; }
                if (inv.rate > 0f) inv.at += inv.rate; else invokes.Remove(inv);
                var m = Messages.Find(inv.owner.GetType(), inv.name, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                else Messages.Invoke(inv.owner, m, m.GetParameters().Length == 0 ? null : new object[1]);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray()) c.Tick(endOfFrame);
            coroutines.RemoveAll(c => c.done);
        }

        static void RunDestroys()
        {
            var due = destroyQueue.Where(p => p.Value <= Time.time).ToList();
            destroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) if (p.Key) p.Key.DestroyNow();
        }

        // Scene change: destroys every root object not kept with DontDestroyOnLoad.
        internal static void ClearScene()
        {
            foreach (var go in GameObject.live.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
        }
    }
}
