using UnityEngine;

/// <summary>
/// This class declares no members of its own.
/// </summary>
public class TouchMOUSE: ITouch {

}
