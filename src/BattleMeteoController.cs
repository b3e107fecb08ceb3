/*
 * Moves a meteor at a fixed horizontal speed along a locked height until it falls 27 units behind
 * the camera. Initialize retries every frame until the camera, the player and an initialized scene
 * are all found. Only then do FixedUpdate's speed lock and Update's height lock and despawn check
 * start running.
 */
using UnityEngine;

public class BattleMeteoController : MonoBehaviour {
	public float velocityX = -10.0f;
	private bool initialized = false;

	private float positionY = 0.0f;
	private BattleSceneController scene;
	private BattleCameraController battleCamera;
	private BattlePlayerController player;

	void OnEnable () {
		this.initialized = false;
	}

	void OnDisable () {
		if (base.gameObject.activeSelf) {
			base.gameObject.SetActive (false);
		}
	}

	void Update () {
		if (!this.initialized) {
			this.Initialize ();
		} else {
			// Pins y to the recorded height every frame, so gravity and collisions cannot move the
			// meteor vertically.
			if (base.transform.position.y != this.positionY) {
				var position = base.transform.position;
				position.y = positionY;
				base.transform.position = position;
			}

			float currentCameraPosX = this.battleCamera.transform.position.x;
			// For example, a camera at x 50 deactivates a meteor at x 22.
			if (currentCameraPosX - 27.0f > base.transform.position.x) {
				base.gameObject.SetActive (false);
			}
		}
	}

	void FixedUpdate () {
		if (!this.initialized) {
			return;
		}

		if (base.GetComponent<Rigidbody2D> ().velocity.x != velocityX) {
			var velocity = base.GetComponent<Rigidbody2D> ().velocity;
			velocity.x = this.velocityX;
			base.GetComponent<Rigidbody2D> ().velocity = velocity;
		}
	}

	private void Initialize () {
		// Taken again on every attempt, so the locked height is where the meteor sits when
		// initialization finally succeeds.
		this.positionY = base.transform.position.y;

		this.battleCamera = this.battleCamera ?? RefCache.Get<BattleCameraController> ("CameraController");
		if (!this.battleCamera) {
			return;
		}

		this.player = this.player ?? RefCache.Get<BattlePlayerController> ("PlayerController");
		if (!this.player) {
			return;
		}

		this.scene = this.scene ?? RefCache.Get<BattleSceneController> ("BattleSceneController");
		if (!this.scene) {
			return;
		}

		if (!this.scene.initialized) {
			return;
		}

		// Turns off collisions between this meteor's layer and layers Battle1 to Battle4, except
		// the local player's slot. This is a global layer-pair setting, so it affects every object
		// on those layers.
		for (int i = 1; i <= 4; i++) {
			if (i == this.player.slot) {
				continue;
			}
			Physics2D.IgnoreLayerCollision (base.gameObject.layer, LayerMask.NameToLayer (string.Format("Battle{0}", i)), true);
		}

		if (this.scene.gameModeType == BattleSetting.GameMode.Practice) {
			AudioPlayer.PlaySE ("Flying");
		}


		this.initialized = true;
	}
}
