/*
 * A magnet item marks itself as the magnet kind on enable and, on pickup, starts magnet mode and
 * plays the pickup sound and voice. Instances named MagnetSweets(Clone) skip the skill swap and
 * are not counted.
 */
using System;
using UnityEngine;

/// <summary>
/// マグスイアイテム制御クラス
/// </summary>
public class ItemMagnetController : ItemBaseController {
	public bool moment = false;	///< 一瞬だけ磁石状態にするフラグ

	/// <summary>
	/// アクティブ時
	/// </summary>
	protected override void OnEnableImpl() {
		this.defaultItemType = this.currentItemType = ItemBaseController.Item.Magnet;

		// プレーヤーの位置から生成するマグスイは効果を出さない
		if (this.gameObject.name.Equals("MagnetSweets(Clone)")) {
			return;
		}
		base.OnEnableImpl();
	}

	/// <summary>
	/// 非アクティブ時
	/// </summary>
	protected override void OnDisableImpl() {
		base.OnDisableImpl();
	}

	/// <summary>
	/// 接触時処理
	/// </summary>
	/// <param name="other">接触対象</param>
	protected override void OnTriggerEnter2DImpl(Collider2D other) {
		if (!this.gameObject.name.Equals("MagnetSweets(Clone)")) {
			RunCommon.scene.CountUpObject("ItemMagnet");
		}
		// When moment is true, the magnet lasts one second; otherwise it uses the configured
		// duration.
		RunCommon.player.StartMagnetMode(this.moment ? 1.0f : RunParameter.instance.magnetDuration);
		AudioPlayer.PlaySE("GetItem");
		AudioUtil.PlaySingleVoice("say_magnet");
	}
}
