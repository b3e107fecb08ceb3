using UnityEngine;

/// <summary>
/// メダル交換完了画面
/// </summary>
public class MedalBuyComplete : DialogBase
{
	protected override void Start ()
	{
		// 閉じるボタンのイベントハンドラ割り当て
		GameObject buttonClose = transform.FindChild("button1").gameObject;
		UIEventListener.Get(buttonClose).onClick = Close;
	}
	
	/// <summary>
	/// ダイアログの表示
	/// </summary>
	/// <param name="buyCount">Buy count.</param>
	public void Display(int buyCount)
	{
		// メダル残
		int gold = GameData.userData.GetInt(Api.Key.CoinSum);
		// Shows the balance after the exchange, since the caller updates user data before calling
		// Display.
		transform.Find("pos_gball/goldAmount").GetComponent<UILabel>().text = gold.ToString();

		// メッセージ1
		transform.Find("string1").GetComponent<UILabel>().text = L10n.Format("メダル [ffd800]{0}[-]枚を購入しました！", buyCount);
		// メッセージ2
		transform.Find("string2").GetComponent<UILabel>().text = L10n.Get("きんのたま所持数");
		
		// 表示更新
		PartsUserStatusTop.RefreshUserStatus();
		// Refreshes other open views so they show the new balances.
		GachaDialog.RefreshGacha();
	}
	
	/// <summary>
	/// 閉じる.
	/// </summary>
	/// <param name="go">Go.</param>
	public override void Close(GameObject go)
	{
		// 効果音再生
		AudioPlayer.PlaySE("Select");
		base.Close(go);
	}
}
