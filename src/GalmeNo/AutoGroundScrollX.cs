/*
 * Moves this object left at scrollSpeed units per second and moves it back 6 units whenever x
 * drops below -6.
 */
using UnityEngine;

namespace GalmeNo {
	/// <summary>
	/// UI用
	/// </summary>
	public class AutoGroundScrollX : MonoBehaviour {
		public float scrollSpeed = 20;

		void Update() {
			Vector3 position = transform.position;
			position.x -= scrollSpeed * Time.deltaTime;

			// ずれてしまうので、余分に戻す
			if(position.x < -6) {
				position.x += 6;
			}

			transform.position = position;
		}
	}
}
