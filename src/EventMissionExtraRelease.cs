/*
 * Dialog announcing the extra mission release. The close button just closes it; the extra button
 * opens the event mission top dialog on parentObj and then closes this one.
 */
using UnityEngine;

public class EventMissionExtraRelease : DialogBase
{

	public GameObject parentObj;

	//=========================================================
	//	初期化
	//=========================================================

	protected override void Awake()
	{
		GameObject closeBtn = transform.FindChild("BG/ButtonClose").gameObject;
		GameObject eventMissionBtn = transform.FindChild("BG/ButtonExtra").gameObject;

		UIEventListener.Get( closeBtn ).onClick = OnClickCloseBtn;
		UIEventListener.Get( eventMissionBtn ).onClick = OnClickEventMission;
	}

	// リストへ戻る
	public void OnClickCloseBtn(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		Close(gameObject);
	}

	// エクストラミッション
	public void OnClickEventMission(GameObject go)
	{
		// このポップアップにたいして親のオブジェクトにポップアップでエクストラミッションに行く
		DialogController.Open (parentObj, "EventMission/EventMissionTop2", true);
		Close(gameObject);
	}

	public override void Close( GameObject go ) {
		base.Close( go );
	}
	
}
