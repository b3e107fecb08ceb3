// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent family. Listeners run in the order
// they were added; a listener added or removed during Invoke takes effect from the next Invoke.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners, as one delegate field so that Instantiate does not copy them (like Unity).
        Delegate listeners;

        protected void AddDelegate(Delegate call) { if (call != null) listeners = Delegate.Combine(listeners, call); }

        protected void RemoveDelegate(Delegate call)
        {
            if (call == null) return;
            while (listeners != null && Array.IndexOf(listeners.GetInvocationList(), call) >= 0) listeners = Delegate.Remove(listeners, call);
        }

        public void RemoveAllListeners() { listeners = null; }
        public int GetPersistentEventCount() { return 0; }

        protected void InvokeAll(Action<Delegate> call)
        {
            if (listeners == null) return;
            foreach (var d in listeners.GetInvocationList()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }
        public void Invoke() { InvokeAll(d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0) { InvokeAll(d => ((UnityAction<T0>)d)(arg0)); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveDelegate(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
    }
}
