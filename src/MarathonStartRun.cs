/*
 * Starts a solo marathon run from a button. A click first checks the user's HP. With no HP left,
 * it stages temp values and opens the item-shortage modal. Otherwise it sets isGo and publishes a
 * request, and the scene switches to Game only when the SceneMarathonEnd response topic arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GalmeNo.Topic;
using UnityEngine.UI;
using Kuchen;

// マラソンかけっこを始めるかどうかを制御する
public class MarathonStartRun : MonoBehaviour
{
	public Button buttonStartRun;

	// ----- private -----

	// マラソンかけっこ開始かどうか
	// ゲーム(かけっこに出るのを可能にするタイプ)の制御を同じにしたかったので、コスプレしている場合にはもう一度押したらダメな処理を実装しました。
	// もし、マラソンに挑戦といった複数回挑戦するタイプになった場合は、以下の変数で制御しているので削除されても大丈夫です。
	bool isGo;

	void Awake()
	{
		isGo = false;

		buttonStartRun.onClick.AddListener( OnClickStartRun );

		SetSubscribe();
	}

	void SetSubscribe()
	{
		// マラソンかけっこ終了
		this.Subscribe<Dictionary<string,object>>("Respose.SceneMarathonEnd", (param)=>
		{
			SceneEnd( param );
		});
	}

    bool IsHpLastForRun()
    {
        // Any HP above zero is enough for a run.
        return GameData.userData.GetHP() > 0;
    }

	void OnClickStartRun()
	{
		// isGo blocks repeat clicks once a request has been sent; nothing here resets it, so only
		// the first accepted click sends a request.
		if(isGo)return;

		if (!IsHpLastForRun())
		{
			// モーダルに項目不足のように見せるため、現在HP不足という項目も送る。
			this.Publish( "Topic.Temp.Set", "ModalItemShortage", Modal.ModalItemShortage.ShortageKind.Bag );

            // ショップ開始時タブを設定する
            this.Publish( "Topic.Temp.Set", "ModalShopTab", true ); // true はアイテムのタブ

            // HP が足りないとき、不足モーダルを表示する。
			this.Publish( "Modal.Open", ButtonModalOpen.Modal.ModalItemShortage.ToString() );
			// isGo stays false on this path, so the button still responds after the shortage
			// modal.
			return;
		}

		isGo = true;

		// リスポンスが返ってきたらかけっこシーンに遷移する
		this.Publish( "Request.SceneMarathonEnd", new Dictionary<string, object>{} );
	}

	/// <summary>
	/// The response payload is not read; the start voice is published before the scene load begins.
	/// </summary>
	void SceneEnd(Dictionary<string,object> param)
	{
		// 音を再生
		this.Publish( "Audio.Play.Single.VOICE", AudioUtil.GetRandomAudioName(AudioUtil.Words.AloneRunStart) );

		// 一人走りゲームシーンに遷移する
		SceneLoader.LoadLevel("Game", false); // (つながるファイル名, ロード画面を表示させるかどうかのフラグ)
	}
}
