/*
 * Plays the shared UFO-point result screen, then steps through one or two follow-up panels before
 * closing. Show starts a timed sequence of a spotlight effect, then a counter running up to
 * pointAll, then the effect again. The OK button appears after the effect reports its end.
 * Pressing OK shows the reached shared rewards in GalaxyResultReward when this is the final result
 * and the player joined, and otherwise goes straight to GalaxyResultLast. Each panel reports back
 * through an Action that GalaxyResult assigns, and only the last panel's callback closes the
 * dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GalaxyResult : DialogBase {

	//****************************************
	//* Field
	//****************************************

	private GalaxyData galaxyData;

	private GameObject buttonOk;

	private SpriteCountNumber spriteCounter;

	private galaxySpotlightEffectScript spotLightEffect;

	//****************************************
	//* Awake・Start
	//****************************************

	protected override void Awake() {
		// The counter and OK button start hidden; the counter appears in SetCounter and the button
		// appears only after the effect ends.
		spriteCounter = transform.FindChild("BG/RecordPoint").GetComponent<SpriteCountNumber>();
		spriteCounter.endOfCounter = EndOfCounter;
		spriteCounter.gameObject.SetActive(false);

		buttonOk = transform.FindChild("BG/button1").gameObject;
		UIEventListener.Get(buttonOk).onClick = Close;
		buttonOk.SetActive(false);

		GameObject goSpotLightEffect = transform.FindChild("GalaxySpotlightEffect").gameObject;
		spotLightEffect = goSpotLightEffect.GetComponent<galaxySpotlightEffectScript>();
		// Each time the spotlight effect reports its end, EffectEnd is started.
		spotLightEffect.callbackFunc = CallbackEffectEnd;
	}

	//****************************************
	//* public
	//****************************************

	public void Show(GalaxyData galaxyData__) {
		galaxyData = galaxyData__;
		StartCoroutine(SetCounter(galaxyData.pointAll));
	}

	//****************************************
	//* private
	//****************************************

	private IEnumerator SetCounter(long number) {
		// One frame and one second pass before the effect, then another half second before the
		// counter appears.
		yield return null;
		yield return new WaitForSeconds(1f);

		// Effect Start
		spotLightEffect.onAnimeStart();

		yield return new WaitForSeconds(0.5f);

		// The target number is assigned before the counter is shown; the counter calls
		// EndOfCounter through the endOfCounter hook set in Awake.
		spriteCounter.number = number;
		spriteCounter.gameObject.SetActive(true);
		yield break;
	}

	private void EndOfCounter() {
		// Effect Start
		spotLightEffect.onAnimeStart();
	}

	private void CallbackEffectEnd() {
		StartCoroutine("EffectEnd");
	}

	private IEnumerator EffectEnd() {
		yield return null;

		// Wait
		yield return new WaitForSeconds(1.5f);

		// The OK button appears one frame plus 1.5 seconds after the effect ends and is wired to
		// Close.
		buttonOk.SetActive(true);

		yield break;
	}

	private void CloseFunc() {
		// Calls the base close directly, because the Close override here never closes the dialog
		// and would only restart the panel flow.
		base.Close(gameObject);
	}

	private void ViewResultLast() {

		// Hides the main and reward panels and every child of the spotlight character, then shows
		// the last panel with CloseFunc as its close callback.
		GameObject BG = transform.FindChild("BG").gameObject;
		GameObject UfoResultReward = transform.FindChild("UfoResultReward").gameObject;

		GameObject UfoResultLast = transform.FindChild("UfoResultLast").gameObject;
		GalaxyResultLast ufoResultLast = UfoResultLast.GetComponent<GalaxyResultLast>();
		ufoResultLast.closeFunc = this.CloseFunc;

		BG.SetActive(false);
		UfoResultReward.SetActive(false);

		GameObject character = GameObject.Find("GalaxySpotlightEffect/character");
		// GameObject.Find returns null when no active object matches that path, so the children
		// are hidden only when it is found.
		if (character != null) {
			foreach (Transform child in character.transform) {
				child.gameObject.SetActive(false);
			}
		}

		UfoResultLast.SetActive(true);
	}

	public override void Close(GameObject go) {

		// The reward panel is shown only for the final result when the player joined; its callback
		// leads on to ViewResultLast.
		if (galaxyData.eventLastResult && galaxyData.IsJoinEvent()) {

			GameObject BG = transform.FindChild("BG").gameObject;
			GameObject UfoResultReward = transform.FindChild("UfoResultReward").gameObject;
			GalaxyResultReward galaxyResultReward = UfoResultReward.GetComponent<GalaxyResultReward>();
			// コールバックを渡す。
			galaxyResultReward.closeFunc = this.ViewResultLast;

			BG.SetActive(false);
			UfoResultReward.SetActive(true);

			galaxyResultReward.Show(galaxyData);

			return;
		}
		this.ViewResultLast();
	}
}

/// <summary>
/// Final panel whose button only calls closeFunc, which GalaxyResult sets to CloseFunc before
/// showing it, so it must be assigned before the click.
/// </summary>
public class GalaxyResultLast : MonoBehaviour {

	//****************************************
	//* Field ※インスペクタの箇所に記入
	//****************************************

	/// <summary>
	/// クローズコールバック
	/// </summary>
	public Action closeFunc;

	//****************************************
	//* Start
	//****************************************
	
	void Start () {
		//「次へ>」クリックでクローズ
		GameObject closeBtn = transform.FindChild("Close").gameObject;
		UIEventListener.Get(closeBtn).onClick = ModalClose;
	}

	//****************************************
	//* イベントハンドラ
	//****************************************

	/// <summary>
	/// 「次へ>」クリック時の処理
	/// </summary>
	public void ModalClose(GameObject go) {
		// クローズコールバック呼び出し
		this.closeFunc();
	}
}

/// <summary>
/// Lists the reached shared rewards; its button calls closeFunc, which GalaxyResult sets to
/// ViewResultLast before calling Show.
/// </summary>
public class GalaxyResultReward : MonoBehaviour {

	//****************************************
	//* Field ※インスペクタの箇所に記入
	//****************************************
	
	private GameObject prefabListReward;

	/// <summary>
	/// クローズコールバック
	/// </summary>
	public Action closeFunc;

	//****************************************
	//* Awake・Start
	//****************************************

	private void Awake() {
		prefabListReward = Resources.Load<GameObject>("Prefabs/Dialog/EventUfo/UfoRewardList2");
	}

	void Start () {
		//「戻る<」クリックでクローズ
		GameObject closeBtn = transform.FindChild("button1").gameObject;
		UIEventListener.Get(closeBtn).onClick = ModalClose;
	}

	//****************************************
	//* public
	//****************************************
	
	public void Show(GalaxyData galaxyData) {
		StartCoroutine(ListRewardsAll(galaxyData));
	}

	//****************************************
	//* private
	//****************************************
	
	private IEnumerator ListRewardsAll(GalaxyData galaxyData) {

		UIScrollView scrollView = transform.FindChild("BG/ScrollView").GetComponent<UIScrollView>();
		UIGrid grid = transform.FindChild("BG/ScrollView/Grid").GetComponent<UIGrid>();

		scrollView.gameObject.SetActive(false);
		yield return null;

		grid.gameObject.SetActive(false);
		yield return null;
		
		Vector3 pos = new Vector3(0f, 0f, 0f);
		Vector3 sca = new Vector3(1f, 1f, 1f);
		Quaternion qi = Quaternion.identity;

		// Uses the achievement list held in GalaxyData and skips any with no above achieveNoAll,
		// so only reached rewards appear, each with true as the fourth Show argument.
		List<Dictionary<string, string>> achieves = galaxyData.achievesAll;
		foreach (GalaxyAchieveAll achieve in achieves) {

			// 到達報酬順に表示する。
			if( achieve.no > galaxyData.achieveNoAll ) {
				continue;
			}

			GameObject viewList = UnityEngine.Object.Instantiate(prefabListReward) as GameObject;
			viewList.transform.parent = grid.gameObject.transform;
			viewList.transform.localPosition = pos;
			viewList.transform.localRotation = qi;
			viewList.transform.localScale = sca;
			// Same naming as the shared tab list, so no 3 gives List9997.
			viewList.name = string.Format("List{0}", (10000 - achieve.no).ToString());
			
			GalaxyRewardList2 rewardList = viewList.GetComponent<GalaxyRewardList2>();
			rewardList.Show(achieve, galaxyData.achieveNoAll >= achieve.no, galaxyData.achieveNoAllBest, true);
			
			// 順番に出します
			yield return null;
		}

		grid.repositionNow = true;
		grid.gameObject.SetActive(true);
		yield return null;
		
		// The scroll is reset after the grid is repositioned and enabled again, just before the
		// scroll view is shown.
		scrollView.ResetPosition();
		scrollView.gameObject.SetActive(true);

		yield break;
	}

	//****************************************
	//* イベントハンドラ
	//****************************************

	/// <summary>
	/// 「戻る<」クリック時の処理
	/// </summary>
	public void ModalClose(GameObject go) {

		// クローズコールバック呼び出し
		this.closeFunc();
	}
}
