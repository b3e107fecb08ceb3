// Stand-in for NGUI's UIRect: the base of widgets and panels (alpha, the parent rect, the UIRoot above).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// The nearest UIRect above this one, or null.
	public UIRect parent
	{
		get { return transform.parent != null ? FindInParents<UIRect>(transform.parent) : null; }
	}

	// The UIRoot this rect sits under, or null.
	public UIRoot root
	{
		get { return FindInParents<UIRoot>(transform); }
	}

	internal static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent) {
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}
}
