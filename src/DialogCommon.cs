/*
 * Simple message dialog. Display sets the Text label, and Close runs the closeDialogResult
 * callback, if any, before base.Close destroys the panel.
 */
using UnityEngine;
using Kuchen;

public class DialogCommon : DialogBase {

    public CloseDialogResult closeDialogResult;

	// Use this for initialization
	protected override void Start ()
    {
		GameObject closeButton = transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(closeButton).onClick = Close;
	}

    public void Display(string displayText)
    {
        UILabel text = transform.FindChild("Text").GetComponent<UILabel>();
        text.text = displayText;
    }

    public override void Close(GameObject go)
    {
        if (closeDialogResult != null)
        {
            closeDialogResult();
        }

        base.Close(go);
    }
    public delegate void CloseDialogResult();
}
