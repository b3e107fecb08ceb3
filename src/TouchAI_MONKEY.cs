/*
 * Random input source that reports a touch at the zero position whenever
 * Util.TrueOrFalse(0.03125f) returns true.
 */
using UnityEngine;

public class TouchAI_MONKEY: ITouch {
	bool ITouch.IsTouch(out Vector2 position) {
		position = Vector2.zero;
        return Util.TrueOrFalse(0.03125f);
	}
}
