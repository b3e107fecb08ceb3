/*
 * Scrolls a ParallaxScrollX without moving it by adding scrollSpeed times deltaTime to an offset
 * each frame and passing that offset to SetOffsetX.
 */
using UnityEngine;

namespace GalmeNo {
	[RequireComponent (typeof (ParallaxScrollX))]
	public class AutoParallaxScrollX : MonoBehaviour {
		private ParallaxScrollX scroll;
		private float offset;
		public float scrollSpeed = 20;


		void Awake() {
			scroll = GetComponent<ParallaxScrollX> ();
		}

		void Update() {
			offset += scrollSpeed * Time.deltaTime;
			scroll.SetOffsetX (offset);
		}
	}
}
