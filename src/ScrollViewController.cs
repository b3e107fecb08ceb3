/*
 * Sets a static flag, read by other scripts, when a drag ends and the panel's constrain offset for
 * the scroll view's bounds has a y below -0.1.
 */
using UnityEngine;

public class ScrollViewController : MonoBehaviour
{
	private	UIPanel			uiPanel;
	private	UIScrollView	uIScrollView;

	public	static	bool	scrollEnd = false;
		
	void Awake()
	{
		uiPanel = GetComponent<UIPanel> ();
		uIScrollView = GetComponent<UIScrollView> ();

		this.uIScrollView.onDragFinished = new UIScrollView.OnDragFinished (OnScrollEnd);
	}

	public void OnScrollEnd()
	{
		Bounds bounds = this.uIScrollView.bounds;
		var constraint = this.uiPanel.CalculateConstrainOffset(bounds.min, bounds.max);
		// Offsets of 0.1 or less are ignored. The flag is never cleared here, so it stays true
		// until another script resets it.
		if (constraint.y < -0.1f && constraint.magnitude > 0.1f) {
			scrollEnd = true;
		}
	}
}
