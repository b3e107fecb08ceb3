/*
 * Tells the player they lack bags. button1 closes it, and OnClickButton2 opens the bag shop under
 * PanelMenu and closes this dialog.
 */
using UnityEngine;

public class BagShortage : DialogBase
{

    protected override void Start()
    {
        transform.Find("string1").GetComponent<UILabel>().text = L10n.Get("バッグが足りません。");
        transform.Find("string2").GetComponent<UILabel>().text = L10n.Get("バッグショップへ行く？");
        GameObject noButton = transform.FindChild("button1").gameObject;
        UIEventListener.Get(noButton).onClick = this.Close;
    }

    public override void Close(GameObject go)
    {
        AudioPlayer.PlaySE("Select");
        // Ignores go and closes this dialog's own object.
        base.Close(gameObject);
    }

    public void OnClickButton2()
    {
        GameObject panelMenu = GameObject.Find("PanelMenu");
        DialogController.Open(panelMenu, "Bag/BagShop");
        base.Close(gameObject);
    }
}
