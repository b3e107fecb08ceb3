/*
 * Name-change dialog. OK trims the entered name and rejects an empty one at once; otherwise it
 * sends the name to the NgWord API in a coroutine. A rejected word shows the NgWordAlert label,
 * and success opens RenameConfirm with the name. buttonOkEnabled is a lock shared by OnClickOk and
 * Load that blocks a second submit while one is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
public class Rename : DialogBase
{
    private GameObject ngWordAlert;
    /// <summary>
    /// Cleared on each accepted press and set back on every path except the one that loads the
    /// Title scene.
    /// </summary>
    private bool buttonOkEnabled = true;

	protected override void Awake()
	{
		// 閉じるボタン
	    GameObject closeBtn = gameObject.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(closeBtn).onClick = Close;
		
		// Okボタン
		GameObject okBtn = gameObject.transform.FindChild("BG").gameObject.transform.FindChild("ButtonOk").gameObject;
		UIEventListener.Get(okBtn).onClick = OnClickOk;

		// テキスト
		UILabel label = transform.FindChild ("BG/2D Sprite/InputName/Label").GetComponent<UILabel>();
		label.text = L10n.Get("全角最大１０文字まで");
	}

	protected override void Start()
	{
	    // Found by name in the scene, so it may be absent; later uses check for that.
	    ngWordAlert = GameObject.Find("NgWordAlert");
	    if(ngWordAlert) {
	        ngWordAlert.SetActive(false);
	    }
	}

	// 戻るボタンが押された時
	public override void Close(GameObject go) {
		AudioUtil.PlayVoice("say_close");
		base.Close(go);
	}

	public void OnClickOk(GameObject go)
	{
        if(buttonOkEnabled) {
            buttonOkEnabled = false;
            GameObject InputName = GameObject.Find("InputName");
            string inputName = InputName.GetComponent<UIInput>().value;
            inputName = Util.Trim(inputName);

            if(inputName.Length > 0) {
                AudioPlayer.PlaySE("Select");
                // Started by name, which passes inputName to Load as its single argument.
                StartCoroutine("Load", inputName);
            } else {
                AudioPlayer.PlaySE("Error");
                if(ngWordAlert) {
                    ngWordAlert.GetComponent<UILabel>().text = L10n.Get("※なまえがはいってないゾ！");
                    ngWordAlert.SetActive(true);
                }
                buttonOkEnabled = true;
            }
        }
	}

    private IEnumerator Load(string inputName){
        var dataSet = new Dictionary<string, string>();
        dataSet["word"] = inputName;
        var req = RequestController.Create(Api.RequestApi.NgWord, dataSet);
        // Turns off the error dialog for API failures; the NgWordReject case is shown through the
        // alert label below.
        req.openErrorDialogApi = false;
        req.errorDialogParent = GameObject.Find("PanelMenu");
        yield return StartCoroutine(req.SendRequest());

        if(req.error) {
            if(req.errorType == RequestError.Type.ApiFailed &&
                req.apiFailedCode == Api.FailedCode.NgWordReject) {
                if(ngWordAlert) {
                    ngWordAlert.GetComponent<UILabel>().text = L10n.Get("※そのなまえはつかえないゾ！");
                    ngWordAlert.SetActive(true);
                }
                buttonOkEnabled = true;
                yield break;
            } else {
                // Any other error, including other API failure codes, returns to the Title scene.
                SceneLoader.LoadLevel("Title");
                yield break;
            }
        }

        if(ngWordAlert) {
            ngWordAlert.SetActive(false);
        }
        OpenConfirm(inputName);
        buttonOkEnabled = true;
    }

    private void OpenConfirm(string inputName){
        var panelMenu = GameObject.Find("PanelMenu");
        var dialog = DialogController.Open(panelMenu, "RenameConfirm");
        // The name is handed to the RenameConfirm component right after Open returns.
        var dialogBase = dialog.transform.FindChild(DialogBase.childName).GetComponent<RenameConfirm>();
        dialogBase.inputName = inputName;
    }
}
