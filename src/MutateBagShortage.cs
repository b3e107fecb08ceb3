/*
 * Sets the two message labels when the dialog starts and wires both the OK and close buttons to
 * Close. Close plays the select sound, runs the optional clickCloseEvent callback, then closes
 * through DialogBase, passing this dialog's own object instead of the clicked button.
 */
using UnityEngine;

/* ------------------------------------------
 * Scripts/UI/ScreenView/MutateBagShortage/MutateBagShortage.cs
 * マニュアルガチャ実行時にボックスの空きがなかったときのダイアログ
 * ------------------------------------------ */
public class MutateBagShortage : DialogBase {
	public ClickCloseEvent clickCloseEvent;
	
	protected override void Start () {
		transform.Find("BG/Inner/string1").GetComponent<UILabel>().text = L10n.Get("バッグが足りません。");
		transform.Find("BG/Inner/string2").GetComponent<UILabel>().text = L10n.Get("バッグはともだちとおくりあって増やすことができます！");
		
		GameObject okBtn    = transform.FindChild("BG/ButtonOK").gameObject;
		GameObject closeBtn = transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(okBtn).onClick    = Close;
		UIEventListener.Get(closeBtn).onClick = Close;
	}
	
	public override void Close (GameObject go) {
		AudioPlayer.PlaySE("Select");
		if (clickCloseEvent != null) {
			clickCloseEvent();
		}
		base.Close(gameObject);
	}
}
