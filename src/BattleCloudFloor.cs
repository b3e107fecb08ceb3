/*
 * Makes a cloud a one-way platform for each player. While a non-dashing player overlaps the
 * cloud's trigger, the height of the player's GroundCheck decides whether the player collides with
 * the cloud. InnerAwake sets up the solid child floor and retries each frame until the child, its
 * collider and the camera are all found.
 */
using UnityEngine;

public class BattleCloudFloor : MonoBehaviour {
	private bool innerAwaked = false;

	private Transform playerFloor;
	private Transform playerGround;
	private BoxCollider2D floorCollider;

	private BattleCameraController runCamera;
	private BattlePlayerController player;

	void Update () {
		if (!this.innerAwaked) {
			this.InnerAwake ();
		}
	}

	void OnTriggerStay2D (Collider2D other) {
		if (!this.innerAwaked) {
			return;
		}

		
		if (other.tag != "Player") {
			return;
		}

		player = other.GetComponent<BattlePlayerController> ();
		if (this.player.isDashMode) {
			return;
		}

		playerGround = player.transform.Find ("GroundCheck");
		// With the cloud at y 5, a GroundCheck at 4.4 counts as under it (4.4 < 4.5), so collision
		// is turned off; at 4.6 collision is turned on.
		if (this.UnderTheCloud ()) {
			player.SetCloudConfrict (false);
		} else {
			player.SetCloudConfrict (true);
		}
	}

	private void InnerAwake () {
		this.playerFloor = this.playerFloor ? this.playerFloor : base.transform.Find ("InvisibleFloor[Player]");
		if (!this.playerFloor) {
			return;
		}

		this.floorCollider = this.floorCollider ? this.floorCollider : this.playerFloor.GetComponent<BoxCollider2D> ();
		if (!this.floorCollider) {
			return;
		}

		this.runCamera = this.runCamera ? this.runCamera : RefCache.Get<BattleCameraController> ("CameraController");
		if (!this.runCamera) {
			return;
		}

		// Turns the child collider into a solid surface.
		this.floorCollider.isTrigger = false;

		this.innerAwaked = true;
	}

	private bool OverTheCloud () {
		return this.playerGround.position.y > base.transform.position.y;
	}

	private bool UnderTheCloud () {
		return this.playerGround.position.y < base.transform.position.y-0.5f;
	}
}
