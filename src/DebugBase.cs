/*
 * Shared base for the debug dialog pages. Awake removes the dialog outside debug builds, wires
 * four page tabs that each open a Debug prefab and close this one, and wires the close button.
 * Subclasses fill dataParams and start DebugUpdate, which sends one debug API request at a time
 * and then reloads the Title scene unless the request carries an unLoadLevelTitle key.
 * DebugRefreshParameter clears a fixed set of locally stored preferences.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DebugBase : DialogBase
{
	protected GameObject panelMain;
	private GameObject page1;
	private GameObject page2;
	private GameObject page3;
	private GameObject page4;

	/// <summary>
	/// Set while a request is in flight, so repeated clicks do not send overlapping requests.
	/// </summary>
	private bool isExec = false;
	/// <summary>
	/// APIパラメータ 子クラスでもパラメータとしても使えるようインスタンス生成
	/// </summary>
	protected Dictionary<string,object> dataParams = new Dictionary<string, object>();

	/// <summary>
	/// Sealed, so subclasses do their own setup in Start. Destroy only takes effect after the
	/// current frame's update, so the lookups and wiring below still run before the object goes
	/// away.
	/// </summary>
	protected sealed override void Awake()
	{
		if(!Debug.isDebugBuild){
			Destroy(this.gameObject);
		}


		panelMain = GameObject.Find("PanelMenu").gameObject;

		page1 = transform.FindChild("BG/Page1").gameObject;
		page2 = transform.FindChild("BG/Page2").gameObject;
		page3 = transform.FindChild("BG/Page3").gameObject;
		page4 = transform.FindChild("BG/Page4").gameObject;
		UIEventListener.Get(page1).onClick = OnClickPage1;
		UIEventListener.Get(page2).onClick = OnClickPage2;
		UIEventListener.Get(page3).onClick = OnClickPage3;
		UIEventListener.Get(page4).onClick = OnClickPage4;

		GameObject buttonClose = transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(buttonClose).onClick = Close;
	}
	public void OnClickPage1(GameObject go)
	{
		// The new page is opened before this dialog closes, and the clicked object is passed on to
		// Close.
		DialogController.Open(panelMain, "Debug/Debug", false);
		Close(go);
	}
	public void OnClickPage2(GameObject go)
	{
		DialogController.Open(panelMain, "Debug/Debug2", false);
		Close(go);
	}
	public void OnClickPage3(GameObject go)
	{
		DialogController.Open(panelMain, "Debug/Debug3", false);
		Close(go);
	}
	public void OnClickPage4(GameObject go)
	{
		DialogController.Open(panelMain, "Debug/Debug4", false);
		Close(go);
	}

	//バトル
	public void OnClickBattleResult(GameObject go)
	{
		SceneLoader.LoadLevel("BattleResult", false);
		Close(go);
	}


	/// <summary>
	/// Sends dataObject as a DebugUpdate API request and waits for SendRequest to finish before
	/// checking req.error.
	/// </summary>
	protected IEnumerator DebugUpdate(Dictionary<string,object> dataObject)
	{
		if(isExec)
		{
			yield break;
		}

		isExec = true;

		RequestController req = RequestController.Create(Api.RequestApi.DebugUpdate, dataObject);
		req.errorDialogParent = this.gameObject;
		// The request does not open its own error dialog; the error is shown below, with this
		// dialog as its parent.
		req.openErrorDialogApi = false;
		yield return StartCoroutine(req.SendRequest());

		if(req.error)
		{
			req.OpenErrorDailog();
			// Only this error path clears isExec. After a success the flag stays set, so further
			// calls on this instance return at once while the scene changes.
			isExec = false;
			yield break;
		}

		//unLoadLevelTitle ＝　trueの場合、復帰が必要
		if(dataObject.ContainsKey("unLoadLevelTitle"))
		{
			yield break;
		}

		SceneLoader.LoadLevel("Title", false);
	}

	/// <summary>
	/// Deletes each listed key that exists and leaves every other preference untouched.
	/// </summary>
	protected void DebugRefreshParameter()
	{
		List<string> list = new List<string>(){
			GamePlayerPrefs.RalbenorId,
			GamePlayerPrefs.PlayerId,
			GamePlayerPrefs.CheckAuthCode,
			GamePlayerPrefs.LastNoticeId,
			GamePlayerPrefs.LastNoticeExtraId,
			GamePlayerPrefs.MasterDataIv1,
			GamePlayerPrefs.MasterDataIv2,
			GamePlayerPrefs.MasterDataIv3,
			GamePlayerPrefs.AgeVerifyCulc,
			GamePlayerPrefs.CosplaySortRare,
			GamePlayerPrefs.CosplaySortSkill,
			GamePlayerPrefs.SupporterSortRare,
			GamePlayerPrefs.SupporterSortSkill,
			GamePlayerPrefs.SortCosplaySkill,
			GamePlayerPrefs.SortCosplayTab,
			GamePlayerPrefs.SortCosplayOnlyHas,
			GamePlayerPrefs.SortSupporterSkill,
			GamePlayerPrefs.SortSupporterTab,
			GamePlayerPrefs.SortSupporterOnlyHas,
			GamePlayerPrefs.BattleCosplaySortRare,
			GamePlayerPrefs.BattleSupporterSortRare,
			GamePlayerPrefs.SortBattleCosplaySkill,
			GamePlayerPrefs.SortBattleCosplayTab,
			GamePlayerPrefs.SortBattleCosplayOnlyHas,
			GamePlayerPrefs.SortBattleSupporterSkill,
			GamePlayerPrefs.SortBattleSupporterTab,
			GamePlayerPrefs.SortBattleSupporterOnlyHas,
			GamePlayerPrefs.SortAdultRare1000,
			GamePlayerPrefs.SortAdultRare2000,
			GamePlayerPrefs.SortAdultRare3000,
			GamePlayerPrefs.SortAdultOnlyHas1000,
			GamePlayerPrefs.SortAdultOnlyHas2000,
			GamePlayerPrefs.SortAdultOnlyHas3000,
			GamePlayerPrefs.AssetBundleDownloadType1,
			GamePlayerPrefs.AssetBundleDownloadType2,
			GamePlayerPrefs.AssetBundleDownloadTypeAudio,
			GamePlayerPrefs.LastAppVersion,
			GamePlayerPrefs.Language,
			GamePlayerPrefs.InquiryPermit
		};

		foreach(string item in list){
			if(GamePlayerPrefs.KeyExists(item)){
				GamePlayerPrefs.Delete(item);
			}
		}
	}
}
