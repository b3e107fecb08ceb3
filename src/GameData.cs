/*
 * Keeps one persistent GameData object that runs the app's startup: it asks for runtime
 * permissions, loads stored settings, then logs in through a chain of coroutines (language and
 * dictionary, player id, login, master data in parts, optional galaxy data, user info, asset
 * bundle checksum validation, ad setup), and only at the end sets loginSuccess. The results live
 * in static fields and properties such as masterData, userData, acountData, language and the
 * settings flags. Every network step goes through RequestController, and on failure the chain
 * stops and either opens an error dialog or loads the Title, UserRegist or LanguageSelect scene.
 * Order matters: masterData must exist before RequestLanguage writes into it, and asset bundle
 * validation reads rows that the language request stored. Error and exception logs are written to
 * ErrorLogger and sent with the next login request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using GalmeNo;
using QuaveRio.Tapjoy;
using System.Text.RegularExpressions;
using Facebook.Unity;

public class GameData : MonoBehaviour
{
    /// <summary>
    /// Becomes true only in LoginSucceed, at the end of the ad setup chain, or in ForDebug; nothing
    /// in this class sets it back to false.
    /// </summary>
    public bool loginSuccess;
    /// <summary>
    /// When true, LoginSucceed leaves the loading overlay visible; ReLogin sets it from its
    /// argument.
    /// </summary>
    public bool isTutorial;
    public bool httpAccess = true;
    /// <summary>
    /// Instantiated under "UI Root" in PreLogin; its LoadingStatus component receives the progress
    /// steps 1, 3, 4, 5 and 6 during login.
    /// </summary>
    public GameObject prefabLoading;
    private LoadingStatus loadingStatus;

    public static int soundSetting;       // BGM音量 0:ミュート 1:有効
    public static int seSetting;          // SE音量 0:ミュート 1:有効
    public static int voiceSetting;       // ボイス音量 0:ミュート 1:有効
    public static int effectSetting;      // エフェクト 0:なし 1:あり
    /// <summary>Values of effectSetting.</summary>
    public static class EffectSetting { public const int off = 0; public const int on = 1; }
    /// <summary>Battle play mode; equals the battle scene's gameModeType while a round is played.</summary>
    public static class GameMode { public const int Story = (int)BattleSceneController.GameModeType.GamePlay; }
    public static int otherEffectSetting; // ほかのプレイヤーのエフェクト表示 0:なし 1:あり
    public static int allLowSpecSetting;  // 演出を全て省く 0:デモあり 1:デモなし
    public static int pushSetting;        // プッシュ情報 0:なし 1:あり

    public static string appVersion;
    public static bool battle_enable = false;           //戦闘可能か
    public static string mainteMessagePurchase = null;  //課金メンテナンス
    public static string mainteMessageRalbenor = null;   //武将ID締め
    public static AcountData acountData { get; set; }
    public static UserData userData { get; set; }
    public static MasterData masterData { get; private set; }
    public static PresentData presentData { get; set; }
    public static AdData adData { get; set; }
    public static WeekdayBonus weekdayBonus { get; set; }
    public static TextData textData { get; set; }
    public static int appPlayerId { get; private set; }   // AP PlayerID

    /// <summary>
    /// Master data parts requested one by one, in list order, by both Login and UpdateMasterData;
    /// adding an id here adds one more GetMasterDataApart request to each.
    /// </summary>
    public static List<int> masterDataPartID = new List<int>{
        1,
        2,
        3
    };

    public static string ralbenorId = string.Empty;  // 信長の野望オンライン ID

    /// <summary>
    /// Loaded from prefs in PreLogin and replaced, in memory and in prefs, when LoginStart returns
    /// a new code.
    /// </summary>
    public static string checkAuthCode = string.Empty;

    /// <summary>
    /// Set by SetRalbenorId and UpdateRalbenorId together with saving the id to prefs.
    /// </summary>
    public static bool isRalbenorIdSet = false;
    /// <summary>
    /// Gate for each permission step in CheckPermissions; the coroutine resets it before a check
    /// and spins until a callback sets it.
    /// </summary>
    private bool isPermissionGranted;
    /// <summary>
    /// Set by PermissioinAlert and never cleared in this class; once set, CheckPermissions shows
    /// the denied dialog and keeps waiting.
    /// </summary>
    private bool isPermissionDenied;
    /// <summary>
    /// Taken from the login response's is_scene_gacha; false when the key is missing.
    /// </summary>
    public static bool isSceneGacha { get; private set; }

    public static bool isMutateMode = false;    // 新武将追加モードON
    public static string appStartDate = String.Empty;     // マスタ更新用 初回起動時のアプリ日時

    private delegate bool LoginGameStart(string message);
    /// <summary>
    /// Set from is_terms_update in the login response; it is true only when that value converts to
    /// true.
    /// </summary>
    public bool isTermsUpdate { get; private set; } // 利用規約更新フラグ
    public static bool isReviewAppVersion = false; // レビュー用アプリバージョン
    /// <summary>
    /// Replaced in PreLogin with whatever AndroidSimInfo.GetSimInfo returns.
    /// </summary>
    public static Dictionary<AndroidSimInfo.SimInfoKey, string> simInfo =
                        new Dictionary<AndroidSimInfo.SimInfoKey, string>();
    /// <summary>
    /// Set by SetProductId only after every payment_coin row found a matching store product.
    /// </summary>
    public static bool isProductList = false; //アイテム情報取得フラグ
    /// <summary>
    /// Can become true only in debug builds, and only when the login response carries auto_play
    /// equal to "true".
    /// </summary>
    public static bool isAutoPlay { get; private set; }                   //自動プレイ開始

    /// <summary>
    /// Title and body keys per permission; PermissioinAlert passes them through L10nSystemLang.Get,
    /// and a code missing from this table gets no alert but still counts as denied.
    /// </summary>
    private Dictionary<PermissionController.PermissionCode, Dictionary<string, string>> permissionDescriptions = new Dictionary<PermissionController.PermissionCode, Dictionary<string, string>>
    {
        { PermissionController.PermissionCode.READ_CONTACTS, new Dictionary<string, string>
            { { "title", "連絡先へのアクセス許可が必要です" }, { "body", "※PUSH通知を受信するために使用します" } }
        },
        { PermissionController.PermissionCode.WRITE_EXTERNAL_STORAGE, new Dictionary<string, string>
            { { "title", "ストレージへのアクセス許可が必要です" }, { "body", "※データひきつぎを行う場合にSDカードなどの外部ストレージを使用します" } }
        },
        { PermissionController.PermissionCode.READ_PHONE_STATE, new Dictionary<string, string>
            { { "title", "電話へのアクセス許可が必要です" }, { "body", "※ユーザー識別を行うために使用します" } }
        },
        { PermissionController.PermissionCode.ACCESS_FINE_LOCATION, new Dictionary<string, string>
            { { "title", "位置情報へのアクセス許可が必要です" }, { "body", "※ユーザー同士のマッチングを行うために使用します" } }
        }
    };

    /// <summary>
    /// Runs the startup chain: PreLoginStandBy waits for the permission checks and then calls
    /// PreLogin, which starts Login.
    /// </summary>
    void Awake()
    {

        // A different object named GameData found by name is destroyed, so the newly awakened
        // instance replaces an older survivor before it marks itself persistent.
        if (GameObject.Find("GameData") && GameObject.Find("GameData").transform.GetInstanceID() != this.transform.GetInstanceID())
            Destroy(GameObject.Find("GameData").transform.gameObject);
        DontDestroyOnLoad(this);

        StartCoroutine("PreLoginStandBy");
    }

    // Use this for initialization
    void Start()
    {

        // Limits the screen to the two landscape orientations while still letting it rotate
        // between them.
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;

        //BGM 保存データがなければ初期データを設定
        if (!GamePlayerPrefs.KeyExists("soundCheck"))
        {
            // Defaults are stored as the strings "1"/"0" and read back with int.Parse, so each
            // setting holds 0 or 1 unless prefs were written elsewhere.
            GamePlayerPrefs.Save("soundCheck", "1");
        }
        if (!GamePlayerPrefs.KeyExists("seCheck"))
        {
            GamePlayerPrefs.Save("seCheck", "1");
        }
        if (!GamePlayerPrefs.KeyExists("voiceCheck"))
        {
            GamePlayerPrefs.Save("voiceCheck", "1");
        }

        // The audio settings are read here in Start, while the effect, low-spec and push settings
        // are read in PreLogin.
        soundSetting = int.Parse(GamePlayerPrefs.Get("soundCheck"));
        seSetting = int.Parse(GamePlayerPrefs.Get("seCheck"));
        voiceSetting = int.Parse(GamePlayerPrefs.Get("voiceCheck"));

        // シーンが開始した時のイベント
        SceneManager.sceneLoaded += OnLevelLoaded;
        // ガチャガイドダイアログ表示後のフラグ消去(ダイアログが残り続けるケースの対処)
        L10nGachaController.ResetPlayerPrefsGachaUserData();
    }

    IEnumerator PreLoginStandBy()
    {
        //permission
        yield return StartCoroutine(CheckPermissions());

        PreLogin();
    }


    /// <summary>
    /// Runs once the permission checks finish: it sets up push and asset loader services, shows the
    /// loading overlay, fills the static settings and starts Login.
    /// </summary>
    void PreLogin()
    {
        PushNoticePlugin.PushNotice();
        AssetLoader.InitializeThreadPool();
        AssetLoader.CleanTemporaryFile();

        // Requires a "UI Root" object in the current scene; the overlay is parented to it with an
        // identity local transform.
        GameObject load = Instantiate(prefabLoading) as GameObject;
        load.transform.parent = GameObject.Find("UI Root").transform;
        load.transform.localPosition = new Vector3(0f, 0f, 0f);
        load.transform.localRotation = Quaternion.identity;
        load.transform.localScale = new Vector3(1f, 1f, 1f);
        loadingStatus = load.GetComponent<LoadingStatus>();

        // Android SIM情報取得
        simInfo = AndroidSimInfo.GetSimInfo();

        appVersion = BundleVersion.getBundleVersion;
        // Reset here; Login then takes the id from prefs when one is stored, and 0 makes Login
        // request a new one through LoginStart.
        appPlayerId = 0;

        // エフェクトの初期化
        if (!GamePlayerPrefs.KeyExists("effectCheck"))
        {
            GamePlayerPrefs.Save("effectCheck", "1");
        }
        // ほかのプレイヤーのエフェクト表示の初期化
        if (!GamePlayerPrefs.KeyExists("otherEffectCheck"))
        {
            GamePlayerPrefs.Save("otherEffectCheck", "1");
        }
        // 演出の省略の初期化
        if (!GamePlayerPrefs.KeyExists("allLowSpecCheck"))
        {
            GamePlayerPrefs.Save("allLowSpecCheck", "0");
        }
        // プッシュ通知の初期化
        if (!GamePlayerPrefs.KeyExists("pushCheck"))
        {
            GamePlayerPrefs.Save("pushCheck", "1");
        }

        // Each value is 0 or 1 from the defaults above; allLowSpec defaults to 0, the others to 1.
        effectSetting = int.Parse(GamePlayerPrefs.Get("effectCheck"));
        otherEffectSetting = int.Parse(GamePlayerPrefs.Get("otherEffectCheck"));
        allLowSpecSetting = int.Parse(GamePlayerPrefs.Get("allLowSpecCheck"));
        pushSetting = int.Parse(GamePlayerPrefs.Get("pushCheck"));

        if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.CheckAuthCode))
        {
            checkAuthCode = GamePlayerPrefs.Get(GamePlayerPrefs.CheckAuthCode);
        }

        // Login処理
        StartCoroutine("Login");

        // StartCoroutine runs Login only up to its first 0.5 s wait, so this flag is set before
        // any login request goes out.
        battle_enable = System.Convert.ToBoolean(Config.Get("Application", "BattleEnable"));
    }

    //------------------- 起動時のLoginから通知音再生までのCoroutine -------------------

    // Login
    // 起動時にLoginを行う。
    IEnumerator Login()
    {
        // The fixed first wait, together with the loop below, keeps the login from starting while
        // SceneLoader is still loading a scene; the loop polls every 0.5 s.
        const float waitTime = 0.5f;
        WaitForSeconds wait = new WaitForSeconds(waitTime);
        yield return wait;

        // 他のシーンロードが終わるまで待つ
        while (SceneLoader.isLoading)
        {
            yield return wait;
        }

        // ローカルDB初期化
        masterData = new MasterData();

        // PlayerIDの取得
        if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.PlayerId))
        {
            // A stored player id skips the LoginStart request; without one appPlayerId keeps its
            // current value, which PreLogin set to 0.
            appPlayerId = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.PlayerId));
        }

        var parentDialog = GameObject.Find("PanelMain");

        // 言語選択
        yield return StartCoroutine(RequestLanguage(parentDialog));
        // RequestLanguage sets language to null on failure and has already opened its error
        // dialog, so the login stops here.
        if (language == null)
        {
            yield break;
        }

        // loading
        loadingStatus.UpdateProgress(1);

        // Only a missing player id leads to LoginStart, which assigns one; the returned id and
        // auth code are written to prefs and to the static fields.
        if (appPlayerId == 0)
        {
            // PlayerID未設定時はLoginStartを呼んで採番する
            RequestController req = RequestController.Create(Api.RequestApi.LoginStart);
            req.errorDialogParent = parentDialog;
            req.openErrorDialogApi = false;     // 外部依存なのでダイアログは表示しない。
            yield return StartCoroutine(req.SendRequest());

            // エラー時はメッセージを表示する
            if (req.error)
            {
                // UUID不正の場合は新規登録からやり直す
                if (req.errorType == RequestError.Type.ApiFailed &&
                    req.apiFailedCode == Api.FailedCode.UndefinedUuId)
                {
                    // 新規登録画面へ。
                    SceneLoader.LoadLevel("UserRegist", false);
                    yield break;
                }

                // Any other LoginStart failure shows the error dialog and ends the login; nothing
                // retries it automatically.
                req.OpenErrorDailog();
                yield break;
            }
            else
            {
                // PlayerIDが返却されていたら登録する
                if (req.apiResult.ContainsKey(Api.Key.AppPlayerId))
                {
                    GamePlayerPrefs.Save(GamePlayerPrefs.PlayerId, req.apiResult[Api.Key.AppPlayerId].ToString());
                    appPlayerId = ObjectExtensions.ToInt(req.apiResult[Api.Key.AppPlayerId]);
                }
                if (req.apiResult.ContainsKey(Api.Key.CheckAuthCode))
                {
                    GamePlayerPrefs.Save(GamePlayerPrefs.CheckAuthCode, req.apiResult[Api.Key.CheckAuthCode].ToString());
                    checkAuthCode = req.apiResult[Api.Key.CheckAuthCode].ToString();
                }
            }
        }

        // The language choice is checked only after a player id exists, so LanguageSelect can
        // start from an assigned id.
        if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language))
        {
            // 言語選択がまだの場合は言語選択へ
            SceneLoader.LoadLevel("LanguageSelect", false);
            yield break;
        }

        // PlayerIDが取得出来たのでログインして一度だけ更新が必要なマスターデータを取得する
        // 時間測定開始
        var req2 = RequestController.Create(Api.RequestApi.Login, new Dictionary<string, string>{{"error_log", ErrorLogger.Read()}});
        req2.errorDialogParent = parentDialog;
        req2.openErrorDialogApi = false; // 外部依存なのでダイアログは表示しない。        
        // realtimeSinceStartup is used so the measured time is not affected by Time.timeScale; for
        // example 0.4567 s becomes msec 456 after the floor below.
        float beginRequestTime = Time.realtimeSinceStartup;
        yield return StartCoroutine(req2.SendRequest());

        // 通信終了時刻（処理時間取得）
        float elapsedRequestTime = Time.realtimeSinceStartup - beginRequestTime;

        // エラー時はエラー表示
        if (req2.error)
        {
            // UUID不正の場合は新規登録からやり直す
            if (req2.errorType == RequestError.Type.ApiFailed &&
                req2.apiFailedCode == Api.FailedCode.UndefinedUuId)
            {
                // アプリプレイヤーデータが初期化されているのでログイン一からやり直し
                appPlayerId = 0;
                // The server no longer knows this UUID, so the cached id is cleared before going
                // back to registration.
                SceneLoader.LoadLevel("UserRegist", false);
                yield break;
            }

            req2.OpenErrorDailog();
            yield break;
        }

        ErrorLogger.Delete();

        // レビューアプリ情報
        if (req2.apiResult.ContainsKey("review_version"))
        {
            // Only the exact string "1" marks a review build; any other value sets it to false.
            isReviewAppVersion = (req2.apiResult["review_version"].ToString() == "1") ? true : false;
        }

        // プッシュ情報取得
        if (req2.apiResult.ContainsKey("push_ok"))
        {
            // The server's push value overrides the local pushSetting read in PreLogin.
            pushSetting = ObjectExtensions.ToInt(req2.apiResult["push_ok"]);
        }

        // 新武将追加モード
        if (req2.apiResult.IsMatch("mutated_enable", v => v.ToString() == "1"))
        {
            isMutateMode = true;
        }

        // 日付（新武将追加モード判定用）
        if (req2.apiResult.ContainsKey("app_start_date"))
        {
            appStartDate = req2.apiResult["app_start_date"].ToString();
        }

        //銀河戦情報取得
        var isGalaxyEnable = req2.apiResult.IsMatch("is_galaxy_enable", v => {return v.ToString() == "1";});

        // アニメガチャ初動準備期間
        isSceneGacha = req2.apiResult.ContainsKey("is_scene_gacha")
            ? ObjectExtensions.ToBool(req2.apiResult["is_scene_gacha"])
            : false;


		// 利用規約更新フラグ
		isTermsUpdate = req2.apiResult.IsMatch("is_terms_update", v => {bool r=true; return ObjectExtensions.ToBool(v) == r;});

		// 成功時は通信終了時刻付きでAPI取得時間サーバに送信
        RequestController.SendOnly(Api.RequestApi.ElapsedTime,
            new Dictionary<string, object>{{"api_name", Api.RequestApi.Login.ToString()},
                                           {"msec", Mathf.FloorToInt(elapsedRequestTime * 1000f)}});

        //検証し直し
        if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.InquiryPermit))
        {
            // Makes sure the key exists with "0", then stores the server value whenever it
            // differs; a response without the key counts as "0".
            GamePlayerPrefs.Save(GamePlayerPrefs.InquiryPermit, "0");
        }
        string inquryPermit = req2.apiResult.ContainsKey(Api.Key.InquiryPermit) ? req2.apiResult[Api.Key.InquiryPermit].ToString() : "0";
        if (inquryPermit != GamePlayerPrefs.Get(GamePlayerPrefs.InquiryPermit))
        {
            GamePlayerPrefs.Save(GamePlayerPrefs.InquiryPermit, inquryPermit);
        }

        // UUID更新
        Uuid.Update();

        // 自動ログイン機能使用可否判定
        if (Debug.isDebugBuild && req2.apiResult.ContainsKey("auto_play")) 
        {
            // Requires both a debug build and the key; a release build never turns auto play on.
            isAutoPlay = (req2.apiResult["auto_play"].ToString() == "true");
        }


        // loading
        loadingStatus.UpdateProgress(3);

        // マスターデータ更新
        masterData.ResetMasterData();
        // The parts are fetched one after another; any failure sends the player to Title, and the
        // last part that carries master_version sets the version.
        foreach (int partID in masterDataPartID)
        {
            var data = new Dictionary<string, string>
            {
                { "part_id" , partID.ToString() }
            };

            req2 = RequestController.Create(Api.RequestApi.GetMasterDataApart, data);
            req2.errorDialogParent = parentDialog;
            yield return StartCoroutine(req2.SendRequest());

            // エラー時はエラー表示
            if (req2.error)
            {
                SceneLoader.LoadLevel("Title", false);
                yield break;
            }
            // Each part's master_data dictionary is merged into the same masterData that
            // ResetMasterData prepared just above.
            masterData.MakeDictionary(req2.apiResult["master_data"] as Dictionary<string, object>);

            // メンテナンスUUID確認
            if (req2.apiResult.ContainsKey("master_version"))
            {
                masterData.SetMasterVersion(int.Parse(req2.apiResult["master_version"].ToString()));
            }
        }

        // 銀河戦情報取得
        if (isGalaxyEnable)
        {
            // エラー時はエラー表示
            req2 = RequestController.Create(Api.RequestApi.GalaxyMasters);
            req2.errorDialogParent = parentDialog;
            yield return StartCoroutine(req2.SendRequest());
            if (req2.error)
            {
                SceneLoader.LoadLevel("Title", false);
                yield break;
            }

            //銀河戦間関係のみ途中で更新
            masterData.UpdateMasterData("galaxy_achieve_all", req2.apiResult["galaxy_achieve_all"]);
            masterData.UpdateMasterData("galaxy_achieve_self", req2.apiResult["galaxy_achieve_self"]);
            masterData.UpdateMasterData("galaxy_achieve_rewards_all", req2.apiResult["galaxy_achieve_rewards_all"]);
            masterData.UpdateMasterData("galaxy_achieve_rewards_self", req2.apiResult["galaxy_achieve_rewards_self"]);
            masterData.UpdateMasterData("galaxy_specialtime", req2.apiResult["galaxy_specialtime"]);
            masterData.UpdateMasterData("galaxy_recommend", req2.apiResult["galaxy_recommend"]);
            masterData.UpdateMasterData("galaxy_achieve_extra_self", req2.apiResult["galaxy_achieve_extra_self"]);
        }

        // loading
        loadingStatus.UpdateProgress(4);

        // ユーザ情報取得
        req2 = RequestController.Create(Api.RequestApi.UserInfoGet);
        req2.errorDialogParent = parentDialog;
        yield return StartCoroutine(req2.SendRequest());

        // エラー時はエラー表示
        if (req2.error)
        {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }
        var store = req2.apiResult;

        // user_id and player_id arrive as values that are turned into strings and parsed; the
        // server's player_id wins over the cached appPlayerId.
        acountData = new AcountData(int.Parse(store["user_id"].ToString()),
                                    int.Parse(store["player_id"].ToString()));

        // アカウントIDとのアカウントIDがずれているとき
        if (acountData.playerId != appPlayerId)
        {
            // 整合性をここでとる
            GamePlayerPrefs.Save(GamePlayerPrefs.PlayerId, acountData.playerId.ToString());
            appPlayerId = acountData.playerId;
        }

        userData = new UserData(store);

        // loading
        loadingStatus.UpdateProgress(5);

        // 広告情報初期化
        adData = new AdData();

        // ゾロ目チャレンジ情報
        weekdayBonus = new WeekdayBonus();

        // ターン時間取得
        textData = new TextData();

        // 不正アセットのアセットバンドル削除
        StartCoroutine("RemoveInvalidAssetBundles");

        yield break;
    }

    // 不正アセットのアセットバンドル削除
    IEnumerator RemoveInvalidAssetBundles()
    {
        // loading
        loadingStatus.UpdateProgress(6);

        // チェックサム一覧作成
        var checksums = new Dictionary<string, int>();
        // Reads the asset_bundle_version rows that RequestLanguage stored, so this must run after
        // the language request has succeeded.
        foreach (var item in masterData.GetList("asset_bundle_version"))
        {
            // Keys are full cache paths such as temporaryCachePath/name.ab, so an audio entry with
            // the same path overwrites the master data checksum.
            string path = string.Format("{0}/{1}.ab", Application.temporaryCachePath, item["bundle_name"]);
            checksums[path] = StringExtensions.ToInt(item["checksum_android"]);
        }

        // SE, Voice は path と checksum_android を保持している
        AudioList audioList = Resources.Load<AudioList>("AudioXLS/AudioList");
        foreach (AudioList.Sheet sheet in audioList.sheets)
        {
            foreach (AudioList.Param param in sheet.list)
            {
                string path = string.Format("{0}/{1}.ab", Application.temporaryCachePath, param.path);
                checksums[path] = param.checksum_android;
            }
        }

        // 不正アセットのアセットバンドル削除
        AssetLoader.StartValidation(checksums);
        // Polled every frame until the loader reports the validation as finished, then the ad
        // setup starts.
        while (AssetLoader.IsExecutingValidation())
        {
            yield return null;
        }

        // 広告セット
        StartCoroutine("StartAdsSetting");
    }

    /// <summary>
    /// Runs the general ad setup, then the video ad setup, and only after both marks the login as
    /// complete.
    /// </summary>
    private IEnumerator StartAdsSetting(){
        yield return StartCoroutine("AdsSetting");
        yield return StartCoroutine("AdsMovieSetting");
        LoginSucceed();
    }

    // ログイン完了
    private void LoginSucceed()
    {
        if (isTutorial == false)
        {
            loadingStatus.gameObject.SetActive(false);
        }
        loginSuccess = true;
    }

    // Sceneロード時の操作
    void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        // タイトルシーンでは遷移しない
        if (scene.buildIndex == 0)
        {
            return;
        }

        // Login前は遷移しない
        if (userData == null)
        {
            return;
        }

        // ストアからの起動だった場合は遷移しない
        if (userData.ValidationStore()) {
            return;
        }

        // タイトルへ遷移
        SceneLoader.LoadLevel("Title", false);
    }


    // デバッグ用のダミーデータでログイン完了にする
    IEnumerator ForDebug()
    {
        masterData = new MasterData();

        Dictionary<string, object> store = new Dictionary<string, object>();
        acountData = new AcountData(1000, 1000);

        store["failed"] = "0";
        store["user_id"] = "10000";
        store["player_id"] = "10000";
        store["nickname"] = "テストユーザ10000";
        store["hp"] = "6";
        store["last_heal_time"] = "0";
        store["coin_purchase"] = "10";
        store["coin_give"] = "5";
        store["coin_sum"] = "15";
        store["equip_character_id"] = "1";
        store["equip_character_lv"] = "2";
        store["equip_card_id"] = "3";
        store["equip_card_lv"] = "4";
        store["medal"] = "100";
        store["level"] = "10";
        store["exp"] = "1000";
        store["character"] =
            "[{\"id\": \"1\",\"lv\": \"12\",\"num\": \"1\"},{\"id\": \"2\",\"lv\": \"5\",\"num\": \"1\"},{\"id\": \"3\",\"lv\": \"3\",\"num\": \"1\"},{\"id\": \"4\",\"lv\": \"11\",\"num\": \"1\"}]";
        store["card"] = "[{\"id\": \"10\",\"lv\": \"10\",\"num\": \"1\"},{\"id\": \"20\",\"lv\": \"20\",\"num\": \"1\"}]";
        store["item"] = "[{ \"id\":\"100\", \"lv\": \"0\", \"num\": \"1000\" },{ \"id\":\"200\", \"lv\": \"0\", \"num\": \"200\" }]";

        userData = new UserData(store);

        yield return new WaitForSeconds(3.0f);

        loginSuccess = true;
    }

    // 通信エラーなどで再度Login処理を行いたい場合に呼び出し
    public void ReLogin(bool isTutorialFlg = false)
    {
        isTutorial = isTutorialFlg;
        StartCoroutine("Login");
    }

    // Erorr Dialog表示
    void ShowErrorDialog()
    {
        var parent = GameObject.Find("PanelError");
        GameObject dialog = null;

        if (parent)
        {
            dialog = parent.transform.Find("TitleErrorDialog").gameObject;
        }

        if (dialog)
        {
            dialog.SetActive(true);
        }
        Destroy(this);
    }

    // やり直す
    public void ResetLogin()
    {
        SceneLoader.LoadLevel("Title", false);
    }

    /// <summary>
    /// Stores the Ralbenor id in memory and prefs and then runs the full Login again.
    /// </summary>
    public void SetRalbenorId(string RalbenorId)
    {
        ralbenorId = RalbenorId;
        GamePlayerPrefs.Save(GamePlayerPrefs.RalbenorId, ralbenorId);
        isRalbenorIdSet = true;
        StartCoroutine("Login");
    }

    /// <summary>
    /// Like SetRalbenorId, but instead of logging in again it runs UpdateRalbenorIdCoroutine, which
    /// requests a takeover of player data.
    /// </summary>
    public void UpdateRalbenorId(string RalbenorId)
    {
        ralbenorId = RalbenorId;
        GamePlayerPrefs.Save(GamePlayerPrefs.RalbenorId, ralbenorId);
        isRalbenorIdSet = true;
        // isRalbenorIdSet was just set, so only the empty id decides the branch. An empty id goes
        // straight back to Title with no server call.
        if (isRalbenorIdSet && ralbenorId != string.Empty)
        {
            StartCoroutine("UpdateRalbenorIdCoroutine");
        } else {
            SceneLoader.LoadLevel("Title", false);
            return;
        }
    }

    // 信長の野望オンラインプレイヤーIDの更新
    IEnumerator UpdateRalbenorIdCoroutine()
    {
        // A failed takeover and a successful one both end on the Title scene; only success
        // replaces userData and removes the stored PlayerId.
        var parentDialog = GameObject.Find("PanelMain");

        // 信長の野望オンラインプレイヤーデータ引継ぎ取得
        var req = RequestController.Create(Api.RequestApi.TakeoverRalbenor);
        req.errorDialogParent = parentDialog;
        req.openErrorDialogApi = false; // 外部依存なのでダイアログは表示しない。
        yield return StartCoroutine(req.SendRequest());

        // エラー時はメッセージを表示する
        if (req.error) {
            SceneLoader.LoadLevel("Title", false);
            yield break;
        }

        // ユーザ情報更新
        var store = req.apiResult;
        userData = new UserData(store);

        // アプリPlayerIDは再生成
        GamePlayerPrefs.Delete(GamePlayerPrefs.PlayerId);

        SceneLoader.LoadLevel("Title", false);
    }

    // マスターデータ更新Coroutine
    public IEnumerator UpdateMasterData()
    {
        // ローカルDB初期化
        masterData = new MasterData();

        foreach(int partID in masterDataPartID)
        {
            var data = new Dictionary<string, string>
            {
                { "part_id" , partID.ToString() }
            };

            var req = RequestController.Create(Api.RequestApi.GetMasterDataApart, data);
            // No error dialog parent is set here, unlike in Login; on failure the coroutine loads
            // Title and leaves masterData only partly filled.
            yield return StartCoroutine(req.SendRequest());

            // エラー時はエラー表示
            if (req.error) {
                SceneLoader.LoadLevel("Title", false);
                yield break;
            }
            masterData.MakeDictionary(req.apiResult["master_data"] as Dictionary<string, object>);

            // メンテナンスUUID確認
            if (req.apiResult.ContainsKey("master_version"))
            {
                masterData.SetMasterVersion(int.Parse(req.apiResult["master_version"].ToString()));
            }
        }

        yield return 0;
    }

    void OnEnable()
    {
        // The log hook is active only while this component is enabled; OnDisable removes it.
        Application.logMessageReceived += LogHandler;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= LogHandler;
    }
    
    /// <summary>
    /// Only errors and exceptions are written; exceptions thrown by the writer are swallowed so
    /// that a failing write does not escape from Unity's log callback.
    /// </summary>
    void LogHandler(string logString, string stackTrace, LogType type)
    {
        if (type != LogType.Error && type != LogType.Exception)
        {
            return;
        }

        try
        {
            ErrorLogger.Write(logString, stackTrace, type);
        }
        catch (Exception)
        {
        }
    }

    //---------メンテ系-----------
    public enum MaintePattern
    {
        /// <summary>
        /// Purchase starts at 1, so Ralbenor is 2.
        /// </summary>
        Purchase = 1,
        Ralbenor
    }

    /// <summary>
    /// メンテナンス判定
    /// </summary>
    /// <param name="MaintePattern">pattern</param>
    public static bool IsMaintenance(MaintePattern pattern)
    {
        switch (pattern)
        {
            case MaintePattern.Purchase:
                // A pattern counts as in maintenance only while its message is non-empty; other
                // enum values are never in maintenance.
                return (string.IsNullOrEmpty(mainteMessagePurchase)) ? false : true;
            case MaintePattern.Ralbenor:
                return (string.IsNullOrEmpty(mainteMessageRalbenor)) ? false : true;
            default:
                return false;
        }
    }

    /// <summary>
    /// メンテナンスメッセージ取得
    /// </summary>
    /// <param name="MaintePattern">pattern</param>
    public static string MainteMessase(MaintePattern pattern)
    {
        // Returns the stored message only for a pattern in maintenance; otherwise it returns an
        // empty string.
        if (!IsMaintenance(pattern))
        {
            return string.Empty;
        }

        switch (pattern)
        {
            case MaintePattern.Purchase:
                return mainteMessagePurchase;
            case MaintePattern.Ralbenor:
                return mainteMessageRalbenor;
            default:
                return string.Empty;
        }
    }

    //---------広告---------
    // 広告初期化コルーチン
    IEnumerator AdsSetting()
    {
        // The offer wall is set up first and interstitial ads afterwards.
        yield return StartCoroutine ("AdsOfferWallSetting");
        AdInterstitialManager.Initialize ();
        yield break;
    }

    IEnumerator AdsMovieSetting()
    {
        // Polls the Menu zone every 0.5 s; cnt reaches 11 on the eleventh check, so after about
        // 5.5 s the login goes on even if no video is available.
        AdVideoManager.Initialize();
        AdVideoManager.InitializeZone(AdVideoManager.Zone.Menu);
        var waitTime = new WaitForSeconds(0.5f);
        int cnt = 0;
        while (true)
        {
            yield return waitTime;
            if (AdVideoManager.IsAvailableZone(AdVideoManager.Zone.Menu)){
                break;
            }
            if(++cnt > 10) break;
        }
        yield break;
    }

    //オファーウォール初期化
    IEnumerator AdsOfferWallSetting()
    {
        // Adds the initializer component, then yields one frame so Unity can call its Start before
        // the user id is set from appPlayerId.
        this.gameObject.AddComponent<TapjoyInitialize>();
        yield return null;
        TapjoyManager.SetUserID(GameData.appPlayerId.ToString());
        yield break;
    }

	#region Text
	/// <summary>
	/// Set by RequestLanguage, and back to null when that request fails; Login checks it for null
	/// to decide whether to continue.
	/// </summary>
	public static Language language {get; private set;}

	private void SetLanguage(List<object> languageData){
		language = new Language(languageData);
	}

	/// <summary>
	/// Besides the language list, this response updates two master data tables and initializes
	/// L10n, which is why Login creates masterData before calling it.
	/// </summary>
	private IEnumerator RequestLanguage(GameObject parentDialog){
		RequestController req;
		// 言語設定更新
		req = RequestController.Create(Api.RequestApi.Language);
		req.errorDialogParent = parentDialog;
		req.openErrorDialogApi = false; // 外部依存なのでダイアログは表示しない。
		yield return StartCoroutine(req.SendRequest());

		if(req.error){
			// Tells Login that the request failed, so that it stops.
			language = null;
			req.OpenErrorDailog();
			yield break;
		}

		// The language, asset_bundle_version, cosplay_base and dictionary entries are read by
		// indexer and cast, so a successful response is expected to contain all four.
		SetLanguage((List<object>)req.apiResult["language"]);
		// マスタバージョンチェック用アセットバンドルバージョン
		masterData.UpdateMasterData("asset_bundle_version", req.apiResult["asset_bundle_version"]);
		// スキンベースはスキンデータと共にUPDATEするためlocalStorageへの保存前のデータ(updateData)を此方で直接更新しておく
		masterData.UpdateMasterData("cosplay_base", req.apiResult["cosplay_base"]);
		L10n.Initialize((Dictionary<string, object>)req.apiResult["dictionary"]);

		yield return null;
	}
	#endregion

	#region Permission

	/// <summary>
	/// 全パーミッションチェック
	/// </summary>
	private IEnumerator CheckPermissions()
	{
		// Permission.READ_CONTACTS
		isPermissionGranted = false;
		// The four permissions are checked in a fixed order; each step waits until either
		// PermissionGranted or PermissioinAlert sets isPermissionGranted.
		var permissionCode = PermissionController.PermissionCode.READ_CONTACTS;
		PermissionController.CheckPermissionOnly(
			permissionCode,
			PermissionGranted,
			PermissioinAlert
		);
		while (!isPermissionGranted)
		{
			yield return null;
		}

		// Permission.WRITE_EXTERNAL_STORAGE
		isPermissionGranted = false;
		permissionCode = PermissionController.PermissionCode.WRITE_EXTERNAL_STORAGE;
		PermissionController.CheckPermissionOnly(
			permissionCode,
			PermissionGranted,
			PermissioinAlert
		);
		while (!isPermissionGranted)
		{
			yield return null;
		}
		
		// Permission.READ_PHONE_STATE
		isPermissionGranted = false;
		permissionCode = PermissionController.PermissionCode.READ_PHONE_STATE;
		PermissionController.CheckPermissionOnly(
			permissionCode,
			PermissionGranted,
			PermissioinAlert
		);
		while (!isPermissionGranted)
		{
			yield return null;
		}

		// Permission.ACCESS_FINE_LOCATION
		isPermissionGranted = false;
		permissionCode = PermissionController.PermissionCode.ACCESS_FINE_LOCATION;
		PermissionController.CheckPermissionOnly(
			permissionCode,
			PermissionGranted,
			PermissioinAlert
		);
		while (!isPermissionGranted)
		{
			yield return null;
		}

		// ディニアルの場合
		if (isPermissionDenied)
		{
			PermissioinDenied(PermissionController.PermissionCode.Denied);
			WaitForSeconds wait = new WaitForSeconds(5.0f);
			//待つ
			while (isPermissionDenied)
				yield return wait;
		}

		// Reached only when no permission was denied, and only then does PreLogin run.
		PermissionController.Destroy();
	}

	/// <summary>
	/// 認められレコール
	/// </summary>
	/// <param name="permissionCode">Permission code.</param>
	private void PermissionGranted(PermissionController.PermissionCode permissionCode)
	{
		// Releases the wait loop in CheckPermissions for the current permission.
		isPermissionGranted = true;
	}

	/// <summary>
	/// 認めない場合レコール
	/// </summary>
	/// <param name="permissionCode">Permission code.</param>
	private void PermissioinDenied(PermissionController.PermissionCode permissionCode)
	{
		// Opens the common dialog under PanelMain with a localized explanation; closing it with OK
		// calls SettingDetail and then Application.Quit.
		var parentDialog = GameObject.Find("PanelMain");
		var dialog = DialogController.Open(parentDialog, "Common", false);
		var component = dialog.transform.FindChild(DialogCommon.childName).GetComponent<DialogCommon>();

		component.closeDialogResult = new DialogCommon.CloseDialogResult(()=>{
				// OKが押されたところで設定を開く
				PermissionController.SettingDetail();
				Application.Quit();
		});

		component.Display(L10nSystemLang.Get("ゲームプレイに必要な情報への\nアクセス許可が確認できませんでした\nアクセス許可をお願いします\n\nなお、下記の方法でユーザー様ご自身でも\n設定を変更することが可能です\n\n設定方法 : 設定 > アプリ > クレしんラン > 許可\n\nOKボタンを押すとアプリを終了します"));
	}

	/// <summary>
	/// アラート
	/// </summary>
	/// <param name="permissionCode">Permission code.</param>
	private void PermissioinAlert(PermissionController.PermissionCode permissionCode)
	{
		// Alerts the user for a known permission, then sets both flags: the denial is recorded and
		// the wait for the current step ends, so the later permissions are still checked.
		if (permissionDescriptions.ContainsKey(permissionCode))
		{
			string title = L10nSystemLang.Get(permissionDescriptions[permissionCode]["title"]);
			string body = L10nSystemLang.Get(permissionDescriptions[permissionCode]["body"]);
			Binding.AlertView(title, body);
		}
		isPermissionDenied = true;
		isPermissionGranted = true;
	}

	#endregion

	/// <summary>
	/// 課金商品のレートを更新
	/// </summary>
	/// <param name="argumentString">ストアから取得したレート情報（JSON形式）</param>
	public static void SetProductId(string argumentString)
	{
		// Expects a JSON object keyed by product_id whose values are objects with a price and an
		// optional name; null or empty input changes nothing.
		var productIdDic = Conversion.Json.Decode(argumentString) as Dictionary<string, object>;
		// 不正な返却値はスルー
		if(productIdDic == null){ return; }
		if(productIdDic.Count == 0 ){ return; }

		var master = masterData.GetList ("payment_coin");
		List<object> changeData = new List<object> ();

		// Stays true only if every payment_coin row finds its product_id in the store data; one
		// missing id cancels the update and leaves isProductList unchanged.
		bool isChange = true;
		foreach (Dictionary <string, string> item in master)
		{
			// 一致product_id以外があった場合はスルー
			if (!productIdDic.ContainsKey (item ["product_id"]))
			{
				isChange = false;
				break;
			}

			var data = (Dictionary<string, object>)productIdDic [item ["product_id"]];
			// Each row gets the store's price string; with an empty payment_coin list nothing is
			// copied and an empty list is stored.
			item ["price"] = data ["price"].ToString ();

			if (data.ContainsKey ("name"))
			{
				// コインの個数
				item ["coin_num"] = Regex.Replace (data ["name"].ToString (), @"[^\d]", string.Empty);
				// 名前、数字だけ置換
				item ["name"] = Regex.Replace (item ["name"], @"[\d]+", item ["coin_num"]);
			}
			changeData.Add (Util.ConvertDictionaryStringToObject (item));
		}

		if (isChange)
		{
			// Only a complete match writes the converted rows back as payment_coin and marks the
			// product list as loaded.
			masterData.UpdateMasterData ("payment_coin", changeData);
			isProductList = true;
		}
	}
}
