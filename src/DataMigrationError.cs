/*
 * Error dialog telling the player that the transfer source and target are the same user; OK closes
 * it.
 */
using UnityEngine;

public class DataMigrationError : DialogBase {
	protected override void Awake()
	{
		UILabel label = transform.FindChild("BG/inner/Label1").GetComponent<UILabel>();
		label.text = L10n.Get("ひきつぎ元とひきつぎ先の\nユーザーが同じです。");
		GameObject goOK = transform.FindChild("BG/BtnOK").gameObject;
		UIEventListener.Get(goOK).onClick = this.Close;
	}
}
