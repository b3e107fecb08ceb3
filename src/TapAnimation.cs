/*
 * Moves the object's local position between topPosition and buttomPosition with Slerp, completing
 * one down-and-up cycle per second of unscaled real time, so it keeps moving while the game is
 * paused.
 */
using UnityEngine;

public class TapAnimation : MonoBehaviour {

	public Vector3 topPosition = new Vector3(10, -0.5f, 10);
	public Vector3 buttomPosition = new Vector3(10, -2, 10);
	
	void Update () {
		transform.localPosition = Vector3.Slerp (topPosition, buttomPosition , Mathf.PingPong (Time.realtimeSinceStartup, .5f) * 2);
	}
	
}
