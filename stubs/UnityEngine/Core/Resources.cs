// Stand-in for the Unity engine: Resources. Assets that are not in the project load as blank placeholders
// of the asked type; ScriptableObjects are filled from Resources/<path>.json next to the program when it exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, GuessType(path)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object o) && o) return o;
            return cache[key] = Placeholders.Make(systemTypeInstance, LastSegment(path), JsonFile(path));
        }

        public static T[] LoadAll<T>(string path) where T : Object { return new[] { Load<T>(path) }; }
        public static Object[] LoadAll(string path) { return new[] { Load(path) }; }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return new[] { Load(path, systemTypeInstance) }; }

        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { result = Load(path) }; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { result = Load<T>(path) }; }
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { result = Load(path, type) }; }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var k in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) cache.Remove(k);
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        // The non-generic Load names no type: sprite folders give a Sprite, everything else a prefab.
        static Type GuessType(string path)
        {
            if (path.IndexOf("Sprite", StringComparison.OrdinalIgnoreCase) >= 0) return typeof(Sprite);
            if (path.IndexOf("Texture", StringComparison.OrdinalIgnoreCase) >= 0) return typeof(Texture2D);
            return typeof(GameObject);
        }

        internal static string LastSegment(string path)
        {
            var p = path.TrimEnd('/');
            int i = p.LastIndexOf('/');
            return i < 0 ? p : p.Substring(i + 1);
        }

        static string JsonFile(string path)
        {
            var f = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"), path + ".json");
            return File.Exists(f) ? f : null;
        }
    }

    internal static class Placeholders
    {
        // A blank asset of type t named `name`; a ScriptableObject is filled from jsonFile when given.
        public static Object Make(Type t, string name, string jsonFile = null)
        {
            if (t == typeof(GameObject) || t == typeof(Object)) return new GameObject(name, true) { placeholder = true };
            if (typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name, true) { placeholder = true };
                return t == typeof(Transform) ? go.transform : go.AddComponent(t);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                var so = ScriptableObject.CreateInstance(t);
                so.name = name;
                if (jsonFile != null)
                {
                    try { JsonConvert.PopulateObject(File.ReadAllText(jsonFile), so); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return so;
            }
            // A blank sprite is a sprite of a blank texture, as imported art always has one.
            var o = t == typeof(Sprite) ? Sprite.Create(new Texture2D(), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f))
                : t.IsAbstract ? null : (Object)Activator.CreateInstance(t, true);
            if (o == null) return null;
            o.name = name;
            return o;
        }
    }
}
