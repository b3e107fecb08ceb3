/*
 * Reacts to the player touching this enemy. It always shows a tackle effect and damages the player
 * unless the player is dashing or invincible to this enemy type. If the player survives, it awards
 * score and fire points, may drop an item, plays the death animation and burst effect, and turns
 * off physics and further hits.
 */
using System;
using UnityEngine;

public class TriggerEnemyController : EnemyController {
	protected override void HitOtherObject (Collider2D other) {
		// 主人公でなければ何もしない
		if (!other.tag.Equals(PlayerController.Tag)) return;
		// 必要になるオブジェクトが取得できなければ何もしない
		if(Util.AnyNull(RunCommon.scene, RunCommon.player, animator)) return;

		// 死んだ時のエフェクトを作成するコード
		InstantiateTackleEffect();		
		
		// プレイヤー状態がダッシュモードでなければダメージを与える
		if(!RunCommon.player.isDashMode && !RunCommon.player.GetEnemyInvincible(enemyType)) {
			RunCommon.player.Damage();
		}
		
		// プレイヤー状態が死亡状態なら以降の処理は実行しない
		if (RunCommon.player.IsDead()) return;

		//スコア等の加算
		RunSceneController sc = RunCommon.scene;
		sc.AddScore(scorePoint, string.Format("{0}(Enemy)", this.ToString()), enemyType);
		sc.AddFirePoint(firePoint);

		// 踏んづけ演出
		AudioPlayer.PlaySE("Tackle");

		//ドロップするかしないか
		DropItem();
		

		// 敵が死ぬアニメを再生
		animator.Play(deadAnimeName);
		// 敵が死んだときの破裂エフェクトを出す
		InstantiateBurstEffect();
		// 物理演算を切る
		rigidbody2D.simulated = false;
		// もう当たり判定しない
		hitAction = null;
	}
}
