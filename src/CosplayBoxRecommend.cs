/*
 * Draws a recommendation tile through the same ICosplayBox interface as the plain tile.
 * SetCosplayBase also finds the card's cosplay_recommend row and caches three background objects.
 * Draw fills the picture, name, rarity, NEW badge and level, and picks the explanation text by
 * whether the user owns the card. SetBackground leaves exactly one background active. Draw and
 * SetBackground do nothing before SetCosplayBase.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// コスプレBOX
/// </summary>
public class CosplayBoxRecommend : MonoBehaviour, ICosplayBox
{

	private bool isInitialize;
	private bool isHas;
	private CosplayBase cosplayBase;
	private CosplayRecommend cosplayRecommend;

	private GameObject backGroundNormal;
	private GameObject backGroundSet;
	private GameObject backGroundMutate;

	public void SetCosplayBase(CosplayBase cb)
	{
		this.cosplayBase = cb;
		// Matches the row by parsing card_id to int and comparing it with the card's id.
		this.cosplayRecommend = (CosplayRecommend)GameData.masterData.GetList("cosplay_recommend").Find(delegate(Dictionary<string, string> d) {
				return (StringExtensions.ToInt(d["card_id"]) == cb.card_id);
			});

		this.backGroundNormal = this.transform.FindChild("BG/Normal").gameObject;
		this.backGroundSet = this.transform.FindChild("BG/Set").gameObject;
		this.backGroundMutate = this.transform.FindChild("BG/Mutate").gameObject;

		// Set last, after the background objects are cached, since SetBackground relies on them.
		this.isInitialize = true;
	}

	public int GetCosplayId()
	{
		if (!isInitialize) {
			return 1000;
		}
		return cosplayBase.card_id;
	}

	public bool IsHasSortView()
	{
		if (!isInitialize) {
			return false;
		}
		return (isHas || cosplayBase.isNew);
	}

	public void Draw()
	{
		if (!isInitialize) {
			return;
		}

		GameObject go_cosplayImage = this.transform.FindChild("BG/cosplay/CosplayImage").gameObject;		// コスプレ絵
		UILabel lb_nameFirst = this.transform.FindChild("BG/cosplay/NameFirst").GetComponent<UILabel>();	// コスプレ名前1行目
		UILabel lb_nameLast = this.transform.FindChild("BG/cosplay/NameLast").GetComponent<UILabel>();		// コスプレ名前2行目
		UISprite sp_rare = this.transform.FindChild("BG/cosplay/RareImage").GetComponent<UISprite>();		// Rare
		AtlasNumber lv = this.transform.FindChild("BG/cosplay/LevelBG/Level").GetComponent<AtlasNumber>();	// コスプレ表示用レベル
		GameObject go_new = this.transform.FindChild("BG/cosplay/New").gameObject;							// NEW of the day

		UILabel lb_recommendLevelUp = this.transform.FindChild("BG/Label").GetComponent<UILabel>();			// 背景に乗っかってるやつ
		UILabel lb_recommendCosplayDescription = this.transform.FindChild("BG/InnerBG/Label").GetComponent<UILabel>();	// 中身の説明


		// コスプレ取得してる確認
		Dictionary<string, object> userCosplay = GameData.userData.GetListValue(Api.Key.Card, "id", cosplayBase.card_id.ToString());
		if (userCosplay != null && userCosplay != null) {
			// Only ever set true, so once a Draw sees the card as owned, IsHasSortView keeps
			// reporting it.
			isHas = true;
		}

		// 持ってる場合と状態で切り替え
		if (isHas) {
			AtlasChangeCosplay.Draw(go_cosplayImage, cosplayBase, AtlasChangeCosplay.TYPE.Enable);
			// The level comes from the user's card entry and is shown through AtlasNumber.
			lv.number = userCosplay["lv"].ToInt();
			lb_recommendCosplayDescription.text = this.cosplayRecommend.explainAfterGet;	// 獲得時のコスプレの説明文
		} else {
			AtlasChangeCosplay.Draw(go_cosplayImage, cosplayBase, AtlasChangeCosplay.TYPE.Disable);
			// Hides LevelBG, the parent of the level number, when the card is not owned.
			lv.gameObject.transform.parent.gameObject.SetActive(false);
			lb_recommendCosplayDescription.text = this.cosplayRecommend.explainBoeforeGet;	// 獲得前のコスプレの説明
		}

		// コスプレ名設定
		if (cosplayBase.name2 != string.Empty) {
			lb_nameFirst.text = cosplayBase.name1;
			lb_nameLast.text = cosplayBase.name2;
		} else {
			lb_nameFirst.text = cosplayBase.name1;
			lb_nameLast.gameObject.SetActive(false);
			lb_nameFirst.transform.localPosition = new Vector3(0, -68, 0);
		}
		sp_rare.spriteName = cosplayBase.imgRare;
		go_new.SetActive(cosplayBase.isNew);

		lb_recommendLevelUp.text = this.cosplayRecommend.explainTop;						// 上のレベルアップするで

		// 選択ボックスの背景
		SetBackground();
	}

	public void SetBackground()
	{
		if (!isInitialize) {
			return;
		}

		// All three backgrounds are cleared first, so only the one chosen below ends up active.
		this.backGroundSet.SetActive(false);
		this.backGroundMutate.SetActive(false);
		this.backGroundNormal.SetActive(false);

		// The equipped check comes first and wins over the mutate check.
		if (cosplayBase.card_id == GameData.userData.GetInt(Api.Key.EquipCardID)) {
			this.backGroundSet.SetActive(true);
		} else if (cosplayBase.card_id == GameData.userData.GetInt(Api.Key.MutateCardID)) {
			this.backGroundMutate.SetActive(true);
		} else {
			this.backGroundNormal.SetActive(true);
		}
	}
}
