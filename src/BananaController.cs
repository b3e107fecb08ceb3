/*
 * Throws a pooled banana forward from wherever it is enabled, lets it fall until it touches
 * ground, then parks it there as a hazard that hurts only the local player. Update resolves the
 * camera, then applies the throw velocity on the first frame after each enable. OnEnable clears
 * the flags and restores gravity, so a reused instance is thrown again. Both trigger handlers run
 * the same steps, so an overlap that already exists when the banana lands still counts. The banana
 * switches itself off after hitting the player or once it is 100 units behind the camera.
 */
using UnityEngine;

public class BananaController : MonoBehaviour {
	public Vector2 throwForce = new Vector2(80.0f, 30.0f);
	public float throwForceBlur = 10.0f;

	private bool innerAwake = false;
	private bool initialized = false;
	private bool isGrounded = false;

	private BattleCameraController runCamera;

	private float defaultGravityScale;

	void Awake () {
		// Captured once, before any landing sets gravity to zero, so OnEnable can restore the
		// prefab's value.
		this.defaultGravityScale = base.GetComponent<Rigidbody2D> ().gravityScale;
	}

	void OnEnable () {
		this.isGrounded = false;
		this.initialized = false;
		base.GetComponent<Rigidbody2D> ().gravityScale = this.defaultGravityScale;
	}

	void Update () {
		if (!this.innerAwake) {
			this.InnerAwake ();
		}

		if (!this.initialized) {
			this.Initialized ();
		}

		// For example, with the camera at x 300 and the banana at x 199 the difference is -101, so
		// the banana is deactivated.
		if ((base.transform.position.x - runCamera.transform.position.x) < -100.0f) {
			base.gameObject.SetActive (false);
		}
	}

	private void InnerAwake () {
		this.runCamera = RefCache.Get<BattleCameraController> ("CameraController");
		if (!this.runCamera) {
			return;
		}

		this.innerAwake = true;
	}

	private void Initialized () {
		// Adds a random offset up to throwForceBlur long; with the defaults the x speed falls
		// between 70 and 90.
		var force = Random.insideUnitCircle * this.throwForceBlur;
		base.GetComponent<Rigidbody2D>().velocity = force + this.throwForce;

		this.initialized = true;
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (!this.innerAwake) {
			return;
		}

		if (!this.initialized) {
			return;
		}

		// Landing freezes the banana with no gravity and no velocity, so it stays put until
		// deactivated. A landing frame never also deals damage.
		if (other.tag == "Ground" && !this.isGrounded) {
			base.GetComponent<Rigidbody2D> ().gravityScale = 0.0f;
			base.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			this.isGrounded = true;
			return;
		}

		if (!this.isGrounded) {
			return;
		}

		if (!other.tag.Equals ("Player")) {
			return;
		}

		var player = other.GetComponent<BattlePlayerController>();

		if (!player.isMyPlayer) {
			return;
		}

		player.BananaDamage ();

		base.gameObject.SetActive (false);
	}

	void OnTriggerStay2D (Collider2D other) {
		if (!this.innerAwake) {
			return;
		}

		if (!this.initialized) {
			return;
		}

		if (other.tag == "Ground" && !this.isGrounded) {
			base.GetComponent<Rigidbody2D> ().gravityScale = 0.0f;
			base.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			this.isGrounded = true;
			return;
		}

		if (!this.isGrounded) {
			return;
		}

		if (!other.tag.Equals ("Player")) {
			return;
		}

		var player = other.GetComponent<BattlePlayerController>();

		if (!player.isMyPlayer) {
			return;
		}

		player.BananaDamage ();

		base.gameObject.SetActive (false);
	}
}
