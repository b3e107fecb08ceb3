/*
 * Fills one row of the gacha result list from a prize record. Draw parses kind, item_id, rare and
 * the before and after levels. Cosplay prizes then get an icon, name, rarity image, New badge and
 * level digits, while supporter rows are destroyed. The rarity box sprite is chosen last for every
 * row.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガシャ結果リストの一行を設定するデータ
/// </summary>
public class GachaResultListIn : MonoBehaviour
{
	public Dictionary<string, object> gachaResultPrize;
	int kind;
	int item_id;
	int rare;
	string nameText;
	int before_level;
	int after_level;
	/// <summary>
	/// Levels gained by the draw, passed to RewardView. It is 0 when both level keys are missing.
	/// </summary>
	int lv_num;
	bool firstGet = false;

	/// <summary>
	/// 作成する
	/// </summary>
	public void Draw()
	{
		kind = this.gachaResultPrize["kind"].ToInt();
		item_id = this.gachaResultPrize["item_id"].ToInt();
		rare = this.gachaResultPrize["rare"].ToInt();
		// A missing "before" key counts as a first get, the same as before 0, and missing level
		// keys default to 0.
		if (
			!gachaResultPrize.ContainsKey("before")
			|| this.gachaResultPrize["before"].ToInt() == 0
		) {
			firstGet = true;
		}
		after_level = this.gachaResultPrize.ContainsKey("after") ? this.gachaResultPrize["after"].ToInt() : 0; 
		before_level = this.gachaResultPrize.ContainsKey("before") ? this.gachaResultPrize["before"].ToInt() : 0; 
		lv_num = after_level - before_level;

		switch ((ItemType.Kind)kind) {
		case ItemType.Kind.Cosplay :
			ViewPrizeCosplay ();
			break;
		case ItemType.Kind.Adult :
			break;
		case ItemType.Kind.Supporter :
			// Destroy takes effect at the end of the frame, so the box sprite below is still set
			// on this row.
			Destroy(gameObject);
			break;
		}

		var viewBox = this.transform.GetComponent<UISprite>();
		// A rare value above 2 uses listbox_1p and exactly 2 uses listbox_2p. Anything at 1 or
		// below uses listbox_3p.
		if (rare > 2) {
			viewBox.spriteName = "listbox_1p";
		} else if (rare == 2) {
			viewBox.spriteName = "listbox_2p";
		} else {
			viewBox.spriteName = "listbox_3p";
		}
	}

	/// <summary>
	/// 報酬の表示
	/// </summary>
	private RewardView ViewReward(GameObject rewardNumImageObj, UILabel rewardNameLabel) {
		RewardView rev = new RewardView(item_id, kind, lv_num);
		rev.SetImage(rewardNumImageObj, RewardView.ImageType.Icon);
		rewardNameLabel.text = rev.GetRewardName();
		return rev;
	}

	/// <summary>
	/// コスプレ報酬の表示
	/// </summary>
	private void ViewPrizeCosplay () {
		GameObject viewIcon = this.transform.FindChild("ImgIcon").gameObject;
		GameObject viewImgRare = this.transform.FindChild("ImgRare").gameObject;
		GameObject viewName = this.transform.FindChild("NameText").gameObject;

		RewardView revReward = this.ViewReward (viewIcon, viewName.GetComponent<UILabel>());
		viewImgRare.GetComponent<UISprite>().spriteName = revReward.GetMasterCosplayBase().imgRare;
		this.IsFirstGet();
		
		viewIcon.SetActive(true);
		viewImgRare.SetActive(true);
		viewName.SetActive(true);

		int viewLevel = 0;
		int viewAfter = 0;

		// With a previous level, the row shows before, an arrow and after. A first get shows only
		// the new level, so before 0 and after 1 shows 1 with no arrow.
		if (this.before_level != 0) {
			viewLevel = before_level;
			viewAfter = after_level;
		} else {
			viewLevel = after_level;
		}

		int maxLv = getMaxLv(this.kind, this.rare);
		// A level at or above the rarity's maximum shows the MAX object instead of digits.
		// Otherwise level 23 shows score_num_3 and score_num_2, and level 7 leaves the tens sprite
		// empty.
		if (viewLevel < maxLv){
			GameObject beforeLv = this.gameObject.transform.Find("before_lv").gameObject;
			UISprite ui10 = beforeLv.transform.Find("level_1").GetComponent<UISprite>();
			UISprite ui100 = beforeLv.transform.Find("level_10").GetComponent<UISprite>();
			ui10.spriteName = string.Format("score_num_{0}", viewLevel % 10);
			if (Mathf.FloorToInt (viewLevel / 10) > 0) {
				ui100.spriteName = string.Format ("score_num_{0}", Mathf.FloorToInt (viewLevel / 10));
			} else {
				ui100.spriteName = string.Empty;
			}
			beforeLv.SetActive(true);
		} else {
			this.gameObject.transform.Find("beforeLvMAX").gameObject.SetActive(true);
		}

		if (viewAfter == 0)
			return;

		this.gameObject.transform.Find("Arrow").gameObject.SetActive(true);
		if (viewAfter < maxLv){
			GameObject afterLv = this.gameObject.transform.Find("lv").gameObject;
			UISprite ui10 = afterLv.transform.Find("level_1").GetComponent<UISprite>();
			UISprite ui100 = afterLv.transform.Find("level_10").GetComponent<UISprite>();
			ui10.spriteName = string.Format("score_num_{0}", viewAfter % 10);
			if (Mathf.FloorToInt (viewAfter / 10) > 0) {
				ui100.spriteName = string.Format ("score_num_{0}", Mathf.FloorToInt (viewAfter / 10));
			} else {
				ui100.spriteName = string.Empty;
			}
			afterLv.SetActive(true);
		} else {
			this.gameObject.transform.Find("afterLvMAX").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Returns 0 for non-cosplay kinds and for rarities without a case, which makes any level of 0
	/// or more read as MAX.
	/// </summary>
	private int getMaxLv(int kind, int rare) {
		switch((ItemType.Kind)kind){
		case ItemType.Kind.Cosplay :
			switch ((CosplayBase.Rare)rare) {
			case CosplayBase.Rare.N :
				return GameData.textData.cosplay_data.max_level_n;
			case CosplayBase.Rare.R :
				return GameData.textData.cosplay_data.max_level_r;
			case CosplayBase.Rare.SR :
				return GameData.textData.cosplay_data.max_level_sr;
			case CosplayBase.Rare.SSR :
				return GameData.textData.cosplay_data.max_level_ssr;
			case CosplayBase.Rare.SP :
				return GameData.textData.cosplay_data.max_level_sp;
			}
			break;
		case ItemType.Kind.Adult :
			break;
		}
		return 0;
	}

	/// <summary>
	/// fistGet を表示
	/// </summary>
	private void IsFirstGet() {
		var obj = this.transform.FindChild("New").gameObject;
		// Only activates the badge. A row that is not a first get keeps the prefab's state.
		if (firstGet) {
			obj.SetActive(true);
		}
	}

}
