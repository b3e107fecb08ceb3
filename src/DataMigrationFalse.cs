/*
 * Error dialog shown when a transfer code does not exist or was already used; its OK button closes
 * it.
 */
using UnityEngine;

public class DataMigrationFalse : DialogBase {
	protected override void Awake()
	{
		UILabel label = transform.FindChild("BG/inner/Label1").GetComponent<UILabel>();
		label.text = L10n.Get("そのひきつぎコードは存在しないか、\nすでに使われています。\nお確かめのうえ、再度入力をおねがいします。");
		GameObject goOK = transform.FindChild("BG/BtnOK").gameObject;
		UIEventListener.Get(goOK).onClick = this.Close;
	}
}
