/*
 * Pins its parent at the height the parent had when something entered this trigger. It zeroes the
 * parent's vertical speed on every stay frame and again on exit, so the parent rests at that
 * height while contact lasts.
 */
using UnityEngine;

public class TomatoOnCloud : MonoBehaviour {
	//プレイヤー以外が触れた時に離れるY軸値
	private float stayPositionY;
	//触れたもの格納用
	private Transform parentTransform;
	private Rigidbody2D parentRigitBody;


	void OnTriggerEnter2D(Collider2D other) {
		//触れた時点でのＹ軸取得
		var pos = transform.parent.position;
		stayPositionY = pos.y;
		//親属性を格納する
		parentTransform = transform.parent;
		parentRigitBody = transform.parent.GetComponent<Rigidbody2D>();
	}

	void OnTriggerStay2D(Collider2D other) {
		// Until a first entry has stored the parent references, stay callbacks leave the parent
		// alone.
		if(parentTransform == null || parentRigitBody == null) {
			return;
		}
		//触れた時点でのＹ軸
		var pos = parentTransform.position;
		pos.y = stayPositionY;
		parentTransform.position = pos;
		
		var v = parentRigitBody.velocity;
		v.y = 0f;
		parentRigitBody.velocity = v;

	}

	void OnTriggerExit2D(Collider2D other) {
		if(parentRigitBody == null) {
			return;
		}

		var v = parentRigitBody.velocity;
		v.y = 0f;
		parentRigitBody.velocity = v;
	}
}
