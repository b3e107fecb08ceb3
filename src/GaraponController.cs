/*
 * Drives the result scene around the garapon draw. Start caches objects in RefCache, sends the
 * player to Title if no GameData object survived, and detaches the session's disconnect handler.
 * ClickOKButton queues a rank-up dialog when needed, shows the garapon dialog, ends the network
 * session and resets battle state. When the last dialog closes, RunResultIntersAd may show an
 * interstitial ad, and every ad outcome leads to the Menu scene. On Android the back key stands in
 * for the next expected button.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using GalmeNo;
public class GaraponController : MonoBehaviour
{
    public GameObject resultDialog;
    GameObject garapon;

    public Boolean isLevelUp;
    public Int32 medalAmount;
    public Int32 rankBonusRate;
    public Int32 rank;
    public Int32 garaponCoupon;


    public GameObject intersBG;

    public bool garaponStart;
    public bool btlTotalResult;

    public bool garaponResult;

    private bool clickGaraPonResultOKBtn;

		SessionController sessionController = null;

    void Start()
    {
        RefCache.Set("UI Root", GameObject.Find("UI Root"));


        intersBG.SetActive(false);
        RefCache.Set("runResultIntersBG", intersBG);

        //残っているはずのデータをチェック
        GameObject GameData = GameObject.Find("GameData");
        if (GameData == null)
        {
            SceneLoader.LoadLevel("Title", false);
        }

        garaponStart = false;
        btlTotalResult = false;
        garaponResult = false;

        clickGaraPonResultOKBtn = false;

        // SessionControllerの参照を取得し、切断通知への対応を解除する
        // 「あとかたづけ」時は通知が来ても何もしないようにする
        GameObject session = GameObject.Find("SessionController");
        if (session != null)
        {
            sessionController = session.GetComponent<SessionController>();
            sessionController.onPeerDisconnected = null;
        }
    }

    void Update()
    {
        UpdateBackKeyState();
    }

	protected void OnDestroy()
	{
		GalmeNo.AssetLoader.UnloadAll();
		AudioPlayer.ClearCache();
	}

	/// <summary>
    /// ガラポンスタート
    /// </summary>
    public void GaraponStart()
    {
        garaponStart = true;
        resultDialog.SetActive(false);  // 好きなタイミングで消して問題ない
        garapon = GameObject.Find("Garapon");
        GaraponScript thisScr = (GaraponScript)garapon.GetComponent("GaraponScript");
        thisScr.GaraponStart();
    }

    public void ShowGaraponButton()
    {
        resultDialog.SetActive(true);
    }



    /// <summary>
    /// The count travels as a string through RefCache, where GaraponMore.Awake reads it under the
    /// same key.
    /// </summary>
    public void ShowGaraponMore(int count)
    {
        RefCache.Set("GaraponMore.count.ToString", count.ToString());
        RunDialogController.SetOnClosedLastDialog(null);    // ラストダイアログからの表示
        RunDialogController.ShowDialogImmediate("Battle/Garapon/GaraponMore", null);
    }


    public void StartGaraponAnimation()
    {
        // Uses the garapon field, which GaraponStart or ClickOKButton must have filled first.
        GaraponScript script = garapon.GetComponent<GaraponScript>();
        script.StartAnimation();
    }

    /// <summary>
    /// OKボタンイベント
    /// </summary>
    public void ClickOKButton()
    {

        clickGaraPonResultOKBtn = true;

        // Rank-up data is stored under RefCache keys and the RankUp dialog is queued before the
        // garapon dialog is shown.
        if (isLevelUp)
        {
            RefCache.Set("runRankUpMedalAmount", medalAmount);
            RefCache.Set("runRankUpRank", rank);
            RefCache.Set("runRankUpRankBonusRate", rankBonusRate);
            RunDialogController.Enqueue("RunDialog/RankUp");
        }

        if (!garapon)
        {
            garapon = GameObject.Find("Garapon");
        }
        // RunResultIntersAd is deferred until the last queued dialog closes.
        RunDialogController.SetOnClosedLastDialog(
            () => RunResultIntersAd());

        RunDialogController.ShowDialog(garapon);

        // SessionControllerを、破棄するタイミングが取れないので、ここで廃棄
        if (sessionController != null)
        {
            sessionController.EndSession();
            Destroy(sessionController.gameObject);
        }

        PlayersManager pMgr = PlayersManager.instance;
        pMgr.missionDataReset();
        pMgr.nowBattleFlg = false;

    }


    /// <summary>
    /// Handles the back key in this order: close the battle total result before the draw starts,
    /// press OK once the result is shown, then close the rank-up dialog after OK.
    /// </summary>
    private void UpdateBackKeyState()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        // Android のバックキー入力
        if (!Input.GetKeyDown (KeyCode.Escape))
			return;
			
		// メインシーンから遷移した時(ガラポンスタート前)、戦績を閉じて次に進む
		if (!garaponStart && btlTotalResult)
		{
			GameObject obj = GameObject.Find("BattleTotalResult");
			BattleTotalResult result = obj.GetComponent<BattleTotalResult>();
			result.CloseResult();
			return;
		}

		// ガラポンリザルト表示前なら、リザルトボタンを押す
		if (garaponResult && !clickGaraPonResultOKBtn)
		{
			ClickOKButton ();
			return;
		}

		// レベルアップダイアログ表示後なら、ラベルアップダイアログを閉じる
		if (isLevelUp && clickGaraPonResultOKBtn)
		{
			var ref_rankup = GameObject.Find("rankUpModalName");
			if (ref_rankup)
			{
				RankUpController rankup = ref_rankup.GetComponent<RankUpController>();
				rankup.OnClickButton1();
			}
		}
	}

	protected void RunResultIntersAd()
	{  
		// When result interstitials are off or the Battle zone is not due, the callback runs at
		// once with Finished, so the scene change happens either way.
		if (GameData.adData.result_inters)
		{
			if (!AdInterstitialManager.IsAdTypeShow(AdInterstitialManager.Zone.Battle))
			{
				AdResultCallback(AdInterstitialManager.ShowResult.Finished);
				return;
			}

			AudioPlayer.StopBGM(); // BGM止める

			// ゲームシーンはネイティブなので、テクスチャが荒く表示されるので、
        	// フェードの向こう側に、前のバトルの状態を隠す
        	var intersBG = RefCache.Get<GameObject> ("runResultIntersBG");
	        if (intersBG != null)
	            intersBG.SetActive (true);

        	AdInterstitialManager.AdShow(AdInterstitialManager.Zone.Battle, AdResultCallback);
		}
		else 
		{
			AdResultCallback(AdInterstitialManager.ShowResult.Finished);
		}
	}

	private void AdResultCallback(AdInterstitialManager.ShowResult showResult)
	{  
		switch (showResult)
		{
			case AdInterstitialManager.ShowResult.Finished: break; // 表示完了
			case AdInterstitialManager.ShowResult.Skipped: break;  // 見送り
			case AdInterstitialManager.ShowResult.Failed: break;   // 表示失敗
		}

		// Every result takes the same path: RefCache is emptied, including the UI Root and
		// intersBG entries from Start, and then Menu loads.
		RefCache.Clear ();

        SceneLoader.LoadLevel("Menu", false);
	}
}
