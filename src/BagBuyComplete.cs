/*
 * Shows the result after buying bags. Display writes the current gold-ball balance and the bought
 * count, then asks for fresh user status from the server; button1 closes it with a sound.
 */
using UnityEngine;

public class BagBuyComplete : DialogBase
{

    protected override void Start()
    {
        GameObject closeButton = transform.FindChild("button1").gameObject;
        UIEventListener.Get(closeButton).onClick = this.Close;
    }

    public void Display(int buyCount)
    {
        // ゴールド所持数を更新
        int coin = GameData.userData.GetInt(Api.Key.CoinSum);
        // Reads CoinSum after BagBuyConfirm has stored the server's values, so this is the balance
        // after the purchase.
        transform.Find("pos_gball/goldAmount").GetComponent<UILabel>().text = coin.ToString();
        transform.Find("string1").GetComponent<UILabel>().text = L10n.Format("バッグ [ffd800]{0}[-]こを購入しました！", buyCount);
        transform.Find("string2").GetComponent<UILabel>().text = L10n.Get("きんのたま所持数");

        // サーバーにある最新のユーザデータを取得する
        PartsUserStatusTop.RefreshUserStatus();
    }

    public override void Close(GameObject go)
    {
        AudioPlayer.PlaySE("Select");
        base.Close(go);
    }
}
