// Stand-in for the Unity engine: MonoBehaviour (lifecycle messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        // ---- lifecycle (driven by GameObject / EngineLoop) ----
        internal void OnBecameActive()
        {
            if (destroyed || go == null || go.isAsset) return;
            if (!awoken)
            {
                awoken = true;
                Messages.Call(this, "Awake");
                if (destroyed || !go.activeInHierarchy) return;
            }
            if (enabled && !enabledCalled)
            {
                enabledCalled = true;
                Messages.Call(this, "OnEnable");
            }
        }

        internal void OnBecameInactive()
        {
            if (enabledCalled)
            {
                enabledCalled = false;
                Messages.Call(this, "OnDisable");
            }
            StopAllCoroutines();
        }

        internal void EnabledChanged()
        {
            if (go == null || go.isAsset || destroyed || !awoken || !go.activeInHierarchy) return;
            if (enabled && !enabledCalled) { enabledCalled = true; Messages.Call(this, "OnEnable"); }
            else if (!enabled && enabledCalled) { enabledCalled = false; Messages.Call(this, "OnDisable"); }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (enabledCalled) { enabledCalled = false; Messages.Call(this, "OnDisable"); }
            if (awoken) Messages.Call(this, "OnDestroy");
            StopAllCoroutines();
            CancelInvoke();
            EngineLoop.behaviours.Remove(this);
            base.DestroyNow();
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) { return StartCo(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var e = Messages.Invoke(this, m, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            return e == null ? null : StartCo(e, methodName);
        }
        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        Coroutine StartCo(IEnumerator routine, string methodName)
        {
            // A null routine returns null here with no error; Unity's StartCoroutine throws a
            // NullReferenceException for a null routine.
            if (routine == null) return null;
            if (destroyed || go == null || !go.activeInHierarchy || go.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (go != null ? go.name : "") + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in EngineLoop.coroutines.ToArray()) if (c.owner == this && c.methodName == methodName) c.done = true;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in EngineLoop.coroutines.ToArray()) if (c.owner == this && c.routine == routine) c.done = true;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.coroutines.ToArray()) if (c.owner == this) c.done = true;
        }

        // ---- Invoke ----
        public void Invoke(string methodName, float time) { EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, name = methodName, at = Time.time + time, rate = -1 }); }
        /// <summary>
        /// This stub accepts any repeatRate, unlike Unity, which throws a UnityException for a
        /// small positive rate not above 0.00001. A rate at or below zero calls the method once,
        /// because EngineLoop drops an invocation whose rate is not positive after running it. A
        /// tiny positive rate reruns the method on every frame.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, name = methodName, at = Time.time + time, rate = repeatRate }); }
        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.owner == this && i.name == methodName); }
        public bool IsInvoking() { return EngineLoop.invokes.Any(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return EngineLoop.invokes.Any(i => i.owner == this && i.name == methodName); }
    }
}
