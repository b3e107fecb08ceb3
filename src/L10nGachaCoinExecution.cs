/*
 * Panel for coin and event gachas that shows the single-draw price and, when a multi-draw is
 * offered, the multi-draw price and remaining count. OnAwake disables the canvas, and only SetView
 * with one of those two gacha types enables it; other types leave the panel as it is. If the gacha
 * cannot be executed, the whole object is deactivated instead of showing prices.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

public class L10nGachaCoinExecution : GachaPartsBase
{
  public Text textGachaCoin;
  public Text textGachaCoinMany;
  public GameObject executionOn;
  public GameObject gachaOnce;
  public GameObject gachaMany;

  private Canvas canvas;
  private GachaMaster.GachaType currentGachaType;
  private GachaManyNumber gachaManyNumber;

  protected override void OnAwake()
  {
    canvas = GetComponent<Canvas> ();
    gachaManyNumber = gachaMany.GetComponent<GachaManyNumber>();
    canvas.enabled = false;
  }

  protected override void SetView(GachaUserData gachaUserData)
  {
    switch(gachaUserData.gachaType) {
    case GachaMaster.GachaType.Coin:
    case GachaMaster.GachaType.Event:
      OpenView (gachaUserData);
      break;
    default:
      break;
    }
  }

  private void OpenView(GachaUserData gachaUserData)
  {
    executionOn.SetActive (false);
    canvas.enabled = true;
    if (!gachaUserData.isGachaExec) {
      gameObject.SetActive (false);
      return;
    }

    executionOn.SetActive (true);
    textGachaCoin.text = gachaUserData.gachaPrice.ToString();
    if (gachaUserData.IsGachaMany ()) {
      gachaMany.SetActive (true);
      // With the multi-draw button shown, the single-draw button moves 110 units left to make
      // room; otherwise it sits centered at the origin.
      gachaOnce.transform.localPosition = new Vector3 (-110, 0, 0);
      textGachaCoinMany.text = gachaUserData.gachaManyPrice.ToString ();
      gachaManyNumber.SetGachaManyNumber (gachaUserData.gachaManyLastCount);
      gachaManyNumber.GetComponent<Button> ().enabled = true;
      gachaManyNumber.GetComponent<Image> ().raycastTarget = true;
    } else {
      gachaMany.SetActive (false);
      gachaOnce.transform.localPosition = new Vector3 (0, 0, 0);
    }

  }
}
