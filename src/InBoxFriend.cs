/*
 * Runs the friend-request tab of the inbox, filling a grid with one FriendStatus row per received
 * request. Start sets up the base badges, caches the scroll view, grid and dialog parent, then
 * builds the list. Each row gets Reload and ClickscrollView as callbacks, so a row can rebuild the
 * whole list after a reject or hide the scroll view during an accept. Rows that fail to draw are
 * destroyed straight away.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フレンドリストクラス
/// </summary>
public class InBoxFriend : InBoxBase
{
	/// <summary>
	/// リストアイテムのベース
	/// </summary>
	public GameObject listFriendBase;

	/// <summary>
	/// スクロールビュー
	/// </summary>
	private GameObject scrollView;

	/// <summary>
	/// グリッドリストの親
	/// </summary>
	private GameObject gridList;

	/// <summary>
	/// ダイアログの親
	/// </summary>
	private GameObject dialogParent;

	/// <summary>
	/// クリックしたら反応しない用
	/// </summary>
	private	bool	isAcceptExec	= false;

	/// <summary>
	/// ・初期化
	/// </summary>
	protected override void Awake()
	{
		// ダイアログ閉じる用のイベント（ボタン）の割り当て
		GameObject button = gameObject.transform.FindChild("ButtonClose").gameObject;
        UIEventListener.Get(button).onClick = Close;
		
		// プレゼント・フレンドボックス切り替え用のイベント（ボタン）の割り当て
		GameObject button2 = gameObject.transform.FindChild("BG/InnerBG/ButtonPresent").gameObject;
		UIEventListener.Get(button2).onClick = Present;
		
		UILabel label = transform.FindChild("BG/InnerBG/Label").GetComponent<UILabel>();
		label.text = L10n.Get("※届いてから７日か５０通を超えると古いものから順に削除されるゾ");
	}

	/// <summary>
	/// ・スタート
	/// </summary>
	protected override void Start()
	{
		// Runs first so the badge objects are found before SetRecieveAll calls UpDateFeed.
		base.Start();

		scrollView = gameObject.transform.FindChild( "BG/InnerBG/ScrollView" ).gameObject;
		gridList   = gameObject.transform.FindChild( "BG/InnerBG/ScrollView/GridList" ).gameObject;
		dialogParent = gameObject.transform.FindChild( "BG/InnerBG" ).gameObject;
		SetRecieveAll();
	}

	/// <summary>
	/// ・更新
	/// </summary>
	protected override void Update() {
	}
	
	/// <summary>
	/// ダイヤルを閉じる時のイベント処理(ダイヤル：フレンドメニュー画面)
	/// </summary>
	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}

	/// <summary>
	/// ・プレゼントを開く
	/// </summary>
    public void Present(GameObject go)
	{
		if( isAcceptExec ){ return; }
		isAcceptExec = true;

		AudioUtil.RandomPlaySingleVoice( AudioUtil.Words.Present );

		GameObject modalParent = GameObject.Find("PanelMenu");
		DialogController.Open(modalParent, "InBox/Present", false);
		base.Close( go );
		// The flag is set and cleared within one call, so it only guards re-entry during the call
		// itself.
		isAcceptExec = false;
	}
	
	/// <summary>
	/// ・フレンド申請情報を取得してリストを配置
	/// </summary>
	private void SetRecieveAll()
	{
		Vector3		decoPlacePos	= new Vector3( 0,0,0 );
		
		Vector3		scale			= new Vector3( 1,1,1 );
		Quaternion	rotate			= Quaternion.identity;

		List<Dictionary<string , object>> recievedFriendData = GameData.userData.GetFriendList( Api.Key.Receive );
		
		foreach (Dictionary<string , object> record in recievedFriendData) {
			
			// Each row is copied from listFriendBase and placed under the grid with its position,
			// rotation and scale reset.
			GameObject item = Instantiate( listFriendBase ) as GameObject;

			item.transform.parent        = gridList.transform;
			item.transform.localPosition = decoPlacePos;
			item.transform.localRotation = rotate;
			item.transform.localScale    = scale;

			FriendStatus script		= item.GetComponent<FriendStatus>();
			script.record			= record;
			script.clickReload		= new ClickReload( Reload );
			script.clickscrollView	= new ClickscrollView( ClickscrollView );
			script.dialogParent		= dialogParent;
			script.Draw();
			// A row without detail data leaves drawSuccess false and is removed.
			if( !script.drawSuccess ){
				Destroy( item );
			}
		}
		// Asks the grid to lay out its children again after rows were added or removed.
		gridList.transform.GetComponent<UIGrid>().repositionNow = true;
		ClickscrollView( true );
		
		// Badges are refreshed after each rebuild so their counts follow the stored list.
		UpDateFeed();
	}
	
	/// <summary>
	/// リロード
	/// </summary>
	public void Reload()
	{
		int childCount = gridList.transform.childCount;
		if( childCount > 0 ){
			for(int i = 0; i < childCount; i++){
				// Unity destroys objects at the end of the frame, so the child indices stay valid
				// during this loop.
				Destroy( gridList.transform.GetChild(i).gameObject );
			}
		}
		// The list is rebuilt from the stored received list, so removing a record there and then
		// calling Reload drops its row.
		SetRecieveAll();
	}

	/// <summary>
	/// ・スクロールビューの表示切替
	/// </summary>
	public void ClickscrollView( bool flg)
	{
		scrollView.SetActive( flg );
	}
}
