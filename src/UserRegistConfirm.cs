/*
 * Confirmation dialog for a chosen user name. It shows the name passed in by its opener. On OK it
 * sends a register request carrying the name and terms version, then asks GameData to log in
 * again. Update loads Tutorial once login succeeds. A failed request returns the player to Title,
 * and Close is ignored after registration has started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UserRegistConfirm : DialogBase
{
	protected override void Awake ()
	{
		//フィールドから子オブジェクトに探索の文法
		GameObject closeObj	= base.gameObject.transform.FindChild("ButtonClose").gameObject;
		UIEventListener.Get(closeObj).onClick	= this.Close;

		GameObject okObj	= base.gameObject.transform.FindChild("ButtonOk").gameObject;
		UIEventListener.Get(okObj).onClick		= this.ConfirmOk;

		gameData = GameObject.Find ("GameData").gameObject.GetComponent<GameData> ();

		UILabel label = base.transform.FindChild ("BG/2D Sprite/Label").GetComponent<UILabel> ();
		label.text = L10n.Get( "※なまえを決め直したいときは\n「もどる」を押すんだゾ！");
	}

	protected override void Update ()
	{
		// inputName is assigned by the opener after this dialog exists, so the label is filled
		// here. setName stays false for an empty name, which keeps OK inactive.
		if (inputName != null && !setName) {
			var obj = GameObject.Find ("LabelInputName");
			var label = obj.GetComponent<UILabel> ();
			label.text = inputName;
			
			if (inputName.Length > 0) {
				setName = true;
			}
		}

		//ログイン結果が返ってきていたらロード開始
		if (isLoadLevel) return;
		// isLoadLevel ensures Tutorial is loaded only once.
		if (gameData.loginSuccess) {
			isLoadLevel = true;
			SceneLoader.LoadLevel ("Tutorial", false);
			return;
		}
	}

	public override void Close(GameObject go)
	{
		if (registStart)
			return;
		
		AudioUtil.PlayVoice (AudioUtil.Words.SolvonorSayBack);
		base.Close (go);
	}

	public void ConfirmOk(GameObject go)
	{
		if (setName && !registStart) {
			registStart = true;
			AudioPlayer.PlaySE ("Select");
			StartCoroutine ("RegistExec");
		}
	}

	IEnumerator RegistExec ()
	{
		Dictionary<string, string> dataSet = new Dictionary<string, string>();
		dataSet ["userName"] 		= inputName;
		dataSet ["termsVersion"]	= termVersion.ToString();
		RequestController req = RequestController.Create (Api.RequestApi.Register, dataSet);
		req.errorDialogParent = this.gameObject;
		yield return StartCoroutine (req.SendRequest ());

		if (req.error) {
			SceneLoader.LoadLevel ("Title", false);
			yield break;
		}

		// Escape is disabled before the re-login, and Update then watches loginSuccess to
		// continue.
		isInvalidEscapeKey		= true;
		gameData.ReLogin (true);
	}

	public  string inputName;
	public	int termVersion;
	private	bool	setName, registStart, isLoadLevel;
	private GameData gameData;
}
