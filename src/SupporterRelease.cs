/*
 * Confirmation dialog for buying a supporter with coins. Draw fills the price and owned-coin
 * labels and wires the cancel and buy buttons. OnClickUnLock then either closes the dialog, opens
 * a shortage dialog, or passes the supporter, unlockCondition and parent object to the clickUnLock
 * callback.
 */
using UnityEngine;

public class SupporterRelease : DialogBase{
	//external input
	public ClickUnLockSupporter clickUnLock;
	public SupporterBase supporterBase;
	public GameObject parentObj;
	public bool unlockCondition;
	
	//internal member
	bool isUnLockExec;
	
	//UnityオブジェクトにAttachedする
	//=========================================================
	public void Draw(){
		UILabel goldLabel = transform.FindChild("string1").GetComponent<UILabel>();
		UILabel hasGoldLabel = transform.FindChild("string2").GetComponent<UILabel>();
		UILabel hasGold = transform.FindChild("pos_gball/goldAmount").GetComponent<UILabel>();

		goldLabel.text = L10n.Format("きんのたま [ffd800]{0}[-]こで\nいますぐおともをゲットしますか？", supporterBase.coin_price.ToString());
		hasGoldLabel.text = L10n.Get("きんのたま所持数");
		// The owned count is shown with thousands separators, so 12345 appears as "12,345".
		hasGold.text = string.Format("{0:#,0}", GameData.userData.GetInt(Api.Key.CoinSum));

		UIEventListener.Get(transform.FindChild("button1").gameObject).onClick = Close;
		UIEventListener.Get(transform.FindChild("button2").gameObject).onClick = OnClickUnLock;
	}
	
	//操作/メソッド
	//=========================================================
	public void OnClickUnLock(GameObject go){
		// The flag blocks repeated clicks. It is cleared only on the shortage path, so after a
		// purchase or a close, further clicks do nothing.
		if(isUnLockExec){
			return;
		}
		isUnLockExec = true;

		if(unlockCondition){
			Close(gameObject);
			return;		
		}

		var coin = GameData.userData.GetInt(Api.Key.CoinSum);
		// Owning exactly the price counts as enough.
		if(coin >= supporterBase.coin_price){ // gold enough
			AudioPlayer.PlaySE("Select");
			clickUnLock(supporterBase, unlockCondition, parentObj);
		}else{ // gold to short
			AudioPlayer.PlaySE("Error");
			DialogController.Open(gameObject, "Gold/GoldShortage", false);
			isUnLockExec = false;
		}
		return;
	}

	
	public override void Close(GameObject go){
		AudioPlayer.PlaySingleSE("Cancel");
		base.Close(go);
	}
}
