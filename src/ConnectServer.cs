/*
 * Dialog where the player types a server IP address. A non-empty trimmed entry is handed to
 * SessionSceneController to start a client, and closing turns the scene's touch button state off
 * first.
 */
using System;
using UnityEngine;

public class ConnectServer : DialogBase
{
    /// <summary>
    /// Blocks repeat OK clicks while a connection is being started; it is reset only when the input
    /// was empty.
    /// </summary>
    private bool buttonOkEnabled = true;

    protected override void Awake()
    {
        GameObject buttonClose = this.gameObject.transform.FindChild("ButtonClose").gameObject;
        UIEventListener.Get(buttonClose).onClick = this.Close;
        GameObject buttonOk = this.gameObject.transform.FindChild("BG").gameObject.transform.FindChild("ButtonOk").gameObject;
        UIEventListener.Get(buttonOk).onClick = this.OnClickOk;

        UILabel label = this.transform.FindChild("BG/Description").GetComponent<UILabel>();
        label.text = L10n.Get("サーバーのIPアドレスを入れてね！");
    }

    public override void Close(GameObject go)
    {
        SessionSceneController scene = GameObject.Find("SessionSceneController").GetComponent<SessionSceneController>();
        scene.switchTouchBtn (false);
        base.Close(go);
    }

    public void OnClickOk(GameObject go)
    {
        if (buttonOkEnabled)
        {
            AudioPlayer.PlaySE ("Select");
            this.buttonOkEnabled = false;
            GameObject ip = GameObject.Find("InputIP");
            string ipAddress = ip.GetComponent<UIInput>().value;
            ipAddress = Util.Trim(ipAddress);
            if (ipAddress.Length > 0)
            {
                SessionSceneController scene = GameObject.Find("SessionSceneController").GetComponent<SessionSceneController>();
                scene.SetServerIpAndStartClient(ipAddress);
                // Closes through the base class, so the switchTouchBtn(false) call in this class's
                // Close override is not made after a successful submit.
                base.Close(go);
            } else {
                this.buttonOkEnabled = true;
            }
        }
    }
}
