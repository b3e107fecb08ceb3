/*
 * Sets up the menu scene. If the persistent GameData object is missing, it loads the Title scene
 * and disables itself, which keeps Start from running. Otherwise it refreshes dialog depth. Start
 * then sets the frame rate, initializes purchasing once with every payment_coin product id,
 * applies the stored mute settings and starts the menu music.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSceneController : MonoBehaviour
{
	public int frameRate = 30;

	void Awake()
	{
		// UnityEditor上でTitleシーン以外のゲームを再生したときの処理
		if (GameObject.Find("GameData") == null)
		{
			SceneLoader.LoadLevel("Title", false);
			enabled = false;
		}
		else
		{
			DialogController.RefreshDepth();
		}
	}

	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = frameRate;

		// 購入処理初期化
		if (!PurchaseController.initialized)
		{
			List<string> productIdList = new List<string>();
			// Each payment_coin master row adds one product id, in list order.
			foreach (PaymentCoin model in GameData.masterData.GetList("payment_coin"))
			{
				productIdList.Add(model.product_id);
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder (512);
			sb.Append ("YOUR_STORE_PUBLIC_KEY");
			PurchaseController.Initialize(productIdList, sb.ToString());
		}

		// サウンド設定読み込み
		AudioPlayer.muteBGM = GameData.soundSetting == 0;
		AudioPlayer.muteSE = GameData.seSetting == 0;
		AudioPlayer.muteVOICE = GameData.voiceSetting == 0;

		AudioPlayer.PlayBGM("Menu");
	}
}
