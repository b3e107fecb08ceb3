// Stand-in for the Unity engine: finds and calls script messages (Awake, Update, ...) by name, like Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        // Methods named `name` with 0 or 1 parameter on the script type (most derived first).
        static MethodInfo[] Candidates(Type type, string name)
        {
            var key = (type, name);
            MethodInfo[] res;
            lock (cache)
            {
                if (cache.TryGetValue(key, out res)) return res;
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(Flags))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
                res = cache[key] = list.ToArray();
            }
            return res;
        }

        public static MethodInfo Find(Type type, string name, object value)
        {
            MethodInfo zero = null, one = null;
            foreach (var m in Candidates(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; }
                else if (one == null && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
            }
            return value != null ? one ?? zero : zero ?? one;
        }

        public static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        // Calls a lifecycle message without argument; an IEnumerator message runs as a coroutine.
        public static void Call(MonoBehaviour target, string name)
        {
            MethodInfo m = null;
            foreach (var c in Candidates(target.GetType(), name)) if (c.GetParameters().Length == 0) { m = c; break; }
            if (m == null) return;
            var r = Invoke(target, m, null);
            if (r is IEnumerator e && target && target.gameObject.activeInHierarchy) target.StartCoroutine(e);
        }

        public static void Call(MonoBehaviour target, string name, object arg)
        {
            var m = Find(target.GetType(), name, arg);
            if (m == null) return;
            var r = Invoke(target, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            if (r is IEnumerator e && target && target.gameObject.activeInHierarchy) target.StartCoroutine(e);
        }

        public static bool Has(Type type, string name)
        {
            foreach (var c in Candidates(type, name)) if (c.GetParameters().Length == 0) return true;
            return false;
        }
    }
}
