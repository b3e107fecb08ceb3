/*
 * Switches the UIRoot on the same object to fixed-size scaling and sets its manualHeight so the
 * full manualWidth stays visible on narrower screens; it runs in Awake and Start, and also in edit
 * mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour {

	public int manualWidth;
	public int manualHeight;

	UIRoot uiRoot
	{
		get
		{
			return gameObject.GetComponent<UIRoot>();
		}
	}

	/// <summary>
	/// Screen pixels per UI unit vertically, or 1 when there is no UIRoot.
	/// </summary>
	public float ratio
	{
		get
		{
			if (uiRoot == null)
				return 1;

			return ((float)Screen.height / (float)uiRoot.manualHeight);
		}
	}

	void Awake()
	{
		AdjustRootScale();
	}

	void Start()
	{
		AdjustRootScale();
	}

	void AdjustRootScale()
	{
		if (uiRoot == null)
			return;
		if (manualWidth <= 0)
			return;
		if (manualHeight <= 0)
			return;

		uiRoot.scalingStyle = UIRoot.Scaling.FixedSize;

		float screenRatio = (float)Screen.width / (float)Screen.height;
		float resRatio = (float)manualWidth / (float)manualHeight;
		// Wider screens keep manualHeight, while narrower ones raise it. With a 640x960 design on
		// a 640x1136 screen, 640*1136/640 gives 1136; the arithmetic is integer, so the result is
		// truncated.
		if (screenRatio >= resRatio) {
			uiRoot.manualHeight = manualHeight;
		} else {
			uiRoot.manualHeight = (int)(manualWidth * Screen.height / Screen.width);
		}
	}
}
