/*
 * Swaps this object's Image sprite when a gacha type arrives on the "PartsGachaAniImageBackground"
 * topic: medal gachas get the normal image and every other type the premium one. The subscription
 * is made in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

namespace Parts
{
  public class PartsGachaAniImageBackground : MonoBehaviour
  {
    public Sprite ImageGachaNormal;
    public Sprite ImageGachaPremium;

    void Awake()
    {
      this.Subscribe<GachaMaster.GachaType> (
        "PartsGachaAniImageBackground",
        (GachaMaster.GachaType gachaType) => {
          SetView(gachaType);
        });
    }
      
    private void SetView(GachaMaster.GachaType gachaType)
    {
      Image image = GetComponent<Image> ();
      switch(gachaType) {
      case GachaMaster.GachaType.Medal:
        image.sprite = ImageGachaNormal;
        break;
      default:
        image.sprite = ImageGachaPremium;
        break;
      }
    }
      
  }

}
