/*
 * Reads the bargain state from master data and stored user data, and writes that user data back
 * from API results. An instance loads the first bargain_setting entry and the enabled silver and
 * gold gacha masters when it is constructed. It then answers questions about availability,
 * affordability and the daily point cap. The static part copies server values into GameData, and a
 * static flag keeps the first point-before value until ResetBargainStatusInfo clears it;
 * GetUserBargainPoint4TentionGage reads that value.
 */
using System.Collections.Generic;
using UnityEngine;


public class BargainStatus
{
    private BargainSetting bargainSetting;

    private GachaMaster gachaSilver;
    private GachaMaster gachaGold;

    /// <summary>
    /// With no bargain_setting rows, the setting and both gachas stay null, and IsBargainEnable
    /// returns false.
    /// </summary>
    public BargainStatus()
    {
        var bargainSettingList = GameData.masterData.GetList("bargain_setting");
        if (bargainSettingList == null || bargainSettingList.Count == 0)
        {
            bargainSetting = null;
            return;
        }

        // bargainSetting must be assigned before the lookups, because FindGachaMaster calls
        // IsBargainEnable, which returns false on a null setting.
        bargainSetting = (BargainSetting)bargainSettingList[0];
        gachaSilver = FindGachaMaster(GachaMaster.GetGachaTypeString(GachaMaster.GachaType.BargainSilver));
        gachaGold = FindGachaMaster(GachaMaster.GetGachaTypeString(GachaMaster.GachaType.BargainGold));
    }
    
    public BargainSetting GetBargainSetting()
    {
        return bargainSetting;
    }

    /// <summary>
    /// Enabled only when all four checks pass: the open-dialog flag is stored, the setting exists,
    /// the setting reports enabled, and Util.LastTime of the stored daily switch time is at least
    /// 1.
    /// </summary>
    public bool IsBargainEnable()
    {
        if (!GameData.userData.additionalStore.ContainsKey(Api.Key.BargainOpenDialog))
        {
            return false;
        }
        if (bargainSetting == null)
        {
            return false;
        }
        if (!bargainSetting.isEnable())
        {
            return false;
        }
        int dailySwitchUnixTime = GameData.userData.GetInt(Api.Key.BargainDailySwitchUnixTime);
        if (Util.LastTime(dailySwitchUnixTime) < 1)
        {
            return false;
        }
        return true;
    }

    // マスターデータから
    private GachaMaster FindGachaMaster(string gachaType)
    {
        if (!IsBargainEnable())
        {
            return null;
        }
        // Returns the first enabled master of the given type, or null when the bargain is off or
        // no master of that type is enabled.
        var masterGachas = GameData.masterData.GetList("gacha_master");
        var availableMasterGachas = masterGachas.FindAll(d => d["gacha_type"] == gachaType);
        foreach (GachaMaster g in availableMasterGachas)
        {
            if (g.isEnable())
            {
                return g;
            }
        }
        return null;
    }

    public GachaMaster GetGachaSilver()
    {
        return gachaSilver;
    }

    public GachaMaster GetGachaGold()
    {
        return gachaGold;
    }
    
    // User PT
    public int GetUserBargainPoint()
    {
        return GameData.userData.GetInt(Api.Key.BargainPoint);
    }
    
    public int GetUserBargainTotalPoint()
    {
        return GameData.userData.GetInt(Api.Key.BargainTotalPoint);
    }

    public bool isUserGachaExec(GachaMaster gachaMaster)
    {
        if (GetUserBargainPoint() >= gachaMaster.price)
        {
            return true;
        }
        return false;
    }
    
    // プラスして引ける？判定
    public bool isOpenGacha(GachaMaster gachaMaster)
    {
        // For example, cap 500, total 480, held 70 and price 100 give 20 + 70 = 90, so false.
        return (GetLastBargainPoint() + GetUserBargainPoint()) >= gachaMaster.price;
    }

    // ショップ開くかどうか
    public bool isOpenStore()
    {
        // Opens whenever the bargain is enabled and today's total is below the cap; at the cap it
        // opens only if the held points cover the price of an available silver or gold gacha.
        if (!IsBargainEnable())
        {
            return false;
        }
        
        // ATTENTION: 判定はトータルPTだけで
        if (!IsTotalPointDailyMax())
        {
            return true;
        }
        
        return ((gachaSilver != null && isUserGachaExec(gachaSilver)) || (gachaGold != null && isUserGachaExec(gachaGold)));
    }
    
    // ATTENTION: 判定はトータルPTだけで
    public bool IsTotalPointDailyMax()
    {
        // Expects bargainSetting to be loaded.
        return GetUserBargainTotalPoint() >= bargainSetting.daily_max_total_point;
    }

    // プレゼントBOXから遅れて普及ガチャ引いたときのめーたー
    public int GetUserBargainPoint4TentionGage()
    {
        // Once an API result has supplied the point-before value, the gauge shows that stored
        // value, or 0 if it is no longer stored, instead of the current points.
        if (isInitializePointBefore)
        {
            if (GameData.userData.additionalStore.ContainsKey(Api.Key.BargainPointBefore))
            {
                return GameData.userData.additionalStore[Api.Key.BargainPointBefore].ToInt();
            }
            return 0;
        }
        return GetUserBargainPoint();
    }

