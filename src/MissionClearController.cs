/*
 * Shows the mission-clear screen from the mission dictionary cached as runMissionCurrentMission
 * and the result cached as runMissionResult. It sets the score, the mission sheet and rival art,
 * the reward, the next-mission date and a note. A completion voice line plays only while a skip
 * flag kept in RefCache is false, and the flag is set to true right after, so later instances stay
 * silent while it stays true. A coroutine then waits some frames and asks AssetSweeper to unload
 * unused assets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* ------------------------------------------
 * ScreenView/MissionClear
 * ------------------------------------------ */
public class MissionClearController : MonoBehaviour {
	const int DistanceMissionTypeId = 20;

	/// <summary>
	/// InitializeSheet picks atlases from these lists by index: mSheet by mission rank in groups of
	/// five, and mChar by character id in blocks of a thousand.
	/// </summary>
	public List<UIAtlas> mSheet = new List<UIAtlas>();
	public List<UIAtlas> mChar = new List<UIAtlas>();
	
	// ----- MonoBehaviour -----
	void Awake () {
		Dictionary<string, System.Object> data = RefCache.Get<Dictionary<string, System.Object>>("runMissionCurrentMission");
		
		InitializeResult(data);
		InitializeSheet(data);
		InitializeReward(data);
		InitializeNextMissionDate();
		InitializeNote();
		
		if (!isSkipVoice) {
			// Frame parity picks one of the two voice lines.
			if (Time.frameCount % 2 == 0) {
				AudioUtil.PlaySingleVoice ("say_mission_complete_a");
			} else {
				AudioUtil.PlaySingleVoice ("say_mission_complete_b");
			}
			isSkipVoice = true;
		}
		
		// 演出で利用したspriteはこのControllerのプレハブが解放されたタイミングで全てchrXXX_YYYとリンクを切られる
		// chrXXXは大量のメモリを使うので明示的にメモリ解放する
		StartCoroutine("ResourcesUnloadUnusedAssets");
	}
	
	// ----- click -----
	public void OnClickButton1 () {
		RunDialogController.ShowDialog(gameObject);
	}
	
	// ----- Initialization -----
	
	bool isSkipVoice {
		get {
			return GetSkipVoice();
		}
		set {
			SetSkipVoice(value);
		}
	}
	
	bool GetSkipVoice () {
		return RefCache.Contains("MissionClearController.skipVoice") ? 
			RefCache.Get<string>("MissionClearController.skipVoice").ToBool() : 
			false;
	}
	
	void SetSkipVoice (bool value) {
		RefCache.Set("MissionClearController.skipVoice", value.ToString());
	}
	
	/// <summary>
	/// 結果を反映する
	/// </summary>
	void InitializeResult(Dictionary<string, System.Object> data) {
		long resultValue = RefCache.Get<object>("runMissionResult").ToLong();
		if (data["mission_type_id"].ToInt() == DistanceMissionTypeId) {
			// 結果でpointの表示が小数点以下ありのタイプ
			transform.Find("recordPoint1").gameObject.SetActive(false);
			
			// Distance results are held in tenths: 1234 shows 123 in recordPoint2 and 4 in the
			// decimal sprite, which reads as 123.4.
			int resultValue1 = Mathf.FloorToInt(resultValue / 10.0f);
			SpriteNumber recordPoint2 = transform.Find("recordPoint2").GetComponent<SpriteNumber>();
			recordPoint2.number = resultValue1;
			
			long resultValue2 = resultValue % 10;
			SpriteNumber recordPoint2Decimal = transform.Find("recordPoint2Decimal").GetComponent<SpriteNumber>();
			recordPoint2Decimal.number = resultValue2;
			
			transform.Find("sheet/missionDetail").GetComponent<UILabel>().text = data["mission_message"].ToString();
		} else {
			// 結果でpointの表示は整数値だけタイプ
			transform.Find("recordPoint2").gameObject.SetActive(false);
			transform.Find("recordPoint2Decimal").gameObject.SetActive(false);
			transform.Find("recordPoint2DecimalPoint").gameObject.SetActive(false);
			
			SpriteNumber recordPoint1 = transform.Find("recordPoint1").GetComponent<SpriteNumber>();
			recordPoint1.number = resultValue;
			
			transform.Find("sheet/missionDetail").GetComponent<UILabel>().text = data["mission_message"].ToString();
		}
	}
	
