/*
 * Tab label for one gacha type that hides itself when given a null or empty name.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

public class PartsGachaTab : MonoBehaviour
{
  public GachaMaster.GachaType gachaType;
  public Text textTabName;

  public void SetTabName(string tabName)
  {
    gameObject.SetActive (!string.IsNullOrEmpty (tabName));
    textTabName.text = tabName;
  }
}
