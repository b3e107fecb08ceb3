using UnityEngine;

/// <summary>
/// ギガンテアイテム制御クラス
/// </summary>
public class ItemGiantController : ItemBaseController {
	/// <summary>
	/// アクティブ時
	/// </summary>
	protected override void OnEnableImpl() {
		// Both default and current types are set before the base checks for swap skills.
		this.defaultItemType = this.currentItemType = ItemBaseController.Item.Giant;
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
		RunCommon.scene.CountUpObject("ItemGiant");
		RunCommon.player.StartGiganticMode(RunParameter.instance.giantDuration);
		AudioPlayer.PlaySE("GetItem");
		AudioUtil.PlaySingleVoice("say_big");
	}
}
