/*
 * Draws one costume tile. A CosplayBase is given through SetCosplayBase, or looked up by card id
 * in DrawCosplayId. Draw then fills in the picture, name lines, rarity, NEW badge and level
 * digits, using the user's own card entry, and finishes with SetBackground, which picks the frame
 * sprite from the equipped and mutate card ids. Draw also records whether the user owns the card,
 * so IsHasSortView depends on Draw having run first.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// コスプレBOX
/// </summary>
public class CosplayBox : MonoBehaviour, ICosplayBox
{

	/// <summary>
	/// Set only by SetCosplayBase; until then GetCosplayId and IsHasSortView return fallback values
	/// instead of reading cosplayBase.
	/// </summary>
	private bool isInitialize;
	/// <summary>
	/// Turned on only inside Draw, when the user's card entry is found and hideLevel is false;
	/// nothing here turns it off again.
	/// </summary>
	private bool isHas;
	private CosplayBase cosplayBase;

	public void SetCosplayBase(CosplayBase cb)
	{
		this.cosplayBase = cb;
		this.isInitialize = true;
	}

	public int GetCosplayId()
	{
		if (!isInitialize)
		{
			// Fallback id returned before any CosplayBase has been set.
			return 1000;
		}
		return cosplayBase.card_id;
	}

	public bool IsHasSortView()
	{
		if (!isInitialize)
		{
			return false;
		}
		// True if Draw has already seen the card as owned, or if the master row marks it new.
		return (isHas || cosplayBase.isNew);
	}

	public void Draw()
	{
		Draw(false);
	}

	public void Draw(bool viewDetail, bool hideLevel = false)
	{
		if (cosplayBase == null)
		{
			return;
		}

		GameObject obj_cosplayImage = this.transform.FindChild("CosplayImage").gameObject;		// コスプレ絵
		GameObject obj_rare = this.transform.FindChild("RareImage").gameObject;					// Rare
		UILabel obj_nameFirst = this.transform.FindChild("NameFirst").GetComponent<UILabel>();	// コスプレ名前1行目
		UILabel obj_nameLast = this.transform.FindChild("NameLast").GetComponent<UILabel>();	// コスプレ名前2行目
		GameObject obj_levelBG = this.transform.FindChild("LevelBG").gameObject;														// コスプレ表示用レベル
		GameObject obj_level1 = obj_levelBG.transform.FindChild("Level1").gameObject;					// 表示用レベルの一の位
		GameObject obj_level10 = obj_levelBG.transform.FindChild("Level10").gameObject;				// 表示用レベルの十の位
		GameObject obj_new = this.transform.FindChild("Background/New").gameObject;						// NEW of the day
		GameObject obj_cosplayDetailLevel = this.transform.FindChild("CosplayDetailLevel").gameObject;	// コスプレ詳細ボタン押下時に表示する物

		// A null result is treated throughout Draw as the card not being in the user's list.
		Dictionary<string, object> userCosplay = GameData.userData.GetListValue(Api.Key.Card, "id", cosplayBase.card_id.ToString());

		AtlasChangeCosplay.TYPE type = AtlasChangeCosplay.TYPE.Disable;
		// An unowned card still gets the enabled picture when the detail view is requested.
		if (userCosplay != null || viewDetail)
		{
			type = AtlasChangeCosplay.TYPE.Enable;
		}
		AtlasChangeCosplay.Draw(obj_cosplayImage, cosplayBase, type);
		obj_cosplayImage.SetActive(true);

		if (cosplayBase.isNew)
		{
			obj_new.SetActive(true);
		}
		else
		{
			obj_new.SetActive(false);
		}

		// コスプレ名設定
		obj_nameFirst.text = cosplayBase.name1;
		// A one-line name hides the second label and moves the first label down to y -68 to take
		// its place.
		if (cosplayBase.name2 != string.Empty)
		{
			obj_nameLast.text = cosplayBase.name2;
		}
		else
		{
			obj_nameLast.gameObject.SetActive(false);
			obj_nameFirst.transform.localPosition = new Vector3(0, -68, 0);
		}

		obj_rare.GetComponent<UISprite>().spriteName = cosplayBase.imgRare;
		obj_rare.SetActive(true);

		if (!hideLevel && viewDetail)
		{
			// レベルの表示
			obj_cosplayDetailLevel.SetActive(true);
		}
		if (!hideLevel && userCosplay != null)
		{
			// The level is split into digit sprites. For lv 23, the ones slot gets score_num_3 and
			// the tens slot gets score_num_2. For lv 7, the ones slot gets score_num_7 and the
			// tens slot is hidden. For lv 0, the ones slot is left untouched.
			int lv = userCosplay["lv"].ToInt();
			// レベル
			GameObject o_lv1 = viewDetail ? obj_cosplayDetailLevel.transform.FindChild("NowLevel/Level1").gameObject : obj_level1;
			GameObject o_lv10 = viewDetail ? obj_cosplayDetailLevel.transform.FindChild("NowLevel/Level10").gameObject : obj_level10;
			if (lv > 0)
			{
				o_lv1.SetActive(true);
				o_lv1.GetComponent<UISprite>().spriteName = string.Format("{0}{1}", "score_num_", (lv % 10));
			}
			if (lv > 9)
			{
				o_lv10.SetActive(true);
				o_lv10.GetComponent<UISprite>().spriteName = string.Format("{0}{1}", "score_num_", (lv / 10));
			}
			else
			{
				o_lv10.SetActive(false);
			}

			if (!viewDetail)
			{
				obj_levelBG.SetActive(true);
			}
			isHas = true;
		}
		else if (!hideLevel && viewDetail)
		{
			// In detail view, an unowned card gets the mod_32 sprite on the detail level
			// background.
			var objCosplayShadowLevel = obj_cosplayDetailLevel.transform.FindChild("CosplayDetailLvBG").gameObject;
			UISprite us = objCosplayShadowLevel.GetComponent<UISprite>();
			us.spriteName = "mod_32";
		}

		if (!hideLevel && viewDetail)
		{
			// 最大Lv.
			int lv = cosplayBase.GetMaxLevel();
			GameObject o_lv10 = obj_cosplayDetailLevel.transform.FindChild("MaxLevel/Level10").gameObject;
			GameObject o_lv1 = obj_cosplayDetailLevel.transform.FindChild("MaxLevel/Level1").gameObject;
			if (lv > 0)
			{
				o_lv1.SetActive(true);
				o_lv1.GetComponent<UISprite>().spriteName = string.Format("{0}{1}", "score_num_", (lv % 10));
			}
			if (lv > 9)
			{
				o_lv10.SetActive(true);
				o_lv10.GetComponent<UISprite>().spriteName = string.Format("{0}{1}", "score_num_", (lv / 10));
			}
		}

		// 選択ボックスの背景
		SetBackground();
	}


	/// <summary>
	/// コスプレIdから表示を行う
	/// </summary>
	public void DrawCosplayId(int cosplayId)
	{
		DrawCosplayId(cosplayId, false);
	}

	public void DrawCosplayId(int cosplayId, bool viewDetail)
	{
		// マスターからコスプレを取得
		CosplayBase cosplayBase = (CosplayBase)GameData.masterData.GetList("cosplay_base").Find(
			delegate(Dictionary<string, string> d)
		{
			// Master rows hold strings, so card_id is parsed before it is compared with the int
			// id.
			return StringExtensions.ToInt(d["card_id"]) == cosplayId;
		}
		);

		// For an unknown id nothing is drawn and the tile keeps its previous state.
		if (cosplayBase == null)
		{
			return;
		}

		// Set Cosplay Data
		SetCosplayBase(cosplayBase);
		Draw(viewDetail);
	}

	public void SetBackground()
	{
		UISprite sprite = this.transform.FindChild("Background").GetComponent<UISprite>();

		// The equipped check comes first, so a card that is both equipped and mutate gets the
		// selected frame.
		if (cosplayBase.card_id == GameData.userData.GetInt(Api.Key.EquipCardID))
		{
			sprite.spriteName = "costumebox_selected";
		}
		else if (cosplayBase.card_id == GameData.userData.GetInt(Api.Key.MutateCardID))
		{
			sprite.spriteName = "costumebox2";
		}
		else
		{
			sprite.spriteName = "costumebox";
		}
	}

}