    /// <summary>
    /// Static, so it is shared by every instance; it is set by the first API result carrying the
    /// point-before value.
    /// </summary>
    private static bool isInitializePointBefore = false;
    public static void ResetBargainStatusInfo()
    {
        isInitializePointBefore = false;
    }
    
    // MEMO シカトして帰ってくるAPI用
    public static void UpdateBargainStatusFromApiResult(Dictionary<string, object> apiResult)
    {
        if (apiResult.ContainsKey(Api.Key.BargainPoint))
        {
            GameData.userData.Set(Api.Key.BargainPoint, apiResult[Api.Key.BargainPoint]);
            GameData.userData.additionalStore[Api.Key.BargainPoint] = apiResult[Api.Key.BargainPoint];
        }
        // The point-before value is taken only once until ResetBargainStatusInfo runs; later
        // results keep the first value.
        if (!isInitializePointBefore && apiResult.ContainsKey(Api.Key.BargainPointBefore))
        {
            GameData.userData.additionalStore[Api.Key.BargainPointBefore] = apiResult[Api.Key.BargainPointBefore];
            isInitializePointBefore = true;
        }
        if (apiResult.ContainsKey(Api.Key.BargainTotalPoint))
        {
            GameData.userData.Set(Api.Key.BargainTotalPoint, apiResult[Api.Key.BargainTotalPoint]);
        }
        if (apiResult.ContainsKey(Api.Key.BargainDailySwitchUnixTime))
        {
            GameData.userData.Set(Api.Key.BargainDailySwitchUnixTime, apiResult[Api.Key.BargainDailySwitchUnixTime]);
        }
        
        // ゲートのアンログチェック
        if (apiResult.ContainsKey(Api.Key.BargainOpenDialog) && apiResult[Api.Key.BargainOpenDialog].ToString() == "1") {
            // Both the open-dialog and limit-over flags are set to 1 only when the server sends
            // "1", and they are not cleared here.
            GameData.userData.additionalStore[Api.Key.BargainOpenDialog] = 1;
        } 
        // ゲートのロックがかかったチェック
        if (apiResult.ContainsKey(Api.Key.BargainLimitOver) && apiResult[Api.Key.BargainLimitOver].ToString() == "1") {
            GameData.userData.additionalStore[Api.Key.BargainLimitOver] = 1;
        }
        
        // Replaces the whole present data and refreshes the menu's present feed if a
        // MenuController object exists.
        if (apiResult.ContainsKey("present_records"))
        {
            GameData.presentData = new PresentData((List<object>)apiResult["present_records"]);
            GameObject menuController = GameObject.Find("MenuController");
            if(menuController!=null) {
                MenuController mc = menuController.GetComponent<MenuController>();
                mc.SetPresentFeed();
            }
        }

        // マスターデータ更新 bargain only
        if (apiResult.ContainsKey("bargain_master_data"))
        {
            var bargainMasterData = apiResult["bargain_master_data"] as Dictionary<string, object>;
            foreach (var kvp in bargainMasterData)
            {
                GameData.masterData.UpdateMasterData(kvp.Key, kvp.Value);
            }
        }

        // ポイント帯取得回数（ショップのやり方と共通）
        if (apiResult.ContainsKey("bargain_point_count"))
        {
            var countData = new Dictionary<int, int>();

            // Keys and values are parsed to int, so {"1": "2"} becomes {1: 2}; a value that is not
            // a dictionary stores an empty map.
            Dictionary<string, object> countCategory = apiResult["bargain_point_count"] as Dictionary<string, object>;
            if (countCategory != null)
            {
                foreach (var kvp in countCategory)
                {
                    countData[int.Parse(kvp.Key)] = int.Parse(kvp.Value.ToString());
                }
            }

            GameData.userData.additionalStore["bargain_point_count"] = countData;
        }
    }

    /// <summary>
    /// Returns a new empty map when no counts have been stored.
    /// </summary>
    public Dictionary<int, int> GetListBargainPointCount() {
        if (!GameData.userData.additionalStore.ContainsKey("bargain_point_count")) {
            return new Dictionary<int, int>();
        }

        return (Dictionary<int, int>)GameData.userData.additionalStore["bargain_point_count"];
    }
    
    // プールに居てて、引けるヤツ
    public int GetLastBargainPoint()
    {
        // Points that can still be collected today; for example, a cap of 500 minus a total of 450
        // gives 50, and the result goes negative once the total exceeds the cap.
        return bargainSetting.daily_max_total_point - GetUserBargainTotalPoint();
    }
    
    public bool IsOverCheckBargainPoint(int bargainPoint) 
    {
        // With 50 left, 60 counts as over and 50 does not.
        return bargainPoint > GetLastBargainPoint();
    }
}
