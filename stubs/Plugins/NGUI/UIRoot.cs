// Stand-in for NGUI's UIRoot: the top of a UI; with FixedSize scaling the UI is manualHeight units
// high whatever the screen, so one screen pixel is manualHeight / Screen.height units.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling
	{
		PixelPerfect,
		FixedSize,
		FixedSizeOnMobiles,
	}

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;

	public float pixelSizeAdjustment
	{
		get {
			if (scalingStyle == Scaling.PixelPerfect || Screen.height <= 0) return 1f;
			return (float)manualHeight / Screen.height;
		}
	}
}
