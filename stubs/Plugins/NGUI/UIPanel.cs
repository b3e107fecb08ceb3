// Stand-in for NGUI's UIPanel: keeps alpha, depth and the clip region (baseClipRegion: centre x, y
// and size z, w; moved by clipOffset), and works out how far content must move to sit inside it.
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth;
	public Vector2 clipOffset;
	public Vector4 baseClipRegion;

	float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// The offset that brings the rectangle min..max inside the clip region: content larger than the
	// region is moved so that it covers it, smaller content so that it lies within it.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		float cx = baseClipRegion.x + clipOffset.x;
		float cy = baseClipRegion.y + clipOffset.y;
		return new Vector3(
			Constrain(min.x, max.x, cx - baseClipRegion.z * 0.5f, cx + baseClipRegion.z * 0.5f),
			Constrain(min.y, max.y, cy - baseClipRegion.w * 0.5f, cy + baseClipRegion.w * 0.5f),
			0f);
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		if (max - min > areaMax - areaMin) {
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
		} else {
			if (min < areaMin) return areaMin - min;
			if (max > areaMax) return areaMax - max;
		}
		return 0f;
	}
}
