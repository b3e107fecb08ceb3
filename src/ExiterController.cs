/*
 * Tells the GroundController once that a ground part was exited when any trigger callback reports
 * a collider tagged ExiterTrigger. Clearing hitAction then ignores further contacts until OnEnable
 * rearms it.
 */
using UnityEngine;

public class ExiterController : MonoBehaviourExtends {
	private delegate void HitAction ( Collider2D other );

	static GroundController groundController = null;
	HitAction hitAction;

	void OnEnable () {
		hitAction = HitOtherObject;
	}

	void OnTriggerEnter2D ( Collider2D other ) {
		if ( hitAction != null ) {
			hitAction( other );
		}
	}

	void OnTriggerStay2D ( Collider2D other ) {
		if ( hitAction != null ) {
			hitAction( other );
		}
	}

	void OnTriggerExit2D ( Collider2D other ) {
		if ( hitAction != null ) {
			hitAction( other );
		}
	}

	void OnDestroy () {
		groundController = null;
	}

	void HitOtherObject ( Collider2D other ) {
		if ( !other.tag.Equals( "ExiterTrigger" ) ) {
			return;
		}
		if ( groundController == null ) {
			groundController = RefCache.Get<GroundController>( "GroundController" );
			// If the controller is not registered yet, the action stays armed, so a later stay
			// callback tries again.
			if ( groundController == null ) {
				return;
			}
		}
		groundController.ExitedGroundPart();
		hitAction = null;
	}
}
