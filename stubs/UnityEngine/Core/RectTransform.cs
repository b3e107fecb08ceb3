// Stand-in for the Unity engine: RectTransform (uGUI layout rectangle, Unity's anchor math).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

        internal RectTransform() { }

        internal override void CopyExtra(Transform t)
        {
            if (t is RectTransform r) { aMin = r.aMin; aMax = r.aMax; piv = r.piv; size = r.size; }
        }

        /// <summary>
        /// Setting the pivot below only stores it and keeps localPosition, so with anchorMin
        /// different from anchorMax the anchoredPosition shifts; Unity keeps anchoredPosition and
        /// moves the rect instead.
        /// </summary>
        public Vector2 anchorMin { get { return aMin; } set { var p = anchoredPosition; aMin = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get { return aMax; } set { var p = anchoredPosition; aMax = value; anchoredPosition = p; } }
        public Vector2 pivot { get { return piv; } set { piv = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        Rect ParentRect { get { return parentT is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

        // Point in the parent's space that anchoredPosition is measured from.
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                return new Vector2(pr.x + pr.width * (aMin.x + (aMax.x - aMin.x) * piv.x),
                                   pr.y + pr.height * (aMin.y + (aMax.y - aMin.y) * piv.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; var l = localPosition; return new Vector2(l.x - r.x, l.y - r.y); }
            set { var r = AnchorReference; localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = size.x + (aMax.x - aMin.x) * pr.width, h = size.y + (aMax.y - aMin.y) * pr.height;
                return new Rect(-piv.x * w, -piv.y * h, w, h);
            }
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}
