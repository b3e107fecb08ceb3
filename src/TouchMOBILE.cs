using UnityEngine;

/// <summary>
/// Reports the first touch as held while its phase is Began, Moved or Stationary and returns its
/// screen position; any other phase, or no touch, gives false at zero.
/// </summary>
public class TouchMOBILE : ITouch {
	bool ITouch.IsTouch(out Vector2 position) {
		if (Input.touchCount > 0) {
			Touch t = Input.GetTouch(0);
			switch(t.phase) {
			case TouchPhase.Began:
			case TouchPhase.Stationary:
			case TouchPhase.Moved:
				position = t.position;
				return true;
			default:
				break;
			}
		}
		position = Vector2.zero;
		return false;
	}
}
