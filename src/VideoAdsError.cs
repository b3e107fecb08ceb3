/*
 * Shows the dialog for when no more videos can be watched. Awake sets the daily-limit text and
 * wires the OK and offer buttons, then removes the object at BG/ButtonFreeItemGet and centres OK.
 * SetNoAdsMessage swaps in the no-ads text and hides the second label. The offer handler blocks
 * input by disabling every child BoxCollider. Input comes back through the offer's second callback
 * or, via the "Modal.Close" subscription, 0.3 seconds after a modal closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

public class VideoAdsError : DialogBase
{
	public UIButton buttonOk;
	public UIButton buttonFreeItem;

	protected override void Awake() {
		/*文言設定2行まで*/
		UILabel message1 = transform.FindChild("BG/innerBG/Label1").GetComponent<UILabel>();
		UILabel message2 = transform.FindChild ("BG/innerBG/Label2").GetComponent<UILabel>();
		message1.text = L10n.Get("今日はもう見れるどうががないゾ！\nまた明日来てね！");
		message2.text = L10n.Get ("※どうがが見れる回数は毎日AM6：00にリセットされます。");

		UIEventListener.Get(buttonOk.gameObject).onClick = this.Close;
		UIEventListener.Get(buttonFreeItem.gameObject).onClick = this.OnClickFreeItemGet;

		DisableFreeItemGetButtonForce();
		this.SubscribeAndStartCoroutine("Modal.Close", this.CloseErrorModal);
	}

	public void SetNoAdsMessage()
	{
		UILabel message1 = transform.FindChild ("BG/innerBG/Label1").GetComponent<UILabel> ();
		message1.text = L10n.Get("今は見れるどうががないゾ！\n時間をおいてまた来てね！");

		transform.FindChild("BG/innerBG/Label2").gameObject.SetActive(false);

		DisableFreeItemGetButton();
	}

	public override void Close(GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(go);
	}

	public void OnClickFreeItemGet(GameObject go)
	{
		this.OfferWall(QuaveRio.Tapjoy.TapjoyManager.PlacementManu());
	}

	/// <summary>
	/// The first callback publishes a request to open the offer error modal; the second restores
	/// input.
	/// </summary>
	private void OfferWall(QuaveRio.Tapjoy.TapjoyPlacement.Placement placement) {
		this.SetBoxCollider(false);
		QuaveRio.Tapjoy.TapjoyManager.ShowContent(
			placement,  
			delegate {
				this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalTapjoyError.ToString());
			},
			delegate {
				this.SetBoxCollider(true);
			});
	}

	private IEnumerator CloseErrorModal() {
		yield return new WaitForSeconds(0.3f);
		this.SetBoxCollider (true);
	}

	private void SetBoxCollider(bool flg) {
		var colliders = this.GetComponentsInChildren(typeof(BoxCollider));
		if (colliders == null) {
			return;
		}

		foreach (BoxCollider c in colliders) {
			c.enabled = flg;
		}
	}

	private void DisableFreeItemGetButton()
	{
		// SetNoAdsMessage hides Label2 before calling this, so from there it always falls through
		// to the forced removal.
		if (transform.Find("BG/innerBG/Label2").gameObject.activeSelf)
		{
			return;
		}

		DisableFreeItemGetButtonForce();
	}

	private void DisableFreeItemGetButtonForce()
	{
		// Object.Destroy takes effect at the end of the frame, so the button still exists until
		// then.
		UnityEngine.Object.Destroy(transform.Find("BG/ButtonFreeItemGet").gameObject);

		Transform buttonOk = transform.Find("BG/ButtonOk");
		Vector3 pos = buttonOk.localPosition;
		pos.x = 0;
		buttonOk.localPosition = pos;
	}

}
