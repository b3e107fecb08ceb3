/*
 * Shows the localized congratulation text for unlocking the extra missions, together with the
 * character of the given category, looked up through a MissionCharacterYard.
 */
using UnityEngine;

public class EventMissionExtraLabel : MonoBehaviour
{
	public GameObject missioinCharaYard = null;

	//=========================================================
	//	描画
	//=========================================================

	public void Draw (int categoryId)
	{
		GameObject chara = transform.FindChild ("IconChara").gameObject;

		UISprite charaSheet = chara.GetComponent<UISprite> ();
		UILabel label1 = transform.FindChild ("Label1").GetComponent<UILabel> ();
		UILabel label2 = transform.FindChild ("Label2").GetComponent<UILabel> ();

		label1.text = L10n.Get ("全ミッションビンゴおめでとう！");
		label2.text = L10n.Get ("エクストラミッションがかいほうされたよ！");

		// キャラ
		var charaYard = missioinCharaYard.GetComponent<MissionCharacterYard> ();
		charaSheet.atlas = charaYard.GetCharaAtlas (charaYard.GetAtlasIndexFromCategoryId (categoryId));
		// Passes false as the second argument, where EventMissionListExtra passes the mission's
		// cleared flag.
		charaSheet.spriteName = charaYard.CharaSpriteName (categoryId, false);

		chara.SetActive (true);

	}
}
