/*
 * Dialog for sharing a run result to LINE, Twitter or Facebook. The message it picks depends on
 * RefCache flags, and absent flags read as false. After a share starts, it reports the share to
 * the server and updates bargain status from the reply. A trigger flag blocks further presses
 * until that report finishes. Closing reshows the result banner when an ad was in use and moves to
 * the next run dialog. The flags are removed from RefCache when this dialog is destroyed.
 */
using System.Collections;
using UnityEngine;

public class ResultShareController : DialogBase
{
	private bool trigger;

	/// <summary>
	/// These key strings are shared with writers such as ResultController, which sets the score and
	/// ad keys.
	/// </summary>
	public const string IsScoreUpdateKey = "ResultShareController.isScoreUpdate.ToString";
	public const string IsMileageUpdateKey = "ResultShareController.IsMileageUpdateKey.ToString";
	public const string UsedAdKey = "ResultShareController.UsedAd.ToString";

	private bool isNewRecord {
		get {
			return RefCache.Contains(IsScoreUpdateKey) ? RefCache.Get<string>(IsScoreUpdateKey).ToBool() : false;
		}
	}
	private bool isMileageUpdate {
		get {
			return RefCache.Contains(IsMileageUpdateKey) ? RefCache.Get<string>(IsMileageUpdateKey).ToBool() : false;
		}
	}
	private bool usingAd {
		get {
			return RefCache.Contains(UsedAdKey) ? RefCache.Get<string>(UsedAdKey).ToBool() : false;
		}
	}

	protected override void Awake()
	{
		// Hides the result banner only while this dialog is open; OnClickCloseButton shows it
		// again under the same condition.
		if (usingAd)
		{
			GoogleMobileAdsController.HideBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
		}

		UILabel titleMessage = transform.Find("Label1").GetComponent<UILabel>();
		titleMessage.text = L10n.Get("この中からえらんでね！");

		StartCoroutine("ResourcesUnloadUnusedAssets");
	}

	private void OnDestroy()
	{
		// Removing the keys makes the next share dialog start with all flags false unless they are
		// set again.
		RefCache.Remove(IsScoreUpdateKey);
		RefCache.Remove(IsMileageUpdateKey);
		RefCache.Remove(UsedAdKey);
	}

	public void OnClickButton1()
	{
		this.OnClickCloseButton();
	}

	public void OnClickCloseButton()
	{
		if (this.trigger)
		{
			return;
		}
		this.trigger = true;
		if (this.usingAd)
		{
			GoogleMobileAdsController.ShowBanner(GoogleMobileAdsController.AdTypeBanner.GameResult);
		}
			// Destroys this dialog only if another dialog is pending; otherwise
			// RunDialogController runs its last-dialog callback.
			RunDialogController.ShowDialog(gameObject);
	}

	public void OnClickLineButton()
	{
		if (this.trigger)
		{
			return;
		}
		this.trigger = true;
		// A mileage record takes priority over a score record; with neither, the record-stay
		// message is used. The Twitter and Facebook handlers use the same order.
		if (this.isMileageUpdate) {
			SnsPlugin.LineStart(SNSMessage.GetMarathonRecordUpdateSNSMessage(SNSMessage.SNSType.Line));
		} else if (this.isNewRecord) {
			SnsPlugin.LineStart(SNSMessage.GetRecordUpdateSNSMessage(SNSMessage.SNSType.Line));
		} else {
			SnsPlugin.LineStart(SNSMessage.GetRecordStaySNSMessage(SNSMessage.SNSType.Line));
		}
		StartCoroutine("SendScoreMessage");
	}

	public void OnClickTwitterButton()
	{
		if (this.trigger) {
			return;
		}

		this.trigger = true;
		if (this.isMileageUpdate) {
			SnsPlugin.TwitterStart(SNSMessage.GetMarathonRecordUpdateSNSMessage(SNSMessage.SNSType.Twitter));
		} else if (this.isNewRecord) {
			SnsPlugin.TwitterStart(SNSMessage.GetRecordUpdateSNSMessage(SNSMessage.SNSType.Twitter));
		} else {
			SnsPlugin.TwitterStart(SNSMessage.GetRecordStaySNSMessage(SNSMessage.SNSType.Twitter));
		}
		StartCoroutine("SendScoreMessage");
	}

	public void OnClickFacebookButton()
	{
		if (this.trigger) {
			return;
		}

		this.trigger = true;
		if (this.isMileageUpdate) {
			SnsPlugin.FacebookStart(SNSMessage.GetMarathonRecordUpdateSNSMessage(SNSMessage.SNSType.Facebook));
		} else if (this.isNewRecord) {
			SnsPlugin.FacebookStart(SNSMessage.GetRecordUpdateSNSMessage(SNSMessage.SNSType.Facebook));
		} else {
			SnsPlugin.FacebookStart(SNSMessage.GetRecordStaySNSMessage(SNSMessage.SNSType.Facebook));
		}
		StartCoroutine("SendScoreMessage");
	}

	private IEnumerator SendScoreMessage()
	{
		RequestController request = RequestController.Create(Api.RequestApi.BargainScoreMessage);
		request.errorDialogParent = gameObject;
		// Both error dialogs are off, so a failed report is silent. Bargain status updates only on
		// success, and trigger is cleared either way so sharing can be tried again.
		request.openErrorDialogHttp = false;
		request.openErrorDialogApi = false;
		yield return StartCoroutine(request.SendRequest());
		if (request.error == false) {
			BargainStatus.UpdateBargainStatusFromApiResult(request.apiResult);
		}
		this.trigger = false;
		yield break;
	}

	private IEnumerator ResourcesUnloadUnusedAssets()
	{
		// Waits 8 frames, then sweeps unused assets unless a sweep is already running.
		for (int i = 0; i < 8; i++) {
			yield return null;
		}

		if (AssetSweeper.isRunning == true) {
			yield break;
		}

		AssetSweeper.UnloadUnusedAssets();
		yield break;
	}
}
