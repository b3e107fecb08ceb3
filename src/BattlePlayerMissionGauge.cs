/*
 * Positions a player's marker and a cosplay face icon for mission-mode progress. Start loads the
 * icon prefab, instantiates it and names the copy by slot. Init must run after that and after the
 * public fields are set. Its body runs only once, guarded by initialization. It spaces both
 * objects evenly by slot and playerCount, draws the cosplay and switches the "You" and
 * player-number children for the local player.
 */
using UnityEngine;

//--------------------------------------------------
//　ミッションモードにおけるプレイヤーの進捗表示
//--------------------------------------------------
public class BattlePlayerMissionGauge : MonoBehaviour {

	public int				cosplayId = 1000;		// コスプレID
	public int				slot	  = 1;			// プレイヤースロット
	public int				playerCount = 4;		// プレイヤー人数
	public GameObject		iconSprite;				// 顔アイコン
	public bool				myPlayer;				// 自プレイヤー
	private bool			initialization;			// 初期化完了

	// Use this for initialization
	void Start () {
		// Any exception while loading the prefab or finding its children is swallowed here.
		try{
		Object objIconPrefab = Resources.Load("Prefabs/Battle/CosplayIcon");
		iconSprite = Instantiate(objIconPrefab) as GameObject;
		iconSprite.name = string.Format("CosplayIcon_{0}", slot);
		GameObject goSprite = iconSprite.transform.FindChild("CosplayIconSprite").gameObject;
		GameObject goPlayer = goSprite.transform.FindChild("Player").gameObject;
		UISprite uiPlayer = goPlayer.GetComponent<UISprite>();
		uiPlayer.depth = 1;
		}catch{}
	}

	public void Init () {
		if(!initialization){
			// Slots split the width into playerCount+1 equal gaps: with 4 players, slot 1 lands at
			// -19 + 7.6 = -11.4 and slot 4 at 11.4.
			gameObject.transform.localPosition = new Vector3(-19.0f + (38.0f / (playerCount+1)) * slot, 0.0f, 1.0f);
			// The icon uses the same spacing on a wider range plus 3.5 per slot: with 4 players,
			// slot 1 lands at -638 + 224 + 3.5 = -410.5.
			iconSprite.gameObject.transform.localPosition = new Vector3(-638.0f + (1120.0f / (playerCount+1)) * slot + (slot * 3.5f), -250.0f, 0.0f);
			GameObject goSprite = iconSprite.transform.FindChild("CosplayIconSprite").gameObject;
			AtlasChangeCosplay.DrawCosplayId( goSprite, cosplayId, AtlasChangeCosplay.TYPE.Icon );
			GameObject goYou = goSprite.transform.FindChild("You").gameObject;
			goYou.SetActive(myPlayer);
			GameObject goPlayer = goSprite.transform.FindChild("Player").gameObject;
			// The local player shows "You" in place of the numbered label.
			if (myPlayer) { goPlayer.SetActive(false); }
			UISprite uiPlayer = goPlayer.GetComponent<UISprite>();
			uiPlayer.spriteName = string.Format("ico_{0}p", slot);
			initialization = true;
		}
	}
}
