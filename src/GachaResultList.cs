/*
 * Lists several gacha prizes in a scroll view. Awake caches the scroll view and grid and wires the
 * close button. The caller assigns gachaResultList and then calls Draw, which adds one prefab row
 * per record and hands each record to that row's GachaResultListIn to draw.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガシャ結果リストダイアログ.
/// </summary>
public class GachaResultList : DialogBase
{
	public GameObject listPrefab;

	// スクロールビュー
	private UIScrollView uiScrollView;

	// グリッド
	private UIGrid uiGrid;

	// ガシャ結果リスト
	public List<Dictionary<string, object>> gachaResultList;	
	
	/// <summary>
	/// 起動時処理.
	/// </summary>
	protected override void Awake() {
		this.uiScrollView = this.transform.FindChild("BG/InnerBG/ScrollView").GetComponent<UIScrollView>();
		this.uiGrid = this.uiScrollView.transform.FindChild("GridGachaList").GetComponent<UIGrid>();
		
		// 閉じるボタンイベント追加
		var btnClose = this.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(btnClose).onClick = this.Close;

	}
	
	/// <summary>
	/// ダイアログを作成
	/// </summary>
	public void Draw() {
		// gachaResultList must be assigned before this call. Each call adds rows without removing
		// earlier ones.
		this.SetGachaResultGridList(this.uiGrid, this.gachaResultList);
	}

	/// <summary>
	/// 戦利品一覧のグリッドを作成する
	/// </summary>
	/// <param name="uiGrid">UIグリッド</param>
	/// <param name="listPrize">報酬リスト</param>
	private void SetGachaResultGridList(UIGrid uiGrid, List<Dictionary<string, object>> listPrize) {
		Vector3 objPos = new Vector3 (0.0f, 0.0f, 0.0f);
		Vector3 viewObjScale = new Vector3 (1f, 1f, 1f);
		Quaternion objRotation = Quaternion.identity;

		int num = 1;
		foreach (var record in listPrize ) {
			GameObject viewRecordList = Instantiate(this.listPrefab) as GameObject;
			viewRecordList.transform.parent = uiGrid.transform;	
			viewRecordList.transform.localPosition = objPos;
			viewRecordList.transform.localRotation = objRotation;
			viewRecordList.transform.localScale = viewObjScale;
			// Offsetting by 10000 gives names like PrizeNo10001 and PrizeNo10002, all the same
			// length, so alphabetical name order matches list order.
			viewRecordList.name = string.Format("PrizeNo{0}", 10000 + num);

			this.SetPrizeListIn(viewRecordList, record);
			num++;
		}
		
		// 必要！リセットしないとスクロールが動かない。
		this.uiScrollView.ResetPosition();	
	}
	
	/// <summary>
	/// ボックスリストへ情報を設定
	/// </summary>
	/// <param name="viewList">リストオブジェクト</param>
	/// <param name="record">レコード</param>
	private void SetPrizeListIn(GameObject viewList, Dictionary<string, object> record) {
		var gachaResultListIn = viewList.GetComponent<GachaResultListIn>();
		gachaResultListIn.gachaResultPrize = record;
		gachaResultListIn.Draw();
	}

	public override void Close(GameObject go)
	{
		// Closes this dialog's own object, whatever go is passed.
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close (this.gameObject);
	}

}
