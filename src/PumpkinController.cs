/*
 * Handles the player touching a pumpkin enemy. A dashing player only triggers a sound. A grounded
 * touch damages the player unless they are invincible to this enemy and shows a tackle effect. An
 * airborne touch bounces the player with a stamp effect. Unless the grounded touch killed the
 * player, the pumpkin then awards score and fire points, may drop an item, stops any
 * PumpkinMotion, plays its death animation and turns off physics and further hits.
 */
using System;
using UnityEngine;


public class PumpkinController : EnemyController {
	public string moveAnimeName = string.Empty;
	public bool isPumpkinHitDead;

	protected override void HitOtherObject (Collider2D other) {
		// 主人公でなければ何もしない
		if (!other.tag.Equals(PlayerController.Tag)) return;

		// 主人公が取得できなければ何もしない
		PlayerController pc = RunCommon.player;
		if (pc == null) return;

		// 主人公が死亡していたら何もしない
		if (pc.IsDead()) return;
		
		// ダッシュモードの時には主人公の処理のみ実行して敵を倒す
		if(pc.isDashMode) {
			// タックル効果音再生
			AudioPlayer.PlaySE("Tackle");
		} else if(pc.isGrounded) {
			if(!pc.GetEnemyInvincible(enemyType)) {
				pc.Damage();
			}
			// タックル演出
			InstantiateTackleEffect();
			// 死亡していたら停止
			if (pc.IsDead()) return;
			// タックル効果音再生
			AudioPlayer.PlaySE("Tackle");
		} else {
			// 空中
			// 主人公が落下中かどうか
			bool isPlayerFalling = !pc.isGrounded;
			// プレイヤーの頭がぶつかった時に落ちていた場合の判定
			bool isHeadButt = false;
			if(isHeadButt) {
				// 破裂効果音再生
				AudioPlayer.PlaySE("HeadButt");
				// 速度をセット
				Vector2 v = pc.GetComponent<Rigidbody2D>().velocity;
				v.y = -8;
				pc.GetComponent<Rigidbody2D>().velocity = v;
			} else if(isPlayerFalling) {
				// 主人公を跳ねさせる
				pc.Hop(hoppingForce);
				// 踏んづけた演出
				InstantiateStampEffect();
			}
		}
		
		// スコア加算
		RunSceneController sc = RunCommon.scene;
		sc.AddScore(scorePoint, string.Format("{0}(Enemy)", this.ToString()), enemyType);
		// FIREポイント加算
		sc.AddFirePoint(firePoint);

		//ドロップロジック
		DropItem();

		//ドカンから飛び出してくるカボチャ用
		isPumpkinHitDead = true;
		// PumpkinIvysController polls the isPumpkinHitDead flag set just above to fade out the
		// ivies. The EnemyDead call then moves the pumpkin's motion into its idle Dead state.
		if(GetComponent<PumpkinMotion>() != null) {
			GetComponent<PumpkinMotion>().EnemyDead();
		}

		//死亡アニメを再生
		animator.Play(deadAnimeName);
		// 破裂エフェクトを出す
		InstantiateBurstEffect();
		// 物理演算を切る
		rigidbody2D.simulated = false;
		// もう当たり判定しない
		hitAction = null;
	}

	public void MoveAnimationPlay() {
		animator.Play(moveAnimeName);
	}
}
