/*
 * Letterboxes the camera to the source aspect ratio by resizing its pixel rectangle in Awake,
 * keeps the camera disabled until the third Update, and then removes this component.
 */
using UnityEngine;

public class CameraScaleController : MonoBehaviour {
	public int sourceWidth = 1136;
	public int sourceHeight = 640;

	Camera cameraComponent;

	int frameCount;


	void Awake () {
		cameraComponent = GetComponent<Camera>();
		cameraComponent.enabled = false;
		AdjustCameraSettings();
	}

	void Update () {
		if ( ++frameCount > 2 ) {
			cameraComponent.enabled = true;
			Destroy( this );
		}
	}



	void AdjustCameraSettings () {
		float deviceAspect = (float)Screen.width / (float)Screen.height;
		float sourceAspect = (float)sourceWidth / (float)sourceHeight;

		// A wider source fits the screen width, otherwise the height. E.g. 1136x640 on a 1920x1080
		// screen (1.775 < 1.778) gives a centred rect of 1917x1080, because the integer division
		// truncates.
		if ( sourceAspect > deviceAspect ) {
			AdjustCameraSettingsBasedOnTheWidth();
		} else {
			AdjustCameraSettingsBasedOnTheHeight();
		}
	}

	void AdjustCameraSettingsBasedOnTheWidth () {
		var pixelRect = cameraComponent.pixelRect;
		pixelRect.width = Screen.width;
		pixelRect.height = (float)( sourceHeight * Screen.width / sourceWidth );
		pixelRect.center = new Vector2( Screen.width / 2f, Screen.height / 2f );
		cameraComponent.pixelRect = pixelRect;
	}

	void AdjustCameraSettingsBasedOnTheHeight () {
		var pixelRect = cameraComponent.pixelRect;
		pixelRect.width = (float)( sourceWidth * Screen.height / sourceHeight );
		pixelRect.height = Screen.height;
		pixelRect.center = new Vector2( Screen.width / 2f, Screen.height / 2f );
		cameraComponent.pixelRect = pixelRect;
	}
}
