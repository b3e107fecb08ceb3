/*
 * Plays the sprites on the attached Image at fps frames per second, restarting on enable and
 * hiding the image on disable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELSARIA
{
	[RequireComponent(typeof(Image))]
	public class UWSpriteAnimation : MonoBehaviour
	{
		public Sprite[] sprites;
		public int fps = 30;
		public bool isLoop = false;

		Image image;
		int showIndex = -1;
		float elapsedTime;

		void Awake ()
		{
			image = GetComponent<Image> ();
		}

		void OnEnable ()
		{
			if (image == null) {
				image = GetComponent<Image> ();
			}

			showIndex = -1;
			elapsedTime = 0;
			image.sprite = sprites [0];
			image.enabled = true;
		}

		void OnDisable ()
		{
			image.enabled = false;
		}

		void Update ()
		{
			// The index uses the time before this frame's delta is added, so the first Update
			// shows frame 0; at fps 30 and 0.1 s, the index is 3.
			int index = Mathf.FloorToInt (fps * elapsedTime);
			elapsedTime += Time.deltaTime;

			if (isLoop) {
				index %= sprites.Length;
			}
         
			if (index < sprites.Length) {
				if (showIndex != index) {
					showIndex = index;
					image.sprite = sprites [showIndex];
				}
			} else {
				// Past the last frame without looping, disabling this component hides the image
				// through OnDisable.
				enabled = false;
			}
		}
	}
}
