// Stand-in for the Unity engine: UnityEngine.UI.Image (sprite; SetNativeSize sizes the rect from
// the sprite like Unity).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        // Sprite pixels per canvas reference unit.
        float pixelsPerUnit
        {
            get
            {
                var c = canvas;
                return m_Sprite.pixelsPerUnit / (c != null ? c.referencePixelsPerUnit : 100f);
            }
        }

        public override void SetNativeSize()
        {
            var rt = rectTransform;
            if (m_Sprite == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(m_Sprite.rect.width / pixelsPerUnit, m_Sprite.rect.height / pixelsPerUnit);
        }
    }
}
