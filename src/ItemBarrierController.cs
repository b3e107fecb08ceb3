/*
 * When an object tagged Player enters this trigger, starts the player's barrier mode with the
 * configured barrier HP, plays the pickup sound and deactivates this item.
 */
using UnityEngine;

/// <summary>
/// バリアアイテム制御クラス
/// </summary>
public class ItemBarrierController : MonoBehaviour {
	private void OnTriggerEnter2D(Collider2D other) {
		if (other.tag != "Player") {
			return;
		}
		PlayerController playerController = RefCache.Get<PlayerController>("PlayerController");
		playerController.StartBarrierMode(RunParameter.instance.barrierHP);
		AudioPlayer.PlaySE("GetItem");
		this.gameObject.SetActive(false);
	}
}