	void InitializeSheet(Dictionary<string, System.Object> data) { // お題の紙を反映する
		// A unit_type of 3 gives the sprite name unit_03_jp.
		transform.Find("unit").GetComponent<UISprite>().spriteName = "unit_" + string.Format("{0:D2}", data["unit_type"].ToInt()) + "_jp";
		
		// スプライトの反映
		UISprite mSprite = transform.Find("sheet").GetComponent<UISprite>();
		// Ranks 1 to 5 use mSheet[0], ranks 6 to 10 use mSheet[1], and so on.
		mSprite.atlas = (mSheet[((data["mission_rank"].ToInt() - 1) / 5)]);
		mSprite.spriteName = string.Format("mission_sheet_{0}", data["mission_rank"].ToString());
		
		transform.Find("sheet/missionRival").GetComponent<UILabel>().text = L10n.Format("{0}人目 {1}", data["mission_rank"].ToString(), data["character_name"].ToString());
		
		transform.Find("sheet/missionType").GetComponent<UISprite>().spriteName = "mission_" + data["mission_type_id"].ToString() + "_jp";
		
		// 対戦キャラのアイコンをチェンジ
		UISprite mRivalIcon = transform.Find("sheet/rivalImg").GetComponent<UISprite>();
		// Id 1234 gives 1234/100 = 12, minus 1 = 11, then /10 = 1, so mChar[1]; ids 100 to 1099
		// map to mChar[0].
		mRivalIcon.atlas = (mChar[(data["mission_character_id"].ToInt() / 100 - 1) / 10]);
		mRivalIcon.spriteName = string.Format("mission_chr{0}_02", data["mission_character_id"]);
	}
	
	void InitializeReward(Dictionary<string, System.Object> data) { // 報酬を反映する
		int itemId = data["item_id"].ToInt();
		// This dictionary uses the key kind, where reward rows use item_kind.
		int itemKind = data["kind"].ToInt();
		int itemNum = data["item_num"].ToInt();
		
		GameObject imageObj = transform.Find("sheet/rewardImg").gameObject;
		GameObject numberObj = transform.Find("sheet/rewardNum").gameObject;
		
		RewardView reward = new RewardView(itemId, itemKind, itemNum);
		reward.SetImage(imageObj, RewardView.ImageType.Icon);
		reward.SetMissionRewardNum(numberObj.GetComponent<UILabel>());
	}
	
	/// <summary>
	/// 次のお題の開始日を反映する
	/// </summary>
	void InitializeNextMissionDate() { // 日付
		// The date is shown only when no next mission is cached.
		if(RefCache.Get<Dictionary<string, System.Object>>("runMissionNextMission") != null) {
			return ;
		}
		
		string datetime = RefCache.Get<object>("runMissionNextDate").ToString();
		if (string.IsNullOrEmpty(datetime)) {
			return ;
		}
		
		DateTime nextMissionDate = System.DateTime.Parse(datetime);
		// The localized text itself serves as the DateTime format pattern, so M, d, H and mm in it
		// become the month, day, hour and minutes.
		transform.Find("note2").GetComponent<UILabel>().text = nextMissionDate.ToString(L10n.Get("次のミッションはM/d H:mmにはじまるゾ！"));
	}
	
	void InitializeNote () {
		transform.Find("note1").GetComponent<UILabel>().text = L10n.Get("ごほうびはじゅしん箱で受け取れるゾ！");
	}
	
	IEnumerator ResourcesUnloadUnusedAssets () {
		// Waits eight frames before sweeping, and skips the sweep if AssetSweeper is already
		// running.
		for (int i = 0; i < 8; ++i) {
			yield return null;
		}
		
		if (AssetSweeper.isRunning) {
			yield break;
		}
		AssetSweeper.UnloadUnusedAssets();
	}
}
