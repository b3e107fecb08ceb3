/*
 * Shows a full-screen processing overlay with two notice labels and the device activity indicator.
 * Awake sizes the background to the screen, Start turns the indicator on and OnDestroy turns it
 * off again.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
public class StoreTransactionBack : DialogBase {

    protected override void Awake() {

        // 隠しダイアログに被せる用の灰色テクスチャを最適なサイズで表示する
        Vector3 size = new Vector3(Screen.width, Screen.height, 1);
        GameObject obj = transform.Find("DialogBG").gameObject;
        obj.transform.localScale = size;
        // The collider gets the same size, so taps anywhere on the screen hit the overlay.
        obj.GetComponent<BoxCollider>().size = size;

        UILabel label1 = transform.FindChild("Label1").GetComponent<UILabel>();
        UILabel label2 = transform.FindChild("Label2").GetComponent<UILabel>();

        label1.text = L10n.Get("処理中…\n必ず電波状態のよいところで行ってください。");
        label2.text = L10n.Get("アプリの終了およびスリープを行わないでください。");

    }
    protected override void Start() {
        StartCoroutine("Loading");
    }

    public override void Close(GameObject go) {
        base.Close(go);
    }

    #region コルーチン
    private void OnDestroy() {
        Handheld.StopActivityIndicator();
    }

    IEnumerator Loading() {

        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();

        yield return new WaitForSeconds(0f);
    }
    #endregion
}
