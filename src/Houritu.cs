/*
 * Shows the legal-notice dialog, which embeds a web view and switches between two pages with two
 * buttons. buttonNo picks the page, and it also decides which button gets the highlighted sprite
 * name. The web view is created once and reused on each switch, and it is destroyed when the
 * dialog closes.
 */
using UnityEngine;

/// <summary>
/// ・法的表示クラス
/// </summary>
public class Houritu : DialogBase
{
	/// <summary>
	/// 現在のボタン番号
	/// </summary>
	private int buttonNo = 0;
	/// <summary>
	/// WebViewのプレハブ
	/// </summary>
	private GameObject webViewPrefab = null;

	/// <summary>
	/// 各法的表示の切替ボタン
	/// </summary>
	private UISprite leagalAos;
	private UISprite leagalSctl;

	/// <summary>
	/// ・スタート時の処理
	/// </summary>
	protected override void Start()
	{
		leagalAos = transform.Find( "Button1" ).GetComponent<UISprite>();
		leagalSctl = transform.Find( "Button2" ).GetComponent<UISprite>();
		Drow();
	}

	/// <summary>
	/// ・法的表示画面描画メソッド
	/// </summary>
	void Drow()
	{
		// The web view is created only on the first draw. Later switches only change its URL and
		// call Show again.
		if(webViewPrefab == null) {
			webViewPrefab = Object.Instantiate( Resources.Load<GameObject>("Prefabs/WebView") ) as GameObject;
			webViewPrefab.transform.parent   = this.transform;
		}
		var script = webViewPrefab.GetComponent<WebViewController>();
		script.margins.left    = 222;
		script.margins.top     = 88;
		script.margins.right   = 230;
		script.margins.bottom  = 194;
		// Page 0 belongs to Button1 and page 1 to Button2. The two sprite names are swapped, so
		// the two buttons always differ.
		if (buttonNo == 0) {
			script.url = "legal_funds.php";
			leagalAos.spriteName = "btn_07";
			leagalSctl.spriteName = "btn_04";
		} else {
			script.url = "legal_commerce.php";
			leagalAos.spriteName = "btn_04";
			leagalSctl.spriteName = "btn_07";
		}
		
		script.Show();
	}

	/// <summary>
	/// ・画面切り替え
	/// </summary>
	public void ChangeView()
	{
		AudioPlayer.PlaySE("Select");

		// Takes the seventh character of the pressed button's name: "Button2" gives "2", which
		// becomes 2, minus 1 gives page 1.
		buttonNo = UIButton.current.name.Substring(6, 1).ToInt() - 1;
		Drow();
	}

	/// <summary>
	/// ・ダイアログを閉じる時の処理
	/// </summary>
	public void OnClickClose()
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		// The web view is destroyed explicitly before the dialog is closed.
		Destroy(webViewPrefab);
		Close( gameObject );
	}

}
