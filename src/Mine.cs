/*
 * When the object starts, wires its child rename button to open the Rename dialog under PanelMenu.
 */
using UnityEngine;

public class Mine : MonoBehaviour
{
    GameObject panelMain;
    GameObject renameButton;

    public void Start()
    {
        panelMain = GameObject.Find("PanelMenu").gameObject;
        renameButton = gameObject.transform.FindChild("RenameButton").gameObject;
        UIEventListener.Get(renameButton).onClick = this.OnClickRename;
    }

    public void OnClickRename (GameObject go)
    {
        DialogController.Open(panelMain, "Rename", true);
    }
}
