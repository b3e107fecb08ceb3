/*
 * Builds the list of support seats from GameData.userData.additionalStore and creates one
 * ViewYellList row per seat entry. Each row gets callbacks back into this view, and the OtonaList
 * and SkillList dialogs opened from here receive Refresh, which clears the grid and builds it
 * again. Draw must run before any click, because it sets panelMain, which every dialog opened here
 * uses as its parent. The isExec flag is shared by the click handlers and Refresh, so a Refresh
 * that arrives while a handler is running returns without rebuilding.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void DelegateRefreshYellList();
public delegate void DelegateOnClickSeatList();

public class ViewYell : MonoBehaviour
{
	public GameObject yellList;

	private bool isExec;
	private GameObject panelMain;
	private UIGrid uiScrollGrid;


	private void Awake ()
	{
		uiScrollGrid = transform.FindChild("Grid").GetComponent<UIGrid>();
	}

	public void Draw ()
	{
		panelMain = GameObject.Find("PanelMenu").gameObject;

		GameObject seatList = transform.FindChild("ButtonSeatList").gameObject;
		UIEventListener.Get(seatList).onClick = OnClickSeatList;

		DrawStart();
	}

	private void DrawStart ()
	{
		SetAdultToSeat();
	}

	/// <summary>
	/// おとなを座席に表示
	/// </summary>
	private void SetAdultToSeat ()
	{
		Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
		Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
		Quaternion rot = Quaternion.identity;

		// Destroy is deferred until the end of the frame, so the children stay at their indices
		// and GetChild(i) remains valid for the whole loop.
		int childCount = uiScrollGrid.transform.childCount;
		//子要素が0より大きい場合、子要素を削除
		if (childCount > 0) {
			for (int i = 0; i < childCount; i++) {
				Destroy(uiScrollGrid.transform.GetChild(i).gameObject);
			}
		}

		// Cast to a dictionary further down, only for locked seats.
		object releaseInfo = GameData.userData.additionalStore [Api.Key.YellSeatReleaseInfo];
		Dictionary<string, object> releaseCondition = new Dictionary<string, object>();


		Dictionary<string, object> yellSeatData = (Dictionary<string, object>)GameData.userData.additionalStore [Api.Key.YellSeat];
		foreach (KeyValuePair<string, object> item in yellSeatData) {
			GameObject obj = Instantiate(yellList) as GameObject;
			obj.transform.parent = uiScrollGrid.transform;
			obj.transform.localPosition = pos;
			obj.transform.localScale = scale;
			obj.transform.localRotation = rot;

			ViewYellList viewYellList = obj.GetComponent<ViewYellList>();
			viewYellList.panelMain = panelMain;
			// The seat keys are parsed as integers, so each key in YellSeat must be a numeric
			// string.
			viewYellList.index = int.Parse(item.Key);
			viewYellList.seatInfo = (Dictionary<string, object>)item.Value;

			viewYellList.refreshYellList = new DelegateRefreshYellList(Refresh);
			viewYellList.onClickSeatList = new DelegateOnClickSeatList(OnClickSeatList);
			viewYellList.onClickSkillList = new DelegateOnClickSkillList(OnClickSkillList);

			AdultSeat adultSeat = new AdultSeat((Dictionary<string, object>)item.Value);

			if (adultSeat.IsLocked()) {
				releaseCondition = new Dictionary<string, object> {};

				
				foreach (KeyValuePair<string, object> releaseItem in (Dictionary<string, object>)releaseInfo) {
					Dictionary<string, object> info = (Dictionary<string, object>)releaseItem.Value;

					if (info["condition_status"].ToInt() == 1) {
						continue;
					}
					

					releaseCondition = info;
					
					if (releaseItem.Key == item.Key.ToString()) {
						break;
					}
				}

				if (releaseCondition == null || releaseCondition == null) {
					continue;
				}
				
				viewYellList.releaseCondition = releaseCondition;
			}

			viewYellList.Draw();
		}

		// Tells UIGrid to lay out the new rows again.
		uiScrollGrid.repositionNow = true;
	}



	/// <summary>
	/// 空き座席をクリックされた時
	/// </summary>
	/// <param name="go">Go.</param>
	public void OnClickSeatList (GameObject go)
	{
		OnClickSeatList();
	}

	/// <summary>
	/// 空き座席をクリックされた時
	/// </summary>
	public void OnClickSeatList ()
	{
		if (isExec) {
			return;
		}
		isExec = true;
		//SE
		AudioPlayer.PlaySingleSE("Select");

		// Opened with the animation. The list dialog gets Refresh so it can rebuild the seats
		// later.
		GameObject obj = DialogController.Open(panelMain, "Yell/OtonaList", true);
		OtonaList otonaList = obj.transform.FindChild(DialogBase.childName).GetComponent<OtonaList>();
		otonaList.refreshYellList = new DelegateRefreshYellList(Refresh);

		isExec = false;
	}

	/// <summary>
	/// 特技一覧を開く
	/// </summary>
	/// <param name="adultBase">Adult base.</param>
	public void OnClickSkillList (AdultBase adultBase)
	{
		if (isExec) {
			return;
		}
		isExec = true;

		// Plays a random opening voice for Hiroshi, Misae or ActionK. Any other adult opens the
		// list without a voice.
		switch (adultBase.getAdultId()) {
			case AdultBase.AdultChara.Hiroshi:
				AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.HiroshiWindowOpen);
				break;
			case AdultBase.AdultChara.Misae:
				AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.MisaeWindowOpen);
				break;
			case AdultBase.AdultChara.ActionK:
				AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.KamenWindowOpen);
				break;
			default:
				break;
		}

		GameObject obj = DialogController.Open(panelMain, "Yell/SkillList", true);
		SkillList skillList = obj.transform.FindChild(DialogBase.childName).GetComponent<SkillList>();
		skillList.adultBase = adultBase;
		skillList.refreshYellList = new DelegateRefreshYellList(Refresh);
		// Draw runs while isExec is still set, so a Refresh it triggers synchronously returns
		// without rebuilding.
		skillList.Draw();
		
		isExec = false;
	}

	/// <summary>
	/// おうえん席を再描写する
	/// </summary>
	public void Refresh ()
	{
		if (isExec) {
			return;
		}
		isExec = true;
		SetAdultToSeat();
		isExec = false;
	}
	
}
