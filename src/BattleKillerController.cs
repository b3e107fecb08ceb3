/*
 * A hazard that damages any player touching its trigger, or kills the player outright when
 * forceKill is set.
 */
using UnityEngine;

public class BattleKillerController : MonoBehaviour {
	public bool forceKill = false;
	public float hoppingForce = 15.0f;

	void OnTriggerEnter2D (Collider2D other) {

		//プレイヤーかどうか判定
		if (!other.tag.Equals ("Player")) {
			return;
		}

		var player = other.GetComponent<BattlePlayerController> ();

		//敵に当たったときの判定
		if (this.forceKill) {
			player.Kill ();
		}
		else {
			player.Damage ();
		}
	}
}
