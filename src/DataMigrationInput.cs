/*
 * Sends the transfer code typed into the input field to the server inside a coroutine, then
 * replaces itself with a follow-up dialog. Two known API failure codes each open a dedicated
 * dialog. Other errors fall back to the request's own error dialog. On success the response,
 * converted to strings, goes to DataMigrationResult.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataMigrationInput : DialogBase {
	protected override void Awake()
	{
		UILabel label = transform.FindChild("BG/inner/Label1").GetComponent<UILabel>();
		label.text = L10n.Get("８桁の「ひきつぎコード」を入力してね！");
		GameObject btnOk = transform.FindChild("BG/Btn/BtnOK").gameObject;
		GameObject btnClose = transform.FindChild("BG/Btn/BtnClose").gameObject;

		UIEventListener.Get(btnOk).onClick = OnClickResult;
		UIEventListener.Get(btnClose).onClick = this.Close;
	}

	public void OnClickResult(GameObject go){
		string dataCode = transform.FindChild("BG/inner/Code/Input").GetComponent<UIInput>().value;

		StartCoroutine(EnterAuthorizationCode(dataCode));
	}

	IEnumerator EnterAuthorizationCode(string inputCode)
	{
		Dictionary<string, string> dataSet = new Dictionary<string, string> ();
		dataSet.Add ("auth_code", inputCode);
		
		RequestController req = RequestController.Create(
			Api.RequestApi.EnterAuthorizationCode, 
			dataSet
			);
		// Automatic error dialogs are switched off so the failure codes below can choose their own
		// dialog.
		req.openErrorDialogApi = false;
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine (req.SendRequest ());
		
		if (req.error) {
			if (req.errorType == RequestError.Type.ApiFailed){
				if(req.apiFailedCode == Api.FailedCode.AuthCodeNotFound){
					// Follow-up dialogs open three levels up the hierarchy rather than inside this
					// dialog, which closes right after.
					DialogController.Open (transform.parent.parent.parent.gameObject, "Option/DataMigration/DataMigrationFalse", false);
				}else if(req.apiFailedCode == Api.FailedCode.AuthCodeSamePlayer){
					DialogController.Open (transform.parent.parent.parent.gameObject, "Option/DataMigration/DataMigrationError", false);
				}
				// Other ApiFailed codes open nothing and just close.
				Close(this.gameObject);
				yield break;
			}
			// Non-API errors leave this dialog open and show the request's error dialog.
			req.OpenErrorDailog ();
			
		} else {
			Dictionary<string, object> apiResult = req.apiResult;

			GameObject dialog = DialogController.Open(transform.parent.parent.parent.gameObject, "Option/DataMigration/DataMigrationResult", false);
			DataMigrationResult r = dialog.transform.FindChild(DialogBase.childName).GetComponent<DataMigrationResult>();

			Dictionary<string,string> apiResultTyped = new Dictionary<string,string>(apiResult.Count);
			foreach(KeyValuePair<string, object> kv in apiResult){
				// Null values become empty strings, so SetInfo receives a string for every key.
				if(kv.Value != null){
					apiResultTyped[kv.Key] = kv.Value.ToString();
				}else{
					apiResultTyped[kv.Key] = string.Empty;
				}
			}
			r.SetInfo(apiResultTyped);
			
			Close(this.gameObject);
			yield break;
		}
	}
}
