/*
 * Shows or hides the badge from bool messages on the "Ad.Video.Enable" topic, starting hidden
 * until a message arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

public class AdVideoButtonController : MonoBehaviour
{
  public GameObject badge;

  void Awake()
  {
    SetStatus (false);
    SetSubsctibe ();
  }

  private void SetSubsctibe()
  {
    this.Subscribe<bool> (
      "Ad.Video.Enable",
      (flag) => {
        SetStatus(flag);
      });
  }

  private void SetStatus(bool flg)
  {
    badge.SetActive (flg);
  }
}
