/*
 * A dash item marks itself as the dash kind before the base class applies any skill swap. On
 * pickup, it counts the item, starts dash mode and plays the pickup sound and voice unless
 * last-spurt mode is on.
 */
using System;
using UnityEngine;

/// <summary>
/// ダッシュアイテム制御クラス
/// </summary>
public class ItemDashController : ItemBaseController {
	/// <summary>
	/// アクティブ時
	/// </summary>
	protected override void OnEnableImpl() {
		// This must run before base.OnEnableImpl, since the swap logic compares against these
		// values.
		this.defaultItemType = this.currentItemType = ItemBaseController.Item.Dash;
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
		RunSceneController runSceneController = RunCommon.scene;
		PlayerController playerController = RunCommon.player;
		runSceneController.CountUpObject("ItemDash");

		// 最初の1回だけブースト時間が延びる効果
		if (playerController.firstRocketTimeRate > 1.0f){
			// For example, with firstRocketTimeRate 1.5 and dashDuration 4, the dash lasts 6. The
			// rate is then set to 1.0, so later pickups use the plain duration.
			playerController.StartDashMode(RunParameter.instance.dashDuration * playerController.firstRocketTimeRate);

			// 成人スキル習得の場合は、倍率情報はその時だけ効くよう初期化
			if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.FirstDashUp)){
				playerController.AdultFirstRocketTimeRateOff();
			}
			playerController.firstRocketTimeRate = 1.0f;

		} else {
			playerController.StartDashMode(RunParameter.instance.dashDuration);
		}

		if (!playerController.isLastSpurtMode) {
			AudioPlayer.PlaySE("GetItem");
			AudioUtil.PlaySingleVoice("say_rocket");
		}
	}
}
