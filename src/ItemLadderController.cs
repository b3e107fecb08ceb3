/*
 * A ladder item marks itself as the ladder kind on enable and then lets the base class apply any
 * skill swap. On pickup, it counts the item, starts ladder mode for the configured duration and
 * plays the pickup sound and voice.
 */
using UnityEngine;

/// <summary>
/// トコビエアイテム制御クラス
/// </summary>
public class ItemLadderController : ItemBaseController {
	/// <summary>
	/// アクティブ時
	/// </summary>
	protected override void OnEnableImpl() {
		this.defaultItemType = this.currentItemType = ItemBaseController.Item.Ladder;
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
		RunCommon.scene.CountUpObject("ItemLadder");
		RunCommon.player.StartLadderMode(RunParameter.instance.ladderDuration);
		AudioPlayer.PlaySE("GetItem");
		AudioUtil.PlaySingleVoice("say_ladder");
	}
}
