/*
 * Resolves a collision between this enemy and a Player-tagged collider. A dashing player only
 * triggers the tackle sound. A grounded player takes damage unless invincible to this enemyType,
 * and an airborne player is bounced with a stamp effect. Past the early returns, the enemy awards
 * score and fire points, drops its item, stops any attached motion component, plays its death
 * animation and burst effect, and turns off its physics and hitAction.
 */
using UnityEngine;

//ナスビの挙動を制御するクラス.
public class EggPlantController : EnemyController
{
    override protected void HitOtherObject(Collider2D other)
    {
        if (!other.tag.Equals("Player")) return;

        var player = RunCommon.player;
        if (player == null) return;

        if (player.IsDead()) return;

        // プレイヤーがタックル中にぶつかってきた
        if (player.isDashMode)
        {
            AudioPlayer.PlaySE("Tackle");
        }
        // プレイヤーが接地中にぶつかってきた
        else if (player.isGrounded)
        {
            if (!player.GetEnemyInvincible(this.enemyType))
            {
                player.Damage();
            }
            // エフェクトを出す.
            InstantiateTackleEffect();
            // If that damage killed the player, the method returns here and skips the score and
            // death steps below.
            if (player.IsDead())
            {
                return;
            }
            AudioPlayer.PlaySE("Tackle");
        }
        // プレイヤーが通常状態中にぶつかっていった
        else
        {
            // This branch is only reached with isGrounded false, so hitDown is true here.
            bool hitDown = !player.isGrounded;

            if (hitDown)
            {
                // プレイヤーがジャンプする.
                player.Hop(this.hoppingForce);

                // エフェクトを出す.
                InstantiateStampEffect();
            }
        }

        // 共通処理
        RunSceneController scene = RunCommon.scene;

        // スコア加算.
        scene.AddScore(this.scorePoint, string.Format("{0}(Enemy)", this.ToString()), this.enemyType);

        // 青銅ゲージ加算.
        scene.AddFirePoint(this.firePoint);

        // 食われた時、やられた時にドロップ
        this.DropItem();

        // おいしいオブジェクトの食べられた時のアクションを起動
        if (GetComponent<EnemyBoundMotion>() != null)
        {
            this.GetComponent<EnemyBoundMotion>().EnemyDead();
        }

        // おいしいオブジェクトの食べられた時のアクションを起動
        if (GetComponent<EnemyBoundScaleMotion>() != null)
        {
            this.GetComponent<EnemyBoundScaleMotion>().EnemyDead();
        }

        // ナスビの原っぱバージョン
        if (GetComponent<EggPlantBoundMotion>() != null)
        {
            this.GetComponent<EggPlantBoundMotion>().EnemyDead();
        }
        
        // ナスビの原っぱバージョン
        if (GetComponent<EggPlantBoundScaleMotion>() != null)
        {
            this.GetComponent<EggPlantBoundScaleMotion>().EnemyDead();
        }
        
        this.animator.Play(this.deadAnimeName);

        InstantiateBurstEffect();

        // 当たり判定を削除
        this.rigidbody2D.simulated = false;
        // 接触アクションを削除
        this.hitAction = null;
    }
}
