/*
 * Shows the "not enough gold" prompt, with an option to open the gold shop. Its labels are set in
 * Awake, and its two buttons appear on the first Update. Choosing the shop opens GoldShop, either
 * under the mutated-mode parent with clickCloseEvent passed on, or under the normal menu after
 * calling clickGoldShop, and then closes this prompt. Closing the prompt with CloseWindow also
 * turns the ScrollView and ArrowPanel beside its parent back on.
 */
using UnityEngine;

/// <summary>
/// ゴールド不足
/// </summary>
public delegate void DelegateOnClickGoldShop();
public class GoldShortage : DialogBase
{
	/// <summary>
	/// ボタンを表示したかどうか
	/// </summary>
	public bool		isButtonView	= false;
	/// <summary>
	/// ボタンを表示したかどうか
	/// </summary>
	public bool		defaultButtonView	= false;
	/// <summary>
	/// 変異メニューかどうか
	/// </summary>
	public bool		isMutated = false;

	/// <summary>
	/// ダイヤル閉じたときの呼び出す処理
	/// </summary>
	public ClickCloseEvent			clickCloseEvent;

	/// <summary>
	/// ゴールドショップを開く時の呼び出す処理
	/// </summary>
	public DelegateOnClickGoldShop	clickGoldShop;

	private GameObject		button1;
	private GameObject		button2;
	
	protected override void Awake()
	{
		// Both buttons are cached here so SetViewButton can turn them on later without searching
		// again.
		button1 = transform.FindChild("button1").gameObject;
		button2 = transform.FindChild("button2").gameObject;
		
		UILabel imageLabel = transform.FindChild("string1").GetComponent<UILabel>();
		UILabel messageLabel = transform.FindChild("string2").GetComponent<UILabel>();
		UILabel supplementLabel = transform.FindChild("string3").GetComponent<UILabel>();

		imageLabel.text = L10n.Get("きんのたまが足りません。");
		messageLabel.text = L10n.Get("きんのたまショップへ行く？");
		supplementLabel.text = L10n.Get("※13さいみまん\nゲーム内できんのたまの購入はできません。");
	}

	/// <summary>
	/// ボタンを表示
	/// </summary>
	void SetViewButton() {
		button1.SetActive(true);
		button2.SetActive(true);
	}

	/// <summary>
	/// Updateメソッド
	/// </summary>
	protected override void Update()
	{
		//ボタンを表示
		if (!isButtonView) {
			isButtonView = true;

			SetViewButton();
		}
	}

	/// <summary>
	/// ダイヤルを閉じる際に呼ばれる処理を含んだメソッド
	/// </summary>
	public override void Close(GameObject go)
	{
		// 閉じる時のイベント呼び出し.
		if (clickCloseEvent != null) {
			clickCloseEvent();
		}

		// clickCloseEvent runs before the base close, so the caller is told even when the dialog
		// is closed from a plain click.
		base.Close(go);
	}

	/// <summary>
	/// ゴールドショップを開く
	/// </summary>
	public void OnClickButton2()
	{
		GameObject result;

		// In mutated mode the shop is opened under the mutated parent and moved to NGUIPanel. It
		// gets this prompt's clickCloseEvent, so closing the shop later fires the caller's
		// callback.
		if (isMutated) {
			GameObject modalParent = GameObject.Find("mutateModeModalName");
			result = DialogController.Open(modalParent, "Gold/GoldShop", false);
			Util.ChangeLayersRecursively(result.transform, "NGUIPanel");
			GoldShop script = (GoldShop)result.transform.FindChild(DialogBase.childName).GetComponent<GoldShop>();
			script.isMutated = true;
			// Makes the new shop run SetViewButton on its first frame, which hides its shop-switch
			// buttons because isMutated is true.
			script.isButtonView = false;
			script.clickCloseEvent = clickCloseEvent;
		} else {
			var modalParent = GameObject.Find("PanelMenu");
			if (modalParent == null) {
				modalParent = GameObject.Find("LoginPanel");
			}
			
			// In the normal path clickGoldShop runs before the shop is opened. clickCloseEvent is
			// not passed to the shop here.
			if (clickGoldShop != null) {
				clickGoldShop();
			}
			result = DialogController.Open(modalParent, "Gold/GoldShop", false);
		}
		// Calls base.Close directly, so this prompt's clickCloseEvent does not fire when moving to
		// the shop.
		base.Close(gameObject);
	}

	/// <summary>
	/// CloseWindowメソッド
	/// </summary>
	public override void CloseWindow()
	{
		
		AudioPlayer.PlaySE("Select");

		if (clickCloseEvent != null) {
			clickCloseEvent();
		}
		// The scroll view is turned back on before the base close.
		RefreshScrollView();
		base.CloseWindow();
	}

	void RefreshScrollView()
	{
		// Looks two levels up, from this dialog's parent to that parent's parent, and turns on its
		// ScrollView and ArrowPanel children only if they exist.
		GameObject basketbase = gameObject.transform.parent.gameObject;
		GameObject basketcanvas = basketbase.gameObject.transform.parent.gameObject;
		if(basketcanvas.transform.Find("ScrollView") != null){
			GameObject scrollview = basketcanvas.transform.Find("ScrollView").gameObject;
			scrollview.SetActive(true);
		}
		if(basketcanvas.transform.Find("ArrowPanel") != null){
			GameObject arrowpanel = basketcanvas.transform.Find("ArrowPanel").gameObject;
			arrowpanel.SetActive(true);
		}
	}

}
