// Stand-in for the Unity engine: Renderer, SpriteRenderer and Mesh
// (they keep what callers set and give it back; nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Shared;
        bool instanced;
        bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial { get { return m_Shared; } set { m_Shared = value; instanced = false; } }

        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    m_Shared = m_Shared != null ? new Material(m_Shared) : new Material(Shader.Find("Sprites/Default"));
                    instanced = true;
                }
                return m_Shared;
            }
            set { m_Shared = value; instanced = true; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    // Only passed to IMeshModifier.ModifyMesh(Mesh); no mesh is built.
    public sealed class Mesh : Object
    {
        public Mesh() { }
    }
}
