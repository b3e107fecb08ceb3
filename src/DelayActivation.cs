/*
 * Spreads the activation of child ObjectSpawner objects over frames. It collects them once and
 * sorts them by x, then each frame activates up to eight inactive spawners within 28 units ahead
 * of the camera, resuming from index. It stops updating after passing every spawner, and disabling
 * deactivates them all.
 */
using UnityEngine;

public class DelayActivation : MonoBehaviourExtends {
	ObjectSpawner[] spawners;

	int index;

	static Transform cameraTransform {
		get {
			if ( !RefCache.Contains( "CameraController" ) ) {
				return null;
			}
			return RefCache.Get<CameraController>( "CameraController" ).transform;
		}
	}

	void OnEnable () {
		index = 0;
		UpdateProxy.Add( UpdateImpl );
	}

	void OnDisable () {
		UpdateProxy.Remove( UpdateImpl );
		if ( spawners == null ) {
			return;
		}
		// A destroyed spawner in the cached array forces a fresh collection next time.
		bool existCrossNull = false; 
		for ( int i = 0; i < spawners.Length; ++i ) {
			var spawner = spawners[i];
			if ( spawner == null ) {
				existCrossNull = true;
				continue;
			}
			if ( spawner.gameObject == null ) {
				continue;
			}
			if ( !spawner.gameObject.activeSelf ) {
				continue;
			}
			spawner.gameObject.SetActive( false );
		}
		if ( existCrossNull ) {
			spawners = null;
		}
	}

	void UpdateImpl () {
		if ( spawners == null ) {
			spawners = transform.GetComponentsInChildren<ObjectSpawner>( true );
			if ( spawners == null ) {
				return;
			}
			// Sorts by ascending x with null entries last, so the scan can stop at the first
			// spawner that is still too far away.
			ArrayExtensions.Sort( spawners, ( lhs, rhs ) => {
				if ( lhs == null && rhs == null ) {
					return 0;
				}
				if ( lhs != null && rhs == null ) {
					return -1;
				}
				if ( lhs == null && rhs != null ) {
					return 1;
				}
				if ( lhs.transform.position.x < rhs.transform.position.x ) {
					return -1;
				} else if ( lhs.transform.position.x > rhs.transform.position.x ) {
					return 1;
				}
				return 0;
			} );
		}

		// 処理の偏りを防ぐため、毎Frame カメラ前方の ObjectSpawner を最大で 8 つまで active にする
		int sum = 0;
		for ( /* index */; index < spawners.Length; ++index ) {
			if ( sum >= 8 ) {
				return;
			}
			var spawner = spawners[index];
			if ( IsFarFromCamera( spawner ) ) {
				// Returning here leaves index unchanged, so the same spawner is checked again next
				// frame.
				return;
			}
			if ( spawner.gameObject == null ) {
				return;
			}
			if ( spawner.gameObject.activeSelf ) {
				continue;
			}
			spawner.gameObject.SetActive( true );
			++sum;
		}

		UpdateProxy.Remove( UpdateImpl );
	}

	bool IsFarFromCamera ( ObjectSpawner spawner ) {
		if ( cameraTransform == null ) {
			return true;
		}
		if ( spawner == null ) {
			return true;
		}
		if ( spawner.transform == null ) {
			return true;
		}
		// Far means more than 28 units to the right of the camera; e.g. with the camera at x 10, a
		// spawner at 37 is near and one at 39 is far. A missing camera counts as far, which pauses
		// activation.
		return spawner.transform.position.x - 28f > cameraTransform.position.x;
	}
}
