/*
 * Shows the purchase confirmation for a starter set along with the player's current coin total.
 * Display must be called after starterSetName is set; a null or empty name falls back to a default
 * label.
 */
using System;
using UnityEngine;

public class SetBuyComplete : DialogBase
{
    public string starterSetName;

    protected override void Awake()
    {
        GameObject buttonClose = this.gameObject.transform.FindChild("button1").gameObject;
        UIEventListener.Get(buttonClose).onClick = this.Close;
    }

    public void Display()
    {
        if (String.IsNullOrEmpty(starterSetName)) {
            starterSetName = L10n.Get ("スターターセット");
        }

        UILabel name = this.transform.FindChild("string1").GetComponent<UILabel>();
        UILabel gold = this.transform.FindChild("string2").GetComponent<UILabel>();

        name.text = L10n.Format ("{0}を購入しました！", starterSetName);
        gold.text = L10n.Get ("きんのたま所持数");

        // Read from the stored user data when Display runs, so it shows whatever total was saved
        // before then.
        int coinNum = GameData.userData.GetInt(Api.Key.CoinSum);
        this.transform.Find("pos_gball/goldAmount").GetComponent<UILabel>().text = coinNum.ToString();
    }

    public override void Close(GameObject go)
    {
        AudioPlayer.PlaySingleSE("Select");
        base.Close(go);
    }
}
