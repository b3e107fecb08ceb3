/*
 * Makes the camera follow the player horizontally using a state machine that UpdateProxy drives
 * each frame. Construct gathers references one per frame, Wait holds still until the player
 * reaches the follow point, Run copies the player's horizontal speed onto the camera's rigidbody,
 * and Dead lets that speed decay. Other code reads the lag between player and camera through the
 * IsPlayerDelayed queries. The visual-effect region adds a bloom or vignette component chosen by
 * SetIFX and shows or hides it through the enableIFX flag, which StartFireMode and EndFireMode
 * set.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviourExtends {

	/// <summary>
	/// Horizontal distance the player is kept from the camera; the follow point is the camera's x
	/// plus this value.
	/// </summary>
	public float playerRelativePositionX;
	public Transform background { get; private set; }
	public FadeController fade { get; private set; }

	private enum State {
		Construct,
		Wait,
		Run,
		Dead,
	}
	private StateMachine<State> stateMachine;
	private float velocityX;
	private PlayerController player;
	private Rigidbody2D rigidbody2d;

	private void Awake () {
		stateMachine = new StateMachine<State>();
		stateMachine.Add( State.Construct   , null,
			ConstructUpdate );
		stateMachine.Add( State.Wait        , WaitEnter,
			WaitUpdate      , WaitExit );
		stateMachine.Add( State.Run         , null,
			RunUpdate       );
		stateMachine.Add( State.Dead        , null,
			DeadUpdate      );
		stateMachine.SetState( State.Construct );

		// Registering under "CameraController" lets other components look this camera up;
		// UpdateProxy keeps calling UpdateImpl until OnDestroy removes both registrations.
		RefCache.Set( "CameraController", this );
		UpdateProxy.Add(UpdateImpl);
	}

	private void UpdateImpl ()
	{
		stateMachine.Update();
	}

	private void OnDestroy ()
	{
		UpdateProxy.Remove(UpdateImpl);
		RefCache.Remove("CameraController");
	}

	/// <summary>
	/// Resolves one missing reference per frame and returns, so Wait is entered only once player,
	/// background and fade are all set; the rigidbody is taken last.
	/// </summary>
	private void ConstructUpdate () {
		if ( player == null ) {
			player = RefCache.Get<PlayerController>( "PlayerController" );
			return;
		}
		if ( background == null ) {
			background = GameObject.Find( "BackgroundSprite" ).transform;
			return;
		}
		if ( fade == null ) {
			fade = transform.Find( "Board" ).GetComponent<FadeController>();
			return;
		}
		rigidbody2d = GetComponent<Rigidbody2D>();
		stateMachine.SetState( State.Wait );
	}

	private void WaitEnter () {
		velocityX = 0f;
	}

	private void WaitUpdate () {
		if ( !player.IsDead() && player.isDashMode ) {
			stateMachine.SetState( State.Run );
		}
		// A positive x means the player is still behind the follow point; e.g. camera 0, offset 2
		// and player 1.5 give 0.5, so the camera keeps waiting.
		var x = transform.position.x + playerRelativePositionX - player.transform.position.x;
		if ( x > 0f ) {
			return;
		}
		var position = transform.position;
		// Snaps the camera so the player sits exactly on the follow point before running, so the
		// gap does not jump when Run takes over.
		position.x = player.transform.position.x - playerRelativePositionX;
		transform.position = position;
		stateMachine.SetState( State.Run );
	}

	private void WaitExit () {
		// Starts the configured effect coroutine when leaving Wait, so SetIFX must be called
		// before then; an unrecognised name starts nothing.
		if ( ifxForNormal || ifxForFire ) {
			enableIFX = ifxForNormal;
			switch (ifxName) {
				case "tropical":
					StartCoroutine( TropicalEffectCoroutine() );
					break;
				case "dizzy":
					StartCoroutine( DizzyEffectCoroutine() );
					break;
				default:
					break;
			}
		}
	}

	private void RunUpdate () {
		if ( player.IsDead() ) {
			stateMachine.SetState( State.Dead );
			return;
		}
		// Only x follows the player; y is forced to zero so the camera never drifts vertically.
		velocityX = player.velocityX;
		if ( rigidbody2d.velocity.x != velocityX ) {
			var velocity = rigidbody2d.velocity;
			velocity.x = velocityX;
			velocity.y = 0f;
			rigidbody2d.velocity = velocity;
		}
	}

	private void DeadUpdate () {
		// Speed decays by 2% per update; e.g. 10 becomes about 4.9 after 35 updates, easing the
		// camera to a stop.
		velocityX *= 0.98f;
		if ( rigidbody2d.velocity.x != velocityX ) {
			var velocity = rigidbody2d.velocity;
			velocity.x = velocityX;
			velocity.y = 0f;
			rigidbody2d.velocity = velocity;
		}
	}

	/// <summary>
	/// The three delay checks measure how far the player trails the follow point and differ only in
	/// threshold (0.075, 0.125 and 3). All of them report false while the camera has no speed or
	/// the player dashes.
	/// </summary>
	public bool IsPlayerDelayedLittle () {
		if ( velocityX == 0f ) {
			return false;
		}
		if ( player.isDashMode ) {
			return false;
		}
		var x = transform.position.x + playerRelativePositionX - player.transform.position.x;
		return x > 0.75e-01f;
	}

	public bool IsPlayerDelayed () {
		if ( velocityX == 0f ) {
			return false;
		}
		if ( player.isDashMode ) {
			return false;
		}
		var x = transform.position.x + playerRelativePositionX - player.transform.position.x;
		return x > 0.125f;
	}

	public bool IsPlayerDelayedVery () {
		if ( velocityX == 0f ) {
			return false;
		}
		if ( player.isDashMode ) {
			return false;
		}
		var x = transform.position.x + playerRelativePositionX - player.transform.position.x;
		return x > 3f;
	}

public void StartFireMode () {
	enableIFX = ifxForFire;
}

public void EndFireMode () {
	enableIFX = ifxForNormal;
}

public void RefreshReference () {
	player = RefCache.Get<PlayerController>( "PlayerController" );
	stateMachine.SetState( State.Run );
}



#region 視覚効果(IFX)



string ifxName = null;
bool ifxForNormal = false;
bool ifxForFire = false;

/// <summary>
/// Read every frame by the effect coroutines: true shows the effect, and false hides it until it
/// turns true again.
/// </summary>
bool enableIFX = false;

IEnumerator TropicalEffectCoroutine () {
	var Bloom = this.gameObject.AddComponent<IFX_Bloom>();
	var waitActivation = new WaitUntil( () => enableIFX == true );

	// Starting each activation at 0.75π makes sin(2t) equal -1, so bloom intensity begins at 0 and
	// swings between 0 and 0.25.
	const float defaultValue = 0.75f * Mathf.PI;
	float elapsedTime = 0.0f;
	while ( true ) {
		Bloom.enabled = true;
		elapsedTime = defaultValue;
		while ( enableIFX ) {
			elapsedTime += Time.deltaTime;
			Bloom.intensity = ( 1f + Mathf.Sin( elapsedTime * 2f ) ) * 0.125f;
			yield return null;
		}
		Bloom.enabled = false;
		yield return waitActivation;
	}
}

IEnumerator DizzyEffectCoroutine () {
	var VAC = this.gameObject.AddComponent<IFX_VignettingAndChromaticAberration>();
	var waitActivation = new WaitUntil( () => enableIFX == true );

	while ( true ) {
		VAC.enabled = true;
		while ( enableIFX ) {
			// Driven by Time.time, intensity swings from 0 to 0.25, blur from 0.125 to 0.375 and
			// chromatic aberration from 0 to 8.
			VAC.intensity = ( 1f + Mathf.Sin( Time.time * 3f ) ) * 0.125f;
			VAC.blur = VAC.intensity + 0.125f;
			VAC.blurDistance = 0.75f;
			VAC.chromaticAberration = ( 1f + Mathf.Cos( Time.time * 5f ) ) * 4f;
			yield return null;
		}
		VAC.enabled = false;
		yield return waitActivation;
	}
}

/// <summary>
/// Only stores the settings; they take effect when the camera leaves Wait.
/// </summary>
public void SetIFX ( string ifxName, bool ifxForNormal, bool ifxForFire ) {
	this.ifxName = ifxName;
	this.ifxForNormal = ifxForNormal;
	this.ifxForFire = ifxForFire;
}



#endregion

}
