// Stand-in for NGUI's UIScrollView: the scroll view moves its own transform and moves the panel's
// clipOffset the other way. bounds are those of the widgets below it, in its own space. A drag ends
// with Press(false), which calls onDragFinished.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;

	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	void Awake()
	{
		mStartPosition = transform.localPosition;
		UIPanel p = panel;
		if (p != null) mStartClipOffset = p.clipOffset;
	}

	public Bounds bounds
	{
		get {
			Bounds b = new Bounds();
			bool any = false;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
				Vector3 centre = Vector3.zero;
				Vector3 size = new Vector3(w.width, w.height, 0f);
				for (Transform t = w.transform; t != null && t != transform; t = t.parent) {
					centre = Vector3.Scale(centre, t.localScale) + t.localPosition;
					size = Vector3.Scale(size, t.localScale);
				}
				if (any) {
					b.Encapsulate(new Bounds(centre, size));
				} else {
					b = new Bounds(centre, size);
					any = true;
				}
			}
			return b;
		}
	}

	// Moves the content back to where it was at the start.
	public void ResetPosition()
	{
		transform.localPosition = mStartPosition;
		UIPanel p = panel;
		if (p != null) p.clipOffset = mStartClipOffset;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	public void Press(bool pressed)
	{
		if (!pressed && onDragFinished != null) onDragFinished();
	}
}
