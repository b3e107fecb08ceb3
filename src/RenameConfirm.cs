/*
 * Confirmation dialog for a new nickname. The scene sets inputName, Update mirrors it into the
 * input label, and OK sends a rename request. After the request, the Title scene is loaded whether
 * or not it reported an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenameConfirm : DialogBase
{
    //シーンから値を受け取る変数
    public string inputName;
    private bool setName = false;
    /// <summary>
    /// Set once the request starts; from then on, both OK and close do nothing.
    /// </summary>
    private bool renameStart = false;
    //名前入力フィールドのオブジェクト
    private GameObject inputLabel;
    //名前入力フィールドのテキスト取得用
    private UILabel script;

    protected override void Awake()
    {
        GameObject buttonClose = this.gameObject.transform.FindChild("ButtonClose").gameObject;
        UIEventListener.Get(buttonClose).onClick = this.Close;

        GameObject buttonOk = this.gameObject.transform.FindChild("ButtonOk").gameObject;
        UIEventListener.Get(buttonOk).onClick = this.ConfirmOk;

        //名前入力フィールドのオブジェクト取得
        inputLabel = GameObject.Find("LabelInputName");

        //名前入力フィールドのオブジェクトからUILabelを取得
        script = inputLabel.GetComponent<UILabel>();

        UILabel label = this.transform.FindChild ("BG/2D Sprite/Label").GetComponent<UILabel> ();
        label.text = L10n.Get ("※なまえを決め直したいときは\n「もどる」を押すんだゾ！");
    }

    protected override void Update()
    {
        if(inputName != null)
        {
            // Copies inputName every frame until it is non-empty. After that, setName stays true
            // and the label is no longer overwritten.
            if (!setName)
            {
                //UILabelのtextに文字をセット
                script.text = inputName;
                if(inputName.Length > 0)
                {
                    setName = true;
                }
            }
        }
    }

    public override void Close(GameObject go)
    {
        // While the request runs, the close button is ignored, so the dialog cannot be dismissed
        // mid-rename.
        if (!renameStart) {
            AudioUtil.PlayVoice ("say_back");
            base.Close (go);
        }
    }

    public void ConfirmOk(GameObject go)
    {
        // OK is ignored until a non-empty name has been shown, and after the first accepted press.
        if(setName && !renameStart) {
            renameStart = true;
            AudioPlayer.PlaySE ("Select");
            StartCoroutine ("RenameExec");
        }
    }

    //名前変更の通信
    private IEnumerator RenameExec()
    {
	    var dataSet = new Dictionary<string, string>();
        //名前
	    dataSet["nickname"] = inputName;
	    var req = RequestController.Create(Api.RequestApi.Rename, dataSet);
        //エラーダイアログは変更後ビューへ表示
        req.errorDialogParent = this.gameObject;
        yield return StartCoroutine(req.SendRequest());

        //ERROR
        if (req.error) {
            SceneLoader.LoadLevel ("Title", false);
            yield break;
        }

        SceneLoader.LoadLevel ("Title", false);
	}
}
