// Stand-in for NGUI's UIWidget: keeps colour, alpha, depth and size; sizes the BoxCollider on request.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public bool autoResizeBoxCollider;

	int mWidth = 100;
	int mHeight = 100;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public virtual int width
	{
		get { return mWidth; }
		set { mWidth = value; if (autoResizeBoxCollider) ResizeCollider(); }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { mHeight = value; if (autoResizeBoxCollider) ResizeCollider(); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
		if (autoResizeBoxCollider) ResizeCollider();
	}

	// Fits the BoxCollider on this object to the widget's rectangle (centred pivot).
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		box.center = Vector3.zero;
		box.size = new Vector3(width, height, box.size.z);
	}
}
