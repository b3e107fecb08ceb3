/*
 * Shows a fixed explanation of how transform mode becomes available, with the class name in its
 * own label, and wires the close button.
 */
using UnityEngine;

public class MutateDetail : DialogBase {

	protected override void Start () {
		GameObject buttonClose = gameObject.transform.FindChild("BG/ButtonClose").gameObject;
		UIEventListener.Get(buttonClose).onClick = Close;

		UILabel LabelSentece1 = transform.FindChild("BG/Label1").GetComponent<UILabel> ();
		UILabel LabelSentece2 = transform.FindChild("BG/Label2").GetComponent<UILabel> ();

		LabelSentece1.text = L10n.Get("ごきんじょランキングで\n\n\n\nになると使えるようになるよ！");
		LabelSentece2.text = L10n.Get("チータークラス");
	}
}
