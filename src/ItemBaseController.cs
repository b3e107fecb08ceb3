/*
 * Base class for pickup items that can turn into another item kind while active. On enable, a
 * subclass first sets defaultItemType and currentItemType to its own kind. The first enabled adult
 * skill, checked in the order rocket, magnet, ladder, giant, then swaps the animator controller
 * and adds that kind's controller component to the same object. A touch from Player or Shadow runs
 * the subclass hook and deactivates the object, but only on a component whose kind was not
 * swapped. On disable, the original animator controller is restored and the added controllers are
 * destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アイテム基底制御クラス
/// </summary>
public class ItemBaseController : MonoBehaviourExtends {
	/// <summary>
	/// アイテム種類
	/// </summary>
	protected enum Item {
		Dash,		///< ラキロケ
		Magnet,		///< マグスイ
		Ladder,		///< トコビエ
		Giant,		///< ギガンテ
	}

	/// <summary>
	/// アクティブ時
	/// </summary>
	private void OnEnable() {
		this.OnEnableImpl();
	}

	/// <summary>
	/// 非アクティブ時
	/// </summary>
	private void OnDisable() {
		this.OnDisableImpl();
	}

	/// <summary>
	/// 接触時
	/// </summary>
	/// <param name="other">接触対象</param>
	private void OnTriggerEnter2D(Collider2D other) {
		// A swapped original component stays silent here, so only the controller added for the new
		// kind handles the pickup.
		if (this.defaultItemType != this.currentItemType) {
			return;
		}
		if (!other.tag.Equals("Player") && !other.tag.Equals("Shadow")) {
			return;
		}
		this.OnTriggerEnter2DImpl(other);
		// Deactivating runs OnDisable on every component of the object, and that undoes any swap.
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// アクティブ時処理
	/// </summary>
	protected virtual void OnEnableImpl() {
		// The first enabled skill wins. For example, a magnet item with both the rocket and giant
		// skills becomes a dash item. If the winning kind is already the item's kind,
		// ChangeItemType does nothing.
		if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Item_ChangeRocket)) {
			this.ChangeItemType(Item.Dash);
		} else if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Item_ChangeMagnet)) {
			this.ChangeItemType(Item.Magnet);
		} else if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Item_ChangeLadder)) {
			this.ChangeItemType(Item.Ladder);
		} else if (EffectUtil.IsEnableAdultSkill(EffectBase.Type.Item_ChangeGiant)) {
			this.ChangeItemType(Item.Giant);
		}
	}

	/// <summary>
	/// 非アクティブ時処理
	/// </summary>
	protected virtual void OnDisableImpl() {
		this.ResetItemType();
	}

	/// <summary>
	/// 接触時処理
	/// </summary>
	/// <param name="other">接触対象</param>
	protected virtual void OnTriggerEnter2DImpl(Collider2D other) {
	}

	/// <summary>
	/// アイテム種類の変更
	/// </summary>
	/// <param name="itemType">アイテム種類</param>
	protected void ChangeItemType(Item itemType) {
		// Because of this guard, a freshly added controller that reaches this call from its own
		// OnEnable, with the same winning skill, adds no second copy of itself.
		if(this.currentItemType == itemType) {
			return;
		}
		this.currentItemType = itemType;
		this.animator.runtimeAnimatorController = this.GetRuntimeAnimatorController(this.currentItemType);
		switch (this.currentItemType) {
			case Item.Dash:
				// The object is active, so the added controller is enabled at once. Its
				// OnEnableImpl marks it as the new kind, so from then on it handles touches.
				this.gameObject.AddComponent<ItemDashController>();
				break;
			case Item.Magnet:
				this.gameObject.AddComponent<ItemMagnetController>();
				break;
			case Item.Ladder:
				this.gameObject.AddComponent<ItemLadderController>();
				break;
			case Item.Giant:
				this.gameObject.AddComponent<ItemGiantController>();
				break;
		}
	}

	/// <summary>
	/// アイテム種類のリセット
	/// </summary>
	protected void ResetItemType() {
		// Nothing was swapped, so there is neither an animator change nor an added component to
		// undo.
		if (this.defaultItemType == this.currentItemType) {
			return;
		}
		this.animator.runtimeAnimatorController = this.GetRuntimeAnimatorController(this.defaultItemType);

		// Only controllers that one of the four skills could have added are destroyed. A skill
		// matching the default kind is skipped, so the original component itself survives.
		var skillData = RunParameter.instance.adultSkillEffect;
		if (this.defaultItemType != Item.Dash && skillData.ContainsKey(EffectBase.Type.Item_ChangeRocket)) {
			Destroy(this.GetComponent<ItemDashController>());
		}
		if (this.defaultItemType != Item.Magnet && skillData.ContainsKey(EffectBase.Type.Item_ChangeMagnet)) {
			Destroy(this.GetComponent<ItemMagnetController>());
		}
		if (this.defaultItemType != Item.Ladder && skillData.ContainsKey(EffectBase.Type.Item_ChangeLadder)) {
			Destroy(this.GetComponent<ItemLadderController>());
		}
		if (this.defaultItemType != Item.Giant && skillData.ContainsKey(EffectBase.Type.Item_ChangeGiant)) {
			Destroy(this.GetComponent<ItemGiantController>());
		}
	}

	/// <summary>
	/// ランタイムコントローラの取得
	/// </summary>
	/// <param name="itemType">アイテム種類</param>
	/// <returns></returns>
	protected RuntimeAnimatorController GetRuntimeAnimatorController(Item itemType) {
		// Each kind's controller is instantiated once per component and is reused on later swaps
		// and resets.
		if (!this.cache.ContainsKey(itemType)) {
			switch (itemType) {
				case Item.Dash:
					this.cache[itemType] = Instantiate(this.itemDash);
					break;
				case Item.Magnet:
					this.cache[itemType] = Instantiate(this.itemMagnet);
					break;
				case Item.Ladder:
					this.cache[itemType] = Instantiate(this.itemLadder);
					break;
				case Item.Giant:
					this.cache[itemType] = Instantiate(this.itemGiant);
					break;
				}
		}
		return this.cache[itemType];
	}

	/// <summary>
	/// These are animator controller templates for each kind; GetRuntimeAnimatorController hands
	/// out instantiated copies of them.
	/// </summary>
	public RuntimeAnimatorController itemDash;
	public RuntimeAnimatorController itemMagnet;
	public RuntimeAnimatorController itemLadder;
	public RuntimeAnimatorController itemGiant;

	protected Item defaultItemType;																///< デフォルトのアイテム種類
	protected Item currentItemType;																///< 現在のアイテム種類
	protected Dictionary<Item, RuntimeAnimatorController> cache = new Dictionary<Item, RuntimeAnimatorController>(4);	///< ランタイムコントローラキャッシュ
}
