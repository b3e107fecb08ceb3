/*
 * Error dialog with a fixed localized message; its close button, through the clickFinish set in
 * Awake, loads the Title scene, and any earlier clickFinish is replaced.
 */
using UnityEngine;

public class UnrecoverableError : ErrorBase
{
    protected override void Awake()
    {
        UILabel label1 = transform.Find("Text").GetComponent<UILabel>();
        label1.text = L10n.Get("エラーが発生しました\nタイトル画面に戻ります");

        clickFinish = () => { SceneLoader.LoadLevel("Title", false); };
        GameObject closeButton = this.transform.Find("ButtonClose").gameObject;
        UIEventListener.Get(closeButton).onClick = OnClickClose;
    }
}
