/*
 * Tells the player they lack medals and offers to open the medal shop; before either leaving path,
 * it re-enables the ScrollView and ArrowPanel of the dialog two levels up.
 */
using UnityEngine;

public class MedalShortage : DialogBase {

	protected override void Awake(){
		UILabel message1 = transform.FindChild("string1").GetComponent<UILabel>();
		UILabel message2 = transform.FindChild("string2").GetComponent<UILabel>();
		message1.text = L10n.Get("メダルが足りません。");
		message2.text = L10n.Get("メダルショップへ行く？");
	}

	public override void Close(GameObject go) {

		base.Close(go);
	}
	/// <summary>
	/// Opens MedalShop under PanelMenu first, then closes this dialog.
	/// </summary>
	public void OnClickButton2() {
		RefreshScrollView();
		GameObject panelMenu = GameObject.Find("PanelMenu");
		DialogController.Open(panelMenu, "Medal/MedalShop", false);
		Close(this.gameObject);
	}

	public override void CloseWindow() {
		RefreshScrollView();
		AudioPlayer.PlaySE("Select");
		base.CloseWindow();
	}

	/// <summary>
	/// Needs both a parent and a grandparent, because .gameObject on a null transform.parent
	/// throws; if ScrollView or ArrowPanel is absent, that child is simply skipped.
	/// </summary>
	private void RefreshScrollView(){
		GameObject panel = gameObject.transform.parent.gameObject;
		GameObject dialogList = panel.gameObject.transform.parent.gameObject;

		if (dialogList.transform.Find ("ScrollView") != null) {
			GameObject scrollView = dialogList.transform.Find ("ScrollView").gameObject;
			scrollView.SetActive (true);
		}

		if (dialogList.transform.Find ("ArrowPanel") != null) {
			GameObject arrowPanel = dialogList.transform.Find ("ArrowPanel").gameObject;
			arrowPanel.SetActive (true);
		}
	}
}
