/*
 * Shows a count as one sprite from countSprite, placed relative to the player. Setting count
 * redraws only when the value changes. Values 1 through the array length pick countSprite[value -
 * 1], and any other value hides the renderer. Active must run to position and show the object, and
 * Inactive hides it.
 */
using UnityEngine;

public class CountRenderer : MonoBehaviour {
		
	private SpriteRenderer spriteRenderer;
	public Sprite[] countSprite = new Sprite[3];

	private int renderingCount = -1;

	public int count {
		get {
			return renderingCount;
		}
		set {
			RenderingCount(value);
		}
	}

	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void Active() {

		CameraController cameraController	= RefCache.Get<CameraController>( "CameraController" ) ;
		PlayerController playerController	= RefCache.Get<PlayerController>( "PlayerController" ) ;

		// The position is the player minus the camera plus a fixed shift, with z zeroed and y held
		// at -9.25 or above.
		Vector3 offset = playerController.transform.position - cameraController.transform.position
						+ new Vector3( -60.5f, 3.0f, 0.0f );

		offset.z = 0;
		if ( offset.y < -9.25f ) {
			offset.y = -9.25f;
		}	

		transform.position = offset;
		gameObject.SetActive(true);
	}

	public void Inactive() {
		gameObject.SetActive(false);
	}

	private void RenderingCount(int value) {
		if(renderingCount == value)
			return;

		renderingCount = value;
		if(1 <= value && value <= countSprite.Length) {
			spriteRenderer.sprite = countSprite[value - 1];
			spriteRenderer.enabled = true;
		} else {
			spriteRenderer.enabled = false;
		}
	}
}
