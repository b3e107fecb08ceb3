/*
 * Shown at the start of a ranking period. Draw compares the two league ids to show either the
 * new-class panel or the stay panel, then shows the new league's icon and name. OK removes the
 * stored ranking result and status from additionalStore and closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingStart : DialogBase
{
	public int oldLeagueId = 1;
	public int newLeagueId = 1;

	protected override void Awake()
	{
		UILabel label = transform.FindChild ("BG/Interval").GetComponent<UILabel>();
		label.text = L10n.Get("期間");
	}

	public void Draw ()
	{
		// 現在の位置で確定
		if(newLeagueId > oldLeagueId) {
			transform.FindChild("ResultNew").gameObject.SetActive(true);
		} else {
			transform.FindChild("ResultStay").gameObject.SetActive(true);
		}

		// 自分の参戦中のリーグ情報を取得
		List<Dictionary<string, string>> masterLeagueBase =  GameData.masterData.GetList("league_base");
		LeagueBase league = (LeagueBase)masterLeagueBase.Find(d=>d["id"].ToString() == newLeagueId.ToString());
		
		// 表示の leagueIcon
		GameObject leagueSprite = transform.FindChild("ClassBG/Class").gameObject;
		GameObject leagueText = transform.FindChild("ClassBG/Name").gameObject;
		
		// With no matching league, the icon and name keep their prefab contents but are still
		// shown.
		if(league != null) {
			// leagueIcon画像を設定
			leagueSprite.GetComponent<UISprite>().spriteName = league.IcoName;
			leagueText.GetComponent<UILabel>().text = league.name;
		}
		leagueSprite.SetActive(true);
		leagueText.SetActive(true);
		// OK ボタン追加
		DisplayBase();
	}
	
	private void DisplayBase() {
		GameObject closeBtn = transform.FindChild("ButtonOK").gameObject;
		UIEventListener.Get(closeBtn).onClick = OnClickButtonOK;
	}

	/// <summary>
	/// Virtual, so a subclass can replace what confirming does.
	/// </summary>
	public virtual void OnClickButtonOK(GameObject go) {
		// SessionDataをクリアする
		GameData.userData.additionalStore.Remove(Api.Key.RankingResult);
		GameData.userData.additionalStore.Remove(Api.Key.RankingStatus);

		Close(go);
	}
}
