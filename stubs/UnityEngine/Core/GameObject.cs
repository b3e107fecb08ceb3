// Stand-in for the Unity engine: GameObject (components, active state, tags, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keepOnLoad;
        internal bool placeholder;   // the Player's scene-file emulation: see EngineLoop.MarkPlaceholder
        internal HashSet<Type> lacks;   // components a placeholder does not hold: see EngineLoop.MarkLacking
        bool dying;
        static readonly List<Type> adding = new List<Type>();
        bool active = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset, bool rect = false)
        {
            this.name = name;
            isAsset = asset;
            tr = rect ? new RectTransform() : new Transform();
            tr.gameObject = this;
            components.Add(tr);
            if (!asset) live.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and reports an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored here. Unity rejects a tag that is not defined in the project's tag
        /// list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) { return tag == t; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == active || destroyed) return;
            bool before = activeInHierarchy;
            active = value;
            if (activeInHierarchy != before) ActivationChanged(!before);
        }

        // Called after this object's activeInHierarchy flipped (and for a subtree that moved).
        internal void ActivationChanged(bool nowActive)
        {
            if (isAsset) return;
            var list = new List<GameObject>();
            Collect(list, true);
            if (nowActive)
            {
                foreach (var go in list)
                    if (go.activeInHierarchy && !go.destroyed)
                        foreach (var c in go.components.ToArray()) (c as MonoBehaviour)?.OnBecameActive();
            }
            else
            {
                foreach (var go in list)
                    foreach (var c in go.components.ToArray()) (c as MonoBehaviour)?.OnBecameInactive();
            }
        }

        internal void Collect(List<GameObject> list, bool includeInactive)
        {
            if (!includeInactive && !active) return;
            list.Add(this);
            foreach (var ch in tr.children.ToArray()) ch.gameObject.Collect(list, includeInactive);
        }

        // Awake/OnEnable for a freshly built hierarchy (Instantiate).
        internal void ActivateNew()
        {
            if (activeInHierarchy) ActivationChanged(true);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            if (type == typeof(RectTransform)) return MakeRect();
            adding.Add(type);   // components that require each other are added once
            try
            {
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (req != null && !req.IsAbstract && !adding.Exists(req.IsAssignableFrom) && FindComponent(req) == null) AddComponent(req);
            }
            finally { adding.RemoveAt(adding.Count - 1); }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && FindComponent(type) != null)
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            if (placeholder) EngineLoop.PlaceholderFill?.Invoke(c);   // the Player's scene-file emulation
            if (!isAsset && activeInHierarchy) (c as MonoBehaviour)?.OnBecameActive();
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (!isAsset && c is MonoBehaviour mb) EngineLoop.behaviours.Add(mb);
        }

        RectTransform MakeRect()
        {
            if (tr is RectTransform rt) return rt;
            rt = new RectTransform { gameObject = this };
            rt.CopyFrom(tr);
            rt.TakePlace(tr);
            components[0] = rt;
            tr = rt;
            return rt;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            var found = FindComponent(type);
            // The Player's scene-file emulation: a placeholder holds whatever concrete component is asked of it.
            if (found == null && placeholder && !destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters && (lacks == null || !lacks.Contains(type)))
                found = AddComponent(type);
            return found;
        }
        Component FindComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var gos = new List<GameObject>();
            if (includeInactive || activeInHierarchy || isAsset) Collect(gos, includeInactive);
            return gos.SelectMany(g => g.GetComponents(type)).ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type) { return GetComponentsInParent(type, false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var res = new List<Component>();
            for (var t = tr; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) res.AddRange(t.gameObject.GetComponents(type));
            return res.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            var gos = new List<GameObject>();
            Collect(gos, false);
            bool any = false;
            foreach (var g in gos) any |= g.Deliver(methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = tr; t != null; t = t.parent) any |= t.gameObject.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        bool Deliver(string methodName, object value)
        {
            bool any = false;
            foreach (var c in components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                var m = Messages.Find(mb.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                Messages.Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return any;
        }

        // ---- static find ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int i = path.IndexOf('/');
                string rootName = i < 0 ? path : path.Substring(0, i);
                // A leading '/' anchors the path at a root; otherwise, as in Unity, it may start at any object.
                bool anchored = name.StartsWith("/");
                foreach (var go in live.ToArray())
                {
                    if (anchored && go.tr.parent != null || go.name != rootName || !go.activeInHierarchy) continue;
                    var t = i < 0 ? go.tr : go.tr.Find(path.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in live.ToArray())
                if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub. Unity throws instead.
            return live.Where(go => !go.destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
        }

        // ---- clone / destroy ----
        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false, tr is RectTransform) { tag = tag, layer = layer, active = active, placeholder = placeholder, lacks = lacks };
            map[this] = copy;
            map[tr] = copy.tr;
            copy.tr.CopyFrom(tr);
            foreach (var c in components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachComponent(cc);
                map[c] = cc;
            }
            foreach (var ch in tr.children)
            {
                var chCopy = ch.gameObject.CloneHierarchy(map);
                chCopy.tr.parentT = copy.tr;
                copy.tr.children.Add(chCopy.tr);
            }
            return copy;
        }

        internal override void DestroyNow()
        {
            if (destroyed || dying) return;
            dying = true;
            if (!isAsset && activeInHierarchy) ActivationChanged(false);
            foreach (var ch in tr.children.ToArray()) ch.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) if (c != tr) c.DestroyNow();
            tr.SetParentRaw(null);
            tr.destroyed = true;
            destroyed = true;
            live.Remove(this);
        }
    }
}
