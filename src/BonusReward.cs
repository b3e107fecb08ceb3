/*
 * Shows one reward entry: the item's image at XL size without native sizing, and its amount with
 * thousands separators.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusReward : MonoBehaviour
{
    public ItemImageChanger imageChanger;
    public Text textAmount;

    public void SetBonus(ItemType.Kind kind, int num){
        imageChanger.isSetNativeSize = false;
        imageChanger.SetParam (kind, ItemImage.Size.XL);
        textAmount.text = string.Format ("{0:#,0}", num);
    }
}
