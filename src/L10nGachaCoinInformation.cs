/*
 * Shows the user's coin count from GameData on each SetView; the gacha data argument is not used.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

public class L10nGachaCoinInformation : GachaPartsBase
{
  public Text textCoin;

  protected override void SetView(GachaUserData gachaUserData)
  {
    textCoin.text = GameData.userData.GetCoin ().ToString();
  }
}
