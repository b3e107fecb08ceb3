/*
 * Shows the player's total, paid and free coin counts for the Coin and Event gacha types. The
 * labels are localized once in OnAwake, and the counts are read again from GameData.userData on
 * each SetView; other types leave the texts unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaCoinInformation : GachaPartsBase
{
    public Text textCoin;
    public Text textPurchase;
    public Text textCoinPurchase;
    public Text textGive;
    public Text textCoinGive;

    protected override void OnAwake()
    {
        // Each localized label gets a trailing colon so the count text can follow it.
        textPurchase.text = string.Format("{0}:", L10n.Get("有償"));
        textGive.text = string.Format("{0}:", L10n.Get("無償"));
    }

    /// <summary>
    /// 表示切替.
    /// </summary>
    /// <param name="gachaUserData">ガチャ基本データ.</param>
    protected override void SetView(GachaUserData gachaUserData)
    {
        // 種別判定.コインガチャと期間限定ガチャのみ
        switch (gachaUserData.gachaType)
        {
            // The Medal type has no case here, so the coin texts keep their last values.
            case GachaMaster.GachaType.Coin:
            case GachaMaster.GachaType.Event:
                textCoin.text = GameData.userData.GetCoin().ToString();
                textCoinPurchase.text = GameData.userData.GetCoinPurchase().ToString();
                textCoinGive.text = GameData.userData.GetCoinGive().ToString();
                break;
        }
    }
}
