// Stand-in for the Unity engine: Camera (viewport state and orthographic screen/world conversion; nothing is rendered).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera, on an active object, tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera))) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;

        // Normalized viewport rectangle (0..1 of the screen).
        public Rect rect { get { return m_Rect; } set { m_Rect = value; } }

        public Rect pixelRect
        {
            get { return new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height); }
            set
            {
                float w = Screen.width, h = Screen.height;
                m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        /// <summary>
        /// This is read-only and always width over height of pixelRect; Unity also lets code set
        /// aspect.
        /// </summary>
        public float aspect { get { var p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; } }

        // The view spans orthographicSize world units from the middle to the top of pixelRect.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Every camera is mapped as orthographic here. Unity projects through the field of
            // view for a perspective camera, so results differ for one.
            var p = pixelRect;
            float unit = p.height > 0f ? orthographicSize / (p.height / 2f) : 0f;
            var local = new Vector3((position.x - p.x - p.width / 2f) * unit, (position.y - p.y - p.height / 2f) * unit, position.z);
            var t = transform;
            return t != null ? t.position + t.rotation * local : local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var t = transform;
            var local = t != null ? Quaternion.Inverse(t.rotation) * (position - t.position) : position;
            var p = pixelRect;
            float px = orthographicSize > 0f ? (p.height / 2f) / orthographicSize : 0f;
            return new Vector3(p.x + p.width / 2f + local.x * px, p.y + p.height / 2f + local.y * px, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var t = transform;
            var forward = t != null ? t.rotation * Vector3.forward : Vector3.forward;
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), forward);
        }
    }
}
