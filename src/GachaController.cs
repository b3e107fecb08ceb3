/*
 * Runs the gacha screen: requests start data, keeps a GachaUserData for each type, chooses the
 * visible type and opens the confirmation modals. Start data arrives on
 * "Gacha.Api.Result.GachaStart", and GachaApiResultApply compares each type's gachaId with the one
 * in memory and the one saved in PlayerPrefs. Any change sets isNeedGachaUpdate, which nothing
 * here clears after Start. While it is set, OpenGacha is blocked, and tabs and confirmations open
 * the data-update modal instead. If nothing changed, the ids are saved and each type's data is
 * published to temporary topic storage. isGachaStart marks the first response, which may select
 * the Event tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Kuchen;

public class GachaController : MonoBehaviour
{
    /// <summary>
    /// ガチャ実行種別
    /// </summary>
    public enum GachaTypeExec
    {
        /// <summary>
        /// Purchase starts at 1, so Once is 2 and Many is 3; these ints are what gets sent as
        /// "gachaTypeExec".
        /// </summary>
        Purchase = 1, // 有償
        Once,         // 無償１回
        Many,         // 無償まとめ
    }

    /// <summary>
    /// ガチャ開始関連
    /// </summary>
    bool isGachaStart;
    /// <summary>
    /// ガチャ表示データが更新されたか
    /// </summary>
    bool isNeedGachaUpdate;

    /// <summary>
    /// 現在表示ガチャ
    /// </summary>
    private GachaMaster.GachaType currentGachaType = GachaMaster.GachaType.Coin;

    /// <summary>
    /// ガチャユーザーデータ
    /// </summary>
    private Dictionary<GachaMaster.GachaType, GachaUserData> gachaUserData = new Dictionary<GachaMaster.GachaType, GachaUserData>();

    /// <summary>
    /// 初期化.
    /// </summary>
    private void Awake()
    {
        // Without a "GameData" object, the Title scene loads and this component disables itself,
        // so Unity does not call Start and no requests go out.
        if (GameObject.Find("GameData") == null)
        {
            SceneLoader.LoadLevel("Title", false);
            enabled = false;
            return;
        }

        // 複数タップ禁止
        Input.multiTouchEnabled = false;
        // FPS設定
        Application.targetFrameRate = 30;
        
        // Buttons stay disabled until OpenGacha enables them after data arrives.
        this.Publish<bool>("Button.SetEnabled", false); // start
        // The data-update flag in temporary storage starts false and is set to true only by
        // GachaApiResultApply.
        this.Publish<string, bool>("Topic.Temp.Set", "GachaDataUpdate", false);
        
        SetSubscribe();

    }
    
    /// <summary>
    /// 開始
    /// </summary>
    private void Start()
    {
        // These flags are reset before the requests below so the first response is treated as the
        // start response.
        isGachaStart = true;
        isNeedGachaUpdate = false;
        // The equipment update is published before the start-data request, followed by the free
        // coin recovery attempt.
        this.Publish("Gacha.Api.UpdateEquip");
        this.Publish("Gacha.Api.Request.GachaStart");
        // 無償コイン回復を試行する
        this.Publish("Shop.Api.Request.CoinAddition");
    }

    #region 購読
    /// <summary>
    /// プレイヤブルイベント Subscriber 設定
    /// </summary>
    private void SetSubscribe()
    {
        // ガチャ取得データ反映
        this.Subscribe<Dictionary<string, object>>("Gacha.Api.Result.GachaStart", param =>
        {
            // Applying the data first lets currentGachaType switch to Event before OpenGacha uses
            // it; OpenGacha does nothing if an update is pending.
            GachaApiResultApply(param);
            this.OpenGacha(currentGachaType);
        });
        
        // タブ切替
        this.Subscribe<ButtonTab.TabNo>("Tab", tabNo => TabEvent(tabNo));

        // ガチャ確認画面表示
        this.Subscribe<GachaTypeExec>("Gacha.OpenModal.GachaConfirmCoin", gachaTypeExec => OpenModalCoin(gachaTypeExec));
        // ガチャ確認画面表示
        this.Subscribe<GachaTypeExec>("Gacha.OpenModal.GachaConfirmMedal", gachaTypeExec => OpenModalMedal(gachaTypeExec));

        // Playableイベント購読
        this.Subscribe("Item.Event.Result.Complete", () =>
        {
            // Data is fetched again after an item event, so the id comparison runs again.
            this.Publish("Gacha.Api.Request.GachaStart");
        });
        
        // モーダル終了通知
        this.Subscribe("Modal.CloseEnd", () =>
        {
            // Stopping before starting keeps a single polling loop even when several modals close
            // in a row.
            if (IsGachaUpdate())
            {
                StopCoroutine("NeedGachaUpdate");
                StartCoroutine("NeedGachaUpdate");
            }
        });
    }

    /// <summary>
    /// タブイベント
    /// </summary>
    /// <param name="tabNo">タブ.Sectionパスの並び順に合わせる</param>
    private void TabEvent(ButtonTab.TabNo tabNo)
    {
        // While an update is pending, tab taps open the update modal instead of switching tabs.
        if (IsGachaUpdate())
        {
            DataUpdate();
            return;
        }

        switch (tabNo)
        {
            case ButtonTab.TabNo.Tab1: // 期間限定
                OpenGacha(GachaMaster.GachaType.Event);
                break;
            case ButtonTab.TabNo.Tab2: // コイン
                OpenGacha(GachaMaster.GachaType.Coin);
                break;
            case ButtonTab.TabNo.Tab3: // メダル
                OpenGacha(GachaMaster.GachaType.Medal);
                break;
        }
    }
    #endregion

    #region ガチャ表示
    /// <summary>
    /// ガチャ表示切替
    /// </summary>
    /// <param name="gachaType">切替ガチャ.</param>
    private void OpenGacha(GachaMaster.GachaType gachaType)
    {
        if (isNeedGachaUpdate)
        {
            return;
        }

        // currentGachaType changes only here and in the first-response branch of
        // GachaApiResultApply.
        currentGachaType = gachaType;

        // ガチャ詳細モーダルデータ
        this.Publish<string, GachaUserData>("Topic.Temp.Set", "ModalGachaDetail", gachaUserData[currentGachaType]);
        this.Publish<string, int>("Topic.Temp.Set", "GachaDetailListInControllerItemMax",
                gachaUserData[currentGachaType].gachaPrizeCount);
        // Asks temporary storage for the current type's entry, whose key is built the same way as
        // in GachaApiResultApply, for example "GachaUserDataCoin".
        this.Publish<string>("Topic.Temp.Request", string.Format("GachaUserData{0}", currentGachaType));
        // Buttons disabled in Awake become usable from here on.
        this.Publish<bool>("Button.SetEnabled", true); // gacha
    }
    #endregion

    /// <summary>
    /// ガチャ取得データ更新判定.
    /// </summary>
    private bool IsUpdateGachaUserData(GachaMaster.GachaType gachaType, Dictionary<string, object> newGachaUserData)
    {
        // The new data is parsed once and then checked against memory and PlayerPrefs.
        GachaUserData apiGachaUserData = new GachaUserData(newGachaUserData);

        // 全無償コインガチャかを判定しているので、種別毎のガチャデータID更新では判定しない
        if (gachaUserData.ContainsKey(gachaType) && gachaUserData[gachaType].gachaId != apiGachaUserData.gachaId)
        {
            // This check applies only once the type is stored in memory, so the first response
            // relies on the PlayerPrefs check below.
            return true;
        }

        // 禁忌事項を防ぐ為、ローカル保存しているガチャデータIDを比較し更新されたか調べる
        if (IsUpdateGachaUserDataByPlayerPrefs(apiGachaUserData))
        {
            // The saved id lets a change be detected even on the first response after a restart.
            return true;
        }

        // Neither check found a change, so the new data can be applied.
        return false;
    }

    /// <summary>
    /// ガチャ取得データ反映.
    /// </summary>
    /// <param name="param">ガチャ取得データ.</param>
    private void GachaApiResultApply(Dictionary<string, object> param)
    {
        // Once an update is pending, later responses are ignored entirely.
        if (isNeedGachaUpdate)
        {
            return;
        }
        // ガチャ詳細モーダルデータ
        var coinGachaUserData = param[((int)GachaMaster.GachaType.Coin).ToString()] as Dictionary<string, object>;
        var medalGachaUserData = param[((int)GachaMaster.GachaType.Medal).ToString()] as Dictionary<string, object>;
        var eventGachaUserData = param[((int)GachaMaster.GachaType.Event).ToString()] as Dictionary<string, object>;

        // ガチャ取得データ更新判定
        isNeedGachaUpdate = isNeedGachaUpdate ? true : IsUpdateGachaUserData(GachaMaster.GachaType.Coin, coinGachaUserData);
        isNeedGachaUpdate = isNeedGachaUpdate ? true : IsUpdateGachaUserData(GachaMaster.GachaType.Medal, medalGachaUserData);
        isNeedGachaUpdate = isNeedGachaUpdate ? true : IsUpdateGachaUserData(GachaMaster.GachaType.Event, eventGachaUserData);

        // ガチャ取得データ更新判定有り？
        if (isNeedGachaUpdate)
        {
            this.Publish<string, bool>("Topic.Temp.Set", "GachaDataUpdate", true);
            
            // On the first response the update modal opens at once; later, the coroutine waits
            // until no modal is running.
            if (isGachaStart)
            {
                DataUpdate();
                isGachaStart = false;
            }
            else
            {
                StartCoroutine("NeedGachaUpdate");
            }

            return;
        }

        // 初回検知チェック & GachaUserData更新反映
        gachaUserData[GachaMaster.GachaType.Coin] = new GachaUserData(coinGachaUserData);
        gachaUserData[GachaMaster.GachaType.Medal] = new GachaUserData(medalGachaUserData);
        gachaUserData[GachaMaster.GachaType.Event] = new GachaUserData(eventGachaUserData);

        // ガチャデータID保存
        GamePlayerPrefs.Save(PlayerPrefsKey(GachaMaster.GachaType.Coin), gachaUserData[GachaMaster.GachaType.Coin].gachaId.ToString());
        GamePlayerPrefs.Save(PlayerPrefsKey(GachaMaster.GachaType.Medal), gachaUserData[GachaMaster.GachaType.Medal].gachaId.ToString());
        GamePlayerPrefs.Save(PlayerPrefsKey(GachaMaster.GachaType.Event), gachaUserData[GachaMaster.GachaType.Event].gachaId.ToString());

        // ガチャ開始の時だけ
        if (isGachaStart)
        {
            // 期間限定ガチャが有効なら初期表示にする
            if( gachaUserData[GachaMaster.GachaType.Event].isGachaEnable ){
                // Event becomes the default tab only on the first response; later refreshes keep
                // the user's tab.
                currentGachaType = GachaMaster.GachaType.Event;
            }
            isGachaStart = false;
        }

        // ガチャ詳細モーダルデータ
        this.Publish<string, GachaUserData>(
            "Topic.Temp.Set", string.Format("GachaUserData{0}", GachaMaster.GachaType.Coin),
            gachaUserData[GachaMaster.GachaType.Coin]
            );
        // Each type's data goes into temporary storage under "GachaUserData" plus the type name.
        this.Publish<string, GachaUserData>(
            "Topic.Temp.Set", string.Format("GachaUserData{0}", GachaMaster.GachaType.Medal),
            gachaUserData[GachaMaster.GachaType.Medal]
            );
        this.Publish<string, GachaUserData>(
            "Topic.Temp.Set", string.Format("GachaUserData{0}", GachaMaster.GachaType.Event),
            gachaUserData[GachaMaster.GachaType.Event]
            );

        // ガチャ画像表示 StepUp用
        this.Publish<string, GachaUserData>(
            "Topic.Temp.Set", string.Format("GachaLoadMainImage{0}", GachaMaster.GachaType.Coin),
            gachaUserData[GachaMaster.GachaType.Coin]
            );
        // Main images are published only for Coin and Event, not Medal.
        this.Publish<string, GachaUserData>(
            "Topic.Temp.Set", string.Format("GachaLoadMainImage{0}", GachaMaster.GachaType.Event),
            gachaUserData[GachaMaster.GachaType.Event]
            );

        // ガチャタブ
        var tabNames = new Dictionary<GachaMaster.GachaType, string>{
            { GachaMaster.GachaType.Event, gachaUserData[GachaMaster.GachaType.Event].isGachaEnable ? gachaUserData[GachaMaster.GachaType.Event].gachaTabName : string.Empty},
            { GachaMaster.GachaType.Coin,  gachaUserData[GachaMaster.GachaType.Coin].isGachaEnable ? gachaUserData[GachaMaster.GachaType.Coin].gachaTabName : string.Empty },
            { GachaMaster.GachaType.Medal, gachaUserData[GachaMaster.GachaType.Medal].isGachaEnable ? gachaUserData[GachaMaster.GachaType.Medal].gachaTabName : string.Empty },
        };

        // Disabled types get an empty tab name.
        this.Publish<string, Dictionary<GachaMaster.GachaType, string>>("Topic.Temp.Set", "GachaTabNames", tabNames);
        
        // The detail modal keys are set again for the current type, which may have just become
        // Event.
        this.Publish<string, GachaUserData>("Topic.Temp.Set", "ModalGachaDetail", gachaUserData[currentGachaType]);
        this.Publish<string, int>("Topic.Temp.Set", "GachaDetailListInControllerItemMax",
                gachaUserData[currentGachaType].gachaPrizeCount);
    }

    #region プレイヤープリファレンス
    /// <summary>
    /// ガチャ取得データ更新判定(プレイヤープリファレンス用).
    /// </summary>
    private bool IsUpdateGachaUserDataByPlayerPrefs(GachaUserData gachaUserData)
    {
        // The key is built from the type name, for example "GachaId_Coin".
        string key = PlayerPrefsKey(gachaUserData.gachaType);
        // With no saved key, as on first use, this returns false, so the id is simply saved as the
        // baseline.
        if (GamePlayerPrefs.KeyExists(key))
        {
            if (GamePlayerPrefs.Get(key) != gachaUserData.gachaId.ToString())
            {
                return true;
            }
        }

        return false;
    }
    #endregion

    #region ガチャ実行確認画面
    /// <summary>
    /// ガチャ実行確認モーダル表示.
    /// </summary>
    private void OpenModalCoin(GachaTypeExec gachaTypeExec)
    {
        // The same update check as TabEvent runs before a confirmation is allowed.
        if (IsGachaUpdate())
        {
            DataUpdate();
            return;
        }

        // The confirmation modal reads the execution type and the current type's data from
        // temporary storage.
        var topicParam = new Dictionary<string, object>
        {
            { "gachaTypeExec", (int)gachaTypeExec },
            { "gachaUserData", gachaUserData[currentGachaType] },
        };
        
        this.Publish<string, Dictionary<string, object>>("Topic.Temp.Set", "ModalGachaConfirm", topicParam);
        this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaConfirmCoin.ToString());
    }

    /// <summary>
    /// ガチャ実行確認モーダル表示.
    /// </summary>
    private void OpenModalMedal(GachaTypeExec gachaTypeExec)
    {
        // Apart from the modal name, this matches OpenModalCoin.
        if (IsGachaUpdate())
        {
            DataUpdate();
            return;
        }

        var topicParam = new Dictionary<string, object>
        {
            { "gachaTypeExec", (int)gachaTypeExec },
            { "gachaUserData", gachaUserData[currentGachaType] },
        };
        
        this.Publish<string, Dictionary<string, object>>("Topic.Temp.Set", "ModalGachaConfirm", topicParam);
        this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaConfirmMedal.ToString());
    }
    #endregion

    #region subscribe

    /// <summary>
    /// Returns true when any enabled gacha fails IsDateEnable, or when an id change is pending.
    /// </summary>
    private bool IsGachaUpdate()
    {
        foreach (var data in gachaUserData)
        {
            if (data.Value.isGachaEnable && !data.Value.IsDateEnable())
            {
                return true;
            }
        }

        if (isNeedGachaUpdate)
        {
            return true;
        }

        return false;
    }

    private void DataUpdate()
    {
        this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaDataUpdate.ToString());
    }

    /// <summary>
    /// Checks once a second until no modal is running, then opens the update modal once and stops.
    /// </summary>
    private IEnumerator NeedGachaUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            if (!Modal.ModalController.isRunning)
            {
                DataUpdate();
                yield break;
            }
        }
    }
    #endregion

    // =========================================================================

    /// <summary>
    /// ガチャユーザーデータの保存キー
    /// </summary>
    private static string PlayerPrefsKey(GachaMaster.GachaType gachaType)
    {
        // Keys are built from the enum name, not its number.
        return string.Format("GachaId_{0}", gachaType.ToString());
    }

    /// <summary>
    /// プレイヤプリファレンスキー削除.
    /// </summary>
    public static void ResetPlayerPrefsGachaUserData()
    {
        // Clearing the saved ids means the next start response saves fresh ids without counting
        // them as a change.
        GamePlayerPrefs.Delete(PlayerPrefsKey(GachaMaster.GachaType.Coin));
        GamePlayerPrefs.Delete(PlayerPrefsKey(GachaMaster.GachaType.Medal));
        GamePlayerPrefs.Delete(PlayerPrefsKey(GachaMaster.GachaType.Event));
    }
}
