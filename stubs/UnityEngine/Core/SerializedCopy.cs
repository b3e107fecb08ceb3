// Stand-in for the Unity engine: the field copy done by Instantiate. Like Unity, script classes get their
// serialized fields (public or [SerializeField]) copied, engine classes all their state; lists, arrays and
// [Serializable] classes are copied, not shared; references into the copied hierarchy point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class SerializedCopy
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        public static void CopyComponents(Dictionary<Object, Object> map)
        {
            foreach (var kv in new List<KeyValuePair<Object, Object>>(map))
            {
                if (!(kv.Key is Component src) || kv.Key is Transform) continue;
                var dst = (Component)kv.Value;
                CopyFields(src, dst, src.GetType(), map, 0);
                if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
            }
        }

        static bool Core(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour); }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(object) && !Core(t); t = t.BaseType)
            {
                bool all = t.Assembly == engine;
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsLiteral) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!all && !(f.IsPublic && !f.IsNotSerialized && !f.IsInitOnly || f.IsDefined(typeof(SerializeField), false)) || !all && !Serializable(f.FieldType)) continue;
                    object v = f.GetValue(src);
                    if (TryCopy(v, map, depth, all, out object copy)) f.SetValue(dst, copy);
                }
            }
        }

        // The field types Unity serializes in a script.
        static bool Serializable(Type t)
        {
            // Arrays or lists nested inside arrays or lists count as serializable here, but Unity
            // does not serialize them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            return !t.IsInterface && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static bool TryCopy(object v, Dictionary<Object, Object> map, int depth, bool engineOwned, out object copy)
        {
            copy = v;
            // A null list, array or [Serializable] field stays null in the copy; Unity's
            // serializer gives such a field a new, empty value.
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Delegate) return false;   // runtime listeners are not copied, as in Unity
            if (v is Object o) { if (map.TryGetValue(o, out Object r)) copy = r; return true; }
            // Nesting is cut off after eight levels here, leaving deeper fields uncopied, while
            // Unity's serializer stops at ten.
            if (depth > 7) return false;
            var type = v.GetType();
            if (v is Array arr)
            {
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) if (TryCopy(arr.GetValue(i), map, depth + 1, engineOwned, out object e)) na.SetValue(e, i);
                copy = na;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) if (TryCopy(item, map, depth + 1, engineOwned, out object e)) nl.Add(e);
                copy = nl;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly || type.Assembly == engine)
            {
                var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : FormatterServices.GetUninitializedObject(type);
                CopyFields(v, n, type, map, depth + 1);
                copy = n;
                return true;
            }
            if (engineOwned) return true;   // other engine state (e.g. a Dictionary) is shared as is
            return false;
        }
    }
}
