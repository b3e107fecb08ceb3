/*
 * On enable, it re-enables the CircleCollider2D and TomatoOnCloud on the "GroundColider" child and
 * gives the tomato a gravity scale of 7. When the player touches it, gravity is removed, its
 * horizontal move and rotation stop, and both child components are turned off so the tomato stays
 * where it was touched.
 */
using UnityEngine;

public class TomatoToPlayerHitController : MonoBehaviour {
	private CircleCollider2D circleCollider2D;
	private TomatoOnCloud tomatoOnCloud;

	void OnEnable () {
		circleCollider2D = transform.FindChild("GroundColider").GetComponent<CircleCollider2D>();
		circleCollider2D.enabled = true;

		tomatoOnCloud = transform.FindChild("GroundColider").GetComponent<TomatoOnCloud>();
		tomatoOnCloud.enabled = true;

		gameObject.GetComponent<Rigidbody2D>().gravityScale = 7.0f; //プレイヤーのLv1時にジャンプした際には滞空する高さ

	}
	
	void OnTriggerEnter2D(Collider2D other) {
		// 主人公でなければ何もしない
		if (!other.tag.Equals(PlayerController.Tag)) return;

		// A gravity scale of zero keeps the tomato from falling once the cloud hold is switched
		// off below.
		gameObject.GetComponent<Rigidbody2D>().gravityScale = 0;

		gameObject.GetComponent<EnemyHolizontalMove>().StopMove();
		gameObject.GetComponent<EnemyRotateZ>().StopMove();

		if(circleCollider2D != null) {
			circleCollider2D.enabled = false;
		}
		
		if(tomatoOnCloud != null) {
			tomatoOnCloud.enabled = false;
		}
	}


}
