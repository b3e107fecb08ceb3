/*
 * Shows the ranking-up modal. Awake loads four player records from RefCache, draws the before,
 * after and neighbouring rows, and writes the share text. When the before row's position tween
 * finishes, BeginStarAnimation shows the after row, redraws the neighbouring row with its after
 * data, and plays a star scale tween that hides the stars when it ends. InitializeShare sets
 * leagueName and rankString and registers the share buttons that read them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ranking up controller.
/// </summary>
public class RankingUpController : MonoBehaviour
{

	void Awake()
	{
		// Placeholder text that InitializeShare replaces with the actual rank message.
		var label = transform.FindChild("BG/Label").GetComponent<UILabel>();
		label.text = L10n.Get("ランキングがこうしんされたゾ！");

		// The code reads the keys rankingBefore, rankingAfter, rankingOtherBefore and
		// rankingAfterNext; indexing a missing one throws KeyNotFoundException.
		rankingData = RefCache.Get<Dictionary<string, Dictionary<string, object>>>("runRankingRankingDetail");

		InitializeRanking(rankingData);

		InitializeShare(rankingData);
		StartCoroutine("ResourcesUnloadUnusedAssets");
	}

	public void OnClickButton1()
	{
		RunDialogController.ShowDialog(gameObject);
	}

	public void OnClickButton2(GameObject dummy)
	{
		SnsPlugin.LineStart(SNSMessage.GetRankingUpSNSMessage(SNSMessage.SNSType.Line, rankString, leagueName));
	}

	public void OnClickButton3(GameObject dummy)
	{
		SnsPlugin.TwitterStart(SNSMessage.GetRankingUpSNSMessage(SNSMessage.SNSType.Twitter, rankString, leagueName));
	}

	public void OnClickButton4(GameObject dummy)
	{
		SnsPlugin.FacebookStart(SNSMessage.GetRankingUpSNSMessage(SNSMessage.SNSType.Facebook, rankString, leagueName));
	}

	private Transform      rankingBefore;
	private Transform      rankingAfter;
	private Transform      rankingAfterNext;

	private Dictionary<string, Dictionary<string, object>> rankingData;

	private void InitializeRanking(Dictionary<string, Dictionary<string, object>> data)
	{
		var before = data["rankingBefore"];
		var after = data["rankingAfter"];
		var other = data["rankingOtherBefore"];

		// The before record takes the score and equipment from the after record. The before row
		// therefore differs from the after row only in the fields not copied here, such as rank.
		before["hi_point"] = after["hi_point"];
		before["equip_card_id"] = after["equip_card_id"];
		before["equip_card_lv"] = after["equip_card_lv"];
		before["equip_character_id"] = after["equip_character_id"];
		before["equip_character_lv"] = after["equip_character_lv"];


		rankingBefore = transform.Find("RankingPanel/RankingBefore");		
		var beforeRenderer = rankingBefore.Find("RankingList").GetComponent<RankingList>();
		InitializeRankingDetails(beforeRenderer, before);

		rankingAfter = transform.Find("RankingPanel/RankingAfter");		
		var afterRenderer = rankingAfter.Find("RankingList").GetComponent<RankingList>();
		InitializeRankingDetails(afterRenderer, after);

		rankingAfterNext = transform.Find("RankingPanel/RankingAfterNext");		
		var otherRenderer = rankingAfterNext.Find("RankingList").GetComponent<RankingList>();
		// The neighbouring row first shows its before data; BeginStarAnimation later redraws it
		// with rankingAfterNext.
		InitializeRankingDetails(otherRenderer, other);

		var tween = rankingBefore.GetComponent<TweenPosition>();
		// The switch to the after row waits for this slide tween to finish.
		tween.SetOnFinished(BeginStarAnimation);

	}

	private void InitializeRankingDetails(RankingList rankingRenderer, Dictionary<string, object> record)
	{
		var friendDetail = (FriendDetail)Util.ConvertDictionaryObjectToString(record);
		var cosplays = GameData.masterData.GetList("cosplay_base");
		// Finds the cosplay entry whose card_id string equals the equipped card id; the row is
		// drawn with that entry.
		var cosplay = (CosplayBase)cosplays.Find(s=>s["card_id"] == friendDetail.equip_card_id.ToString());
		rankingRenderer.Initialize(friendDetail, cosplay, false);
		rankingRenderer.Draw();	
	}

	private void InitializeShare(Dictionary<string, Dictionary<string, object>> data)
	{
		var before = data["rankingBefore"];
		var after = data["rankingAfter"];

		var league = (LeagueBase)GameData.masterData.GetList("league_base").Find(d=>d["id"].ToString().Equals(after["league"].ToString()));
		leagueName = league.name;
		rankString = after["rank"].ToString();

		var rank = string.Empty;
		// A positive old rank gives a from-to message, so 12 and 5 give a message that the rank
		// rose from 12 to 5. Zero or below shows only the new rank.
		if(before["rank"].ToInt() > 0)
		{
			rank = L10n.Format("ランキングが{0}位から{1}位にあがったゾ！", new object[] { before["rank"], after["rank"] });
		}
		else
		{
			rank = L10n.Format("ランキングが{0}位にあがったゾ！", new object[] { after["rank"] });
		}
		transform.Find("BG/Label").GetComponent<UILabel>().text = rank;

		var share_fb = transform.Find("Share/share_fb").gameObject;
		var share_li = transform.Find("Share/share_li").gameObject;
		var share_tw = transform.Find("Share/share_tw").gameObject;
		// The handlers are registered only after leagueName and rankString are set, and the share
		// buttons pass both values on.
		UIEventListener.Get(share_li).onClick = OnClickButton2;	
		UIEventListener.Get(share_tw).onClick = OnClickButton3;	
		UIEventListener.Get(share_fb).onClick = OnClickButton4;	
	}

	private void BeginStarAnimation()
	{
		// The after row replaces the before row at the end of the slide.
		rankingBefore.gameObject.SetActive(false);
		rankingAfter.gameObject.SetActive(true);
		var otherRenderer = rankingAfterNext.Find("RankingList").GetComponent<RankingList>();
		InitializeRankingDetails(otherRenderer, rankingData["rankingAfterNext"]);

		var starPack = transform.Find("StarPack");
		var tween = starPack.GetComponent<TweenScale>();
		// When the star scale finishes, EndStarAnimation hides the star pack again.
		tween.SetOnFinished(EndStarAnimation);
		starPack.gameObject.SetActive(true);
	}

	private void EndStarAnimation()
	{
		transform.Find("StarPack").gameObject.SetActive(false);
	}

	/// <summary>
	/// 一部のActiveとなっているUIにて、balanceセットがPrefabからアサインされていない為
	/// 次段階のUIの利用時にPrefabの名前がローディングされる問題がある為８フレのみUnload対象から外して行う
	/// </summary>
	/// <returns>The unload unused assets.</returns>
	private IEnumerator ResourcesUnloadUnusedAssets()
	{
		for(var i = 0; i < 8; i++)
		{
			yield return null;
		}
		// The loop body always exits, so this works as a single check: if the sweeper is running,
		// nothing is unloaded.
		while(AssetSweeper.isRunning)
		{
			yield break;
		}
		AssetSweeper.UnloadUnusedAssets();
	}

	/// <summary>
	/// Set in InitializeShare and passed by the three share buttons to the SNS message builder.
	/// </summary>
	private string leagueName;
	private string rankString;

}
