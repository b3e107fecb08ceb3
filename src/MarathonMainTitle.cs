/*
 * Shows the marathon title and opens the tutorial modal. Like the ranking panel, it subscribes in
 * Awake and requests its data in Start. The received MarathonData is kept for SetView and
 * StartTutorial, and the tutorial opens on its own once per marathon id.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Kuchen;
using GalmeNo;

public class MarathonMainTitle : MonoBehaviour {
	public Transform position;
	public Text textTitle;
	public Button buttonDetail;

	MarathonData marathonData;

	// ----------------------------------------
	/// 起動時
	// ----------------------------------------
	void Awake () {
		SetSubscribe();
	}
	
	void SetSubscribe() {
		// マラソンデータ
		this.Subscribe<MarathonData>(GalmeNo.Topic.Temp.MakeTopicResult("MarathonMainTitle"), delegate(MarathonData data) {
			marathonData = data;
			// The check must come before ViewTutorial, which stores the id and would make
			// IsViewTutorial false.
			if ( marathonData.IsViewTutorial() ) {
				OpenDetail();
				marathonData.ViewTutorial();
			}
			SetView();
		});
	}

	// ----------------------------------------
	/// ビュー設定
	// ----------------------------------------
	void SetView() {
		if ( marathonData.eventStatus == MarathonData.EventStatus.Alive ) {
			position.localPosition = new Vector2(-280.0f, 0.0f);
		} else {
			position.localPosition = new Vector2(0.0f, 0.0f);
		}
		// タイトル
		textTitle.text = marathonData.EventTitle();
		// 詳細ボタン
		buttonDetail.onClick.AddListener(OpenDetail);
	}

	// 詳細画面表示
	void OpenDetail() {
		StartCoroutine("StartTutorial");
	}

	IEnumerator StartTutorial()
	{
		// 一旦ロードタイミングトピックを発火
		this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalTutorial.ToString());
		
		// Waiting one frame sends the initialize topic, with the help asset bundle name, a frame
		// after the modal open request.
		yield return null;
		
		// チュートリアルスタート
		this.Publish(Modal.ModalTutorial.InitializeTopic, marathonData.helpAssetBundleName);		
	}

	void Start () {
		this.Publish("Topic.Temp.Request", "MarathonMainTitle");
	}
}
