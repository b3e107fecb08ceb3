using UnityEngine;

/// <summary>
/// Mouse input: the left button held counts as a touch at the pointer.
/// </summary>
public class TouchMOUSE: ITouch {
	bool ITouch.IsTouch(out Vector2 position) {
		position = Input.GetMouseButton(0) ? (Vector2)Input.mousePosition : Vector2.zero;
		return Input.GetMouseButton(0);
	}
}
