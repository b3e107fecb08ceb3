/*
 * Connects the gacha screen's own topics to API request topics, and turns API responses back into
 * gacha result topics. Each "Gacha.Api.Request..." handler republishes a "Request..." topic. Each
 * "Respose..." handler republishes a "Gacha.Api.Result..." topic, so screen code never handles raw
 * API topics. The execution response does the most work: it writes coins, medals, HP and card
 * state into GameData.userData, re-sends the per-type gacha data through the GachaStart result,
 * stores a summary under the temporary key "GachaTypeExec" and then signals completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Kuchen;

public class GachaApiController : MonoBehaviour
{
    /// <summary>
    /// Subscribing in Awake puts these handlers in place before GachaController.Start publishes its
    /// first requests.
    /// </summary>
    private void Awake()
    {
        // 購読登録
        SetSubscribe();
    }

    /// <summary>
    /// PublishSubscriber設定
    /// </summary>
    private void SetSubscribe()
    {
        // 購読設定.<データ更新>
        this.Subscribe("Gacha.Api.UpdateEquip", () =>
        {
            // The nickname is read from userData when the topic fires, not cached, so it is always
            // the current value.
            var apiParam = new Dictionary<string, object>() {
                { "nickname", GameData.userData.GetString(Api.Key.Nickname) }
            };
            this.Publish<Dictionary<string, object>>("Request.UserEquipUpdate", apiParam);
        });

        // 購読設定.<ガチャ開始>
        this.Subscribe("Gacha.Api.Request.GachaStart", () =>
        {
            // The start request has no parameters, but an empty dictionary is still sent because
            // the request topic is typed on Dictionary<string, object>.
            var apiParam = new Dictionary<string, object>() {
            };
            this.Publish<Dictionary<string, object>>("Request.SceneGachaStart", apiParam);
        });
        // 購読設定.<ガチャ開始>API戻り値
        this.Subscribe<Dictionary<string, object>>("Respose.SceneGachaStart", (response) =>
        {
            // The response goes on unchanged, and GachaController reads its per-type entries from
            // it by the numeric gacha type written as a string.
            this.Publish<Dictionary<string, object>>("Gacha.Api.Result.GachaStart", response);
        });

        // 購読設定.<ガチャ実行>
        this.Subscribe<GachaUserData, GachaController.GachaTypeExec>("Gacha.Api.Request.GachaTypeExec",
            (gachaUserData, gachaTypeExec) =>
        {
            // Building the parameters, including the draw count, is left to ApiGachaTypeExec.
            ApiGachaTypeExec(gachaUserData, gachaTypeExec);
        });
        // 購読設定.<ガチャ実行>API戻り値
        this.Subscribe<Dictionary<string, object>>("Respose.SceneGachaTypeExec", (response) =>
        {
            // When the response carries a "gachaDataUpdate" key, only the data-update modal opens,
            // and none of the user state below is applied.
            if (response.ContainsKey("gachaDataUpdate"))
            {
                this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaDataUpdate.ToString());
                return;
            }
            // Coins, HP and flags are stored before the card data, and both are taken from this
            // same response.
            SetUserStatus(response);
            SetUserInfoData(response);

            // 再度詳細確認できるようにデータ渡し
            var gachaUserDatas = response["gachaUserDatas"] as Dictionary<string, object>;
            // Sending the per-type data again through the GachaStart result reruns
            // GachaController's apply-and-refresh path, so the detail views show the state after
            // execution.
            this.Publish<Dictionary<string, object>>("Gacha.Api.Result.GachaStart", gachaUserDatas);
            
            var gachaResultPrizes = response["gachaResultPrizes"] as List<object>;
            // The prize list is turned into dictionaries so the result screen can read each prize
            // by key.
            var gachaResult = Util.ConvertListObjectToDictionary(gachaResultPrizes);

            // The entry is looked up by the response's gachaType as a string, the same key form
            // used in gachaUserDatas; for example, a gachaType of 2 selects the entry under "2".
            var topicParam = new Dictionary<string, object>
            {
                { "gachaUserData", gachaUserDatas[response["gachaType"].ToString()] },
                { "gachaType", response["gachaType"].ToInt() },
                { "gachaTypeExec", response["gachaTypeExec"].ToInt() },
                { "gachaResult", gachaResult }
            };

            // ガチャ実行結果
            this.Publish<string, Dictionary<string, object>>("Topic.Temp.Set", "GachaTypeExec", topicParam);
            // The completion signal comes after Topic.Temp.Set, so listeners can already read
            // "GachaTypeExec" from temporary storage when they react.
            this.Publish("Gacha.Api.Result.GachaTypeExec");
        });


        // 購読設定.<対象ガチャ詳細データ取得>
        this.Subscribe<Dictionary<string, object>>("Gacha.Api.Request.GachaDetail", (apiParam) =>
        {
            // Detail parameters go to the API unchanged.
            this.Publish<Dictionary<string, object>>("Request.SceneGachaPrize", apiParam);
        });
        // 購読設定.<対象ガチャ詳細データ取得>API戻り値
        this.Subscribe<Dictionary<string, object>>("Respose.SceneGachaPrize", (response) =>
        {
            // As with execution, pending gacha data updates take priority over showing the detail
            // result.
            if (response.ContainsKey("gachaDataUpdate"))
            {
                this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaDataUpdate.ToString());
                return;
            }
            this.Publish<Dictionary<string, object>>("Gacha.Api.Result.GachaDetail", response);
        });

        // 購読設定.<対象ガチャ確率表記取得>
        this.Subscribe<Dictionary<string, object>>("Gacha.Api.Request.GachaRate", (apiParam) =>
        {
            // Rate parameters go to the API unchanged.
            this.Publish<Dictionary<string, object>>("Request.SceneGachaRate", apiParam);
        });
        // 購読設定.<対象ガチャ確率表記取得>API戻り値
        this.Subscribe<Dictionary<string, object>>("Respose.SceneGachaRate", (response) =>
        {
            // Rate results are also withheld while a gacha data update is pending.
            if (response.ContainsKey("gachaDataUpdate"))
            {
                this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaDataUpdate.ToString());
                return;
            }
            this.Publish<Dictionary<string, object>>("Gacha.Api.Result.GachaRate", response);
        });
        
        // ビデオリワードガチャ開始データ取得
        this.Subscribe<Dictionary<string, object>>("Gacha.Api.Request.VideoRewardStart", (apiParam) =>
        {
            // The incoming parameter dictionary is ignored, and the request topic is published
            // with no payload.
            this.Publish("Request.VideoRewardStart");
        });
        this.Subscribe<Dictionary<string, object>>("Respose.VideoRewardStart", (response) =>
        {
            // The video reward response is passed on without any "gachaDataUpdate" check.
            this.Publish<Dictionary<string, object>>("Gacha.Api.Result.VideoRewardStart", response);
        });
    }

    #region ガチャ実行
    /// <summary>
    /// 指定したガチャ実行
    /// </summary>
    /// <param name="gachaUserData">ガチャ基本データ.</param>
    /// <param name="gachaTypeExec">ガチャ実行種別.</param>
    private void ApiGachaTypeExec(GachaUserData gachaUserData, GachaController.GachaTypeExec gachaTypeExec)
    {
        // 前回のガチャ実行結果を削除
        this.Publish<string>("Topic.Temp.Remove", "GachaTypeExec");
        
        // gachaNum starts at 0, and the switch below overwrites it, so an execution type the
        // switch does not list would send 0.
        var apiParam = new Dictionary<string, object>() {
            { "gachaId", gachaUserData.gachaId },
            { "gachaType", (int)gachaUserData.gachaType },
            { "gachaNum", 0 },
            { "gachaTypeExec", (int)gachaTypeExec },
        };
        switch (gachaTypeExec)
        {
            // Once and Purchase each draw one; Many sends gachaManyLastCount, so a count of 10
            // sends gachaNum 10.
            case GachaController.GachaTypeExec.Once: apiParam["gachaNum"] = 1; break;
            case GachaController.GachaTypeExec.Purchase: apiParam["gachaNum"] = 1; break;
            case GachaController.GachaTypeExec.Many: apiParam["gachaNum"] = gachaUserData.gachaManyLastCount; break;
        }

        // Nothing is returned here; the result arrives later through "Respose.SceneGachaTypeExec".
        this.Publish<Dictionary<string, object>>("Request.SceneGachaTypeExec", apiParam);
        return;
    }
    #endregion
    
    #region ユーザステータス更新.
    /// <summary>
    /// Only keys present in the response are copied, so a missing field leaves the stored value
    /// unchanged.
    /// </summary>
    protected void SetUserStatus(Dictionary<string, object> apiResult)
    {
        // ユーザデータセット.
        if (apiResult.ContainsKey("coin_give"))
        {
            GameData.userData.Set(Api.Key.CoinGive, apiResult["coin_give"]);
        }
        if (apiResult.ContainsKey("coin_purchase"))
        {
            GameData.userData.Set(Api.Key.CoinPurchase, apiResult["coin_purchase"]);
        }
        if (apiResult.ContainsKey("coin_sum"))
        {
            GameData.userData.Set(Api.Key.CoinSum, apiResult["coin_sum"]);
        }
        if (apiResult.ContainsKey("medal"))
        {
            GameData.userData.Set(Api.Key.Medal, apiResult["medal"]);
        }

        // HP and last heal time are written only as a pair, so one is never updated without the
        // other.
        if (apiResult.ContainsKey("hp") && apiResult.ContainsKey("last_heal_time"))
        {
            GameData.userData.Set(Api.Key.HP, apiResult["hp"]);
            GameData.userData.Set(Api.Key.LastHealTime, apiResult["last_heal_time"]);
        }

        // 18才以上チェック済み
        GameData.userData.SetYellSeatInfo(apiResult);
        // 18才以上フラグ解除の報酬獲得リスト
        if (apiResult.ContainsKey("yell_seat_release_list"))
        {
            // The release list goes to UserAdultData as the API sent it.
            UserAdultData.SetYellSeatData((List<object>)apiResult["yell_seat_release_list"]);
        }

        // 割引情報更新
        BargainStatus.UpdateBargainStatusFromApiResult(apiResult);
    }
    #endregion
        
    #region ユーザーデータセット
    /// <summary>
    /// Each drawn prize is matched to the full card list "cardAll" by card id equal to the prize's
    /// cosplayId, and the match is written into userData's card list with "id" as the key name.
    /// </summary>
    protected void SetUserInfoData(Dictionary<string, object> apiResult)
    {
        // カードデータ更新
        var gachaResultPrizes = Util.ConvertListObjectToDictionary((List<object>)apiResult["gachaResultPrizes"]);
        var gachaCosplayCardData = Util.ConvertListObjectToDictionary((List<object>)apiResult["cardAll"]);
        foreach (var prize in gachaResultPrizes)
        {
            // ガチャ結果からコスプレデータ算出
            var cardData = gachaCosplayCardData.Find(d => { return d["id"].ToString() == prize["cosplayId"].ToString(); });
            // A prize with no matching card is skipped, and the rest still apply.
            if (cardData == null)
            {
                continue;
            }
            // 取得したカード情報に変更
            GameData.userData.SetListValue(Api.Key.Card, cardData, "id");
        }

        // 現在使用しているコスプレカードのレアリティを変更
        var nowCosplayId = GameData.userData.GetString(Api.Key.EquipCardID);
        // The equipped card is looked up in the whole "cardAll" list, not just the prizes, so its
        // "lv" is refreshed even when it was not drawn.
        var nowCardData = gachaCosplayCardData.Find(d => { return d["id"].ToString() == nowCosplayId; });
        if (nowCardData != null)
        {
            GameData.userData.Set(Api.Key.EquipCardLevel, nowCardData["lv"]);
        }
    }
    #endregion
}
