/*
 * Dialog shown before the UFO game starts that suggests up to three cosplays from the
 * galaxy_recommend master list. Awake preselects the equipped card, and Start draws its detail box
 * and fills the slots, where owned cosplays can be tapped and unowned ones are greyed. Tapping a
 * slot shows it and makes it the selection. The start button equips the selection through
 * ChengeCosplay and then calls moveToGame, while closing calls closeFunc before the base close.
 * GalaxyPanelMain assigns both callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using static Api;


public class GalaxyRecommendView : DialogBase
{
	public Action moveToGame;
	public Action closeFunc;

	/// <summary>
	/// Card to equip on start; it begins as the equipped card and changes when an owned slot is
	/// tapped.
	/// </summary>
	private int recommendCosplayId;


	protected override void Awake ()
	{
		UILabel tapRecommendMessage = transform.FindChild ("InnerBG/Label").GetComponent<UILabel>();
		tapRecommendMessage.text = L10n.Get ("タップでコスプレするゾ！");
		recommendCosplayId = GameData.userData.GetInt (Api.Key.EquipCardID);
	}

	protected override void Start ()
	{
		GameObject closeObj   = transform.FindChild ("button1").gameObject;
		GameObject startObj   = transform.FindChild ("ButtonUfoStart").gameObject;
		UIEventListener.Get (closeObj).onClick   = Close;
		UIEventListener.Get (startObj).onClick   = OnClickStart;
		// コスプレ耐久ゼロで出撃させてしまった時用
		ViewCosplay(GameData.userData.GetInt(Api.Key.EquipCardID));
		StartCoroutine ("ShowRecommend");

	}

	private IEnumerator ShowRecommend ()
	{
		List<Dictionary<string, string>> cosplayBases = GameData.masterData.GetList ("cosplay_base");
		List<Dictionary<string, string>> recommendCosplays = GameData.masterData.GetList ("galaxy_recommend");
		List<Dictionary<string, object>> userCosplays = GameData.userData.GetList (Key.Card);
		// Slot numbers follow master list order. With five recommend rows, cnt goes 1, 2, 3, and
		// the fourth increment breaks the loop, so later rows are ignored.
		int cnt = 1;
		foreach(GalaxyRecommend recommend in recommendCosplays){
			CosplayBase cosplayBase = (CosplayBase)cosplayBases.Find (delegate(Dictionary<string, string> d) {
				return d["card_id"] == recommend.mainId.ToString ();
			});
			Dictionary<string, object> cosplay = userCosplays.Find (delegate(Dictionary<string, object> d) {
				return d["id"].ToString () == cosplayBase.card_id.ToString ();
			});
			GameObject img = transform.FindChild(string.Format ("InnerBG/Cos{0}/Sprite", cnt)).gameObject;
			// Only owned cosplays get the click handler and the recommend record it reads back.
			if (cosplay != null) {
				GameObject button = transform.FindChild(string.Format ("InnerBG/Cos{0}", cnt)).gameObject;
				button.GetComponent<GalaxyRecommendData>().recommend = recommend;
				UIEventListener.Get(button).onClick = OnClickRecommendCosplay;
				img.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f); 	
			} else {
				img.GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 1f); // 灰色表示
			}
			AtlasChangeCosplay.Draw(img, cosplayBase, AtlasChangeCosplay.TYPE.Icon);
			img.SetActive(true);

			if (++cnt > 3)
				break;
		}

		yield break;
	}

	public void OnClickRecommendCosplay(GameObject go)
	{
		GalaxyRecommendData recommend = go.GetComponent<GalaxyRecommendData>();
		ViewCosplay (recommend.recommend.mainId);
		recommendCosplayId = recommend.recommend.mainId;
	}

	/// <summary>
	/// Fills the detail box from the master entry and the user's own card record, including its
	/// level. It draws nothing when the user lacks that card.
	/// </summary>
	private void ViewCosplay(int cosplayId)
	{
		List<Dictionary<string, string>> cosplayBases = GameData.masterData.GetList ("cosplay_base");
		CosplayBase cosplayBase = (CosplayBase)cosplayBases.Find (delegate(Dictionary<string, string> d) {
			return d["card_id"] == cosplayId.ToString ();
		});
		List<Dictionary<string, object>> userCosplays = GameData.userData.GetList (Key.Card);
		Dictionary<string, object> cosplay = userCosplays.Find (delegate(Dictionary<string, object> d) {
			return d["id"].ToInt () == cosplayId;
		});
		if (cosplay == null) {
			return;
		}

		GameObject image     = transform.FindChild ("CosplayBox/CosplayImage").gameObject;
		UILabel nameFirst    = transform.FindChild ("CosplayBox/NameFirst").GetComponent<UILabel>();
		UILabel nameLast     = transform.FindChild ("CosplayBox/NameLast").GetComponent<UILabel>();
		UISprite rareImage    = transform.FindChild ("CosplayBox/RareImage").GetComponent<UISprite>();
		AtlasNumber levelAtlas = transform.FindChild("CosplayBox/LevelBG/Level").GetComponent<AtlasNumber>();
		AtlasChangeCosplay.Draw (image, cosplayBase, AtlasChangeCosplay.TYPE.Enable);
		nameFirst.text = cosplayBase.name1;
		nameLast.text  = cosplayBase.name2;
		rareImage.spriteName = cosplayBase.imgRare;
		levelAtlas.number = cosplay["lv"].ToInt ();
		image.SetActive (true);
	}

	/// <summary>
	/// Equips the selected card with its level from the user's record. If that card was the mutate
	/// card, the mutate slot takes the previously equipped card, so the two swap. A card the user
	/// does not own leaves the data unchanged.
	/// </summary>
	private void ChengeCosplay(int selectCosplayId)
	{
		//現在のもの
		int equipCosplayId = GameData.userData.GetInt (Key.EquipCardID);
		int mutateCosplayId = GameData.userData.GetInt (Key.MutateCardID);
		List<Dictionary<string, object>> userCosplays = GameData.userData.GetList (Key.Card);
		Dictionary<string, object> selectCosplay = userCosplays.Find (delegate(Dictionary<string, object> d) {
			return d["id"].ToInt () == selectCosplayId;
		});
		Dictionary<string, object> equipCosplay = userCosplays.Find (delegate(Dictionary<string, object> d) {
			return d["id"].ToInt () == equipCosplayId;
		});
		if (selectCosplay != null) {
			GameData.userData.Set(Key.EquipCardID, selectCosplay["id"]);
			GameData.userData.Set(Key.EquipCardLevel, selectCosplay["lv"]);
			if (selectCosplayId == mutateCosplayId) {
				GameData.userData.Set(Key.MutateCardID, equipCosplay["id"]);
				GameData.userData.Set(Key.MutateCardLevel, equipCosplay["lv"]);
			}
		}
	}

	///ゲームスタートを押した
	public void OnClickStart(GameObject go)
	{
		// Equipping happens before moveToGame, so the game starts with the chosen card.
		ChengeCosplay(recommendCosplayId);
		moveToGame ();

	}

	public override void Close(GameObject go)
	{
		// closeFunc is optional, and the base close runs whether or not it is set.
		if (closeFunc != null)
			closeFunc ();
		base.Close (go);
	}

}
