// Stand-in for the Unity engine: Material and Shader (named properties kept as plain state).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public Shader() { }

        // Shaders are built into the player; any name finds one.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            // Unity returns null for a shader name it cannot find; this stub instead creates and
            // caches one per name.
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        internal static string IdToName(int id)
        {
            // An id not handed out by PropertyToID becomes "#" plus its number, so a value set
            // that way is never found by name. Unity keys properties by id alone.
            foreach (var kv in ids) if (kv.Value == id) return kv.Key;
            return "#" + id;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        int m_RenderQueue = -1;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            props = new Dictionary<string, object>(source.props);
            m_RenderQueue = source.m_RenderQueue;
            name = source.name;
        }

        public Shader shader { get; set; }

        // -1 (the default) means the shader's queue, 2000 (geometry) here.
        public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; } set { m_RenderQueue = value; } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { object v; return props.TryGetValue("_Color", out v) ? (Color)v : Color.white; } set { props["_Color"] = value; } }

        public void SetTexture(string name, Texture value) { props[name] = value; }
        public Texture GetTexture(string name) { object v; return props.TryGetValue(name, out v) ? v as Texture : null; }

        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public void SetVector(int nameID, Vector4 value) { SetVector(Shader.IdToName(nameID), value); }
    }
}
