/*
 * Builds the request side of the game's HTTP server API. Factory turns a RequestApi value into an
 * ApiBase subclass, and the caller hands that object its inputs through one of the SetHash
 * overloads. The transport then reads SendUrl for the address and SendParams for the form fields.
 * SendParams first calls the subclass's PostData for the endpoint's own fields, then appends a
 * shared block of identity, version and language fields read from GameData and player prefs. The
 * DataKey wrapper and the Key table hold the field-name strings used on the wire and in stored
 * user data, and FailedCode lists the server's result codes. Subclasses differ in which SetHash
 * overload they read, so the input dictionary has to match what their PostData looks up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serves only as a container. Every type is nested inside it, and its one static member, Factory,
/// is the entry point for building a request object.
/// </summary>
public class Api {

    /// <summary>
    /// Identifies each server call, and Factory switches on it. Only Register has an explicit
    /// value, 1, so later members count up from it: Login is 2 and UserLoginBonus is 9. Inserting a
    /// member anywhere but the end renumbers every member after it.
    /// </summary>
    public enum RequestApi
    {
        Register = 1,
        Login,
        UserInfoGet,
        UserInfoUpdate,
        HistoryCoin,
        HistoryMedal,
        ScoreRegister,
        MasterServer,

        UserLoginBonus,
        UserLoginGet,

        UserScore,
        UserReset,

        GachaCoin,
        GachaMedal,

        ItemBuy,
        GetSupporterLevel,

        GetPresentData,
        ReceivePresent,

        PresentSend,

        NgWord,
        LoadingAnnounce,
        LoadingAnnounceList,

        ScoreRanking,
        FriendSearch,
        FriendRequest,
        FriendInquiry,
        FriendUpdate,

        TakeoverRalbenor,
        InviteCode,

        GetPresent,
        LoginCheck,
        ConsumeCoin,
        ConsumeMedal,

        UserRunStart,

        ScoreRegister2,
        FriendDetail,

        NoticeCheck,
        GetMasterDataApart,
        GetMasterVersion,

        Login2,
        LoginCheck2,
        Rename,
        GetSupporterCondition,
        ConsumeCoinSupporter,
        BuyPackageDeal,
        ConsumeCoinMutate,
        DebugUpdate,
        GetBattleMission,
        BattleStart,
        BattlePartHistory,
        BattleFinalHistory,
        Garapon,
        PresentSendFriendAll,
        YellSeatRelease,
        GetEffectParams,
        GetBattleEffectParams,

        BargainCondition,
        BargainCondition2,
        BargainGacha,
        BargainScoreMessage,
        GetGaraponPrizeList,
        RunDataUpdate,
        UserEquipUpdate,
        GetPackageDeal,
        GachaData,

        // ver4.4.0
        LoginStart,
        Language,
        BattleCoupon,
        PushStatus,
        MaintenanceStatus,
        LocalizeDictionary,
        GetAuthorizationCode,
        EnterAuthorizationCode,
        TransferUser,

        // ver4.6.0
        LocalizeTerms,
        ResearchResponse,
        VideoRewardInfo,
        VideoRewardGet,
        RunVideoRewardInfo,
        RunVideoRewardGet,
        MutateKind,

        // ver4.7.0
        CheckOverDate,
        GalaxyMasters,
        GalaxyData,
        GalaxyScoreRegister,
        GalaxyExtraClear,
        GalaxyUfoPoints,

        ResearchLog,

        // ver4.8.0
        SceneGachaStart,
        SceneGachaCoin,
        SceneGachaMedal,
        SceneGachaEvent,
        SceneGachaPrize,
        SceneGachaEnd,

        //購入失敗
        ReceiptFailed,

        // 通信時間の送信
        ElapsedTime,

        /// <summary>
        /// Factory has no case for this value, so asking for it yields null. The same holds for
        /// ScoreRegister2, Login2 and LoginCheck2.
        /// </summary>
        UNKNOWN,
    }

    /// <summary>
    /// Result codes returned by the server. The codes 0 to 11 and 99 are general outcomes. The
    /// five-digit codes are grouped by feature, and each group starts at an explicit value.
    /// </summary>
    public enum FailedCode
    {
        /// <summary>
        /// Success is 0 and RequestParamIllegal an explicit 1, so the unnumbered members that
        /// follow run up in steps of one to AppOverDate at 11.
        /// </summary>
        Success = 0,
        RequestParamIllegal = 1,
        JsonDecodeFailure,
        ApiFormatIllegal,
        UndefinedUuId,
        UndefinedRalbenorId,
        AppVersionUp,
        MasterVersionUp,
        ServerMaintenacne,
        InternalServerError,
        ApiDataMigrationError,
        AppOverDate,                //0721 ユーザーデータがオーバー時
        /// <summary>
        /// AccountBanned leaves the sequence with an explicit 99, and the next group restarts
        /// explicitly at 30102.
        /// </summary>
        AccountBanned = 99,

        /// <summary>
        /// Unnumbered members take the previous value plus one, so UserRegisterAlwaysUuid is 30103,
        /// UserRegisterNgWordReject 30104 and UserRegisterAlreadyRalbenorId 30105.
        /// </summary>
        UserRegisterNameLengthOver = 30102,
        UserRegisterAlwaysUuid,
        UserRegisterNgWordReject,
        UserRegisterAlreadyRalbenorId,

        UserInfoUpadateNgWordReject = 30401,

        /// <summary>
        /// The receipt group runs from 30500 to 30503, ending at ReceiptItemBuyRepugnant.
        /// </summary>
        ReceiptItemBuyServerError = 30500,
        ReceiptItemBuyValidationFailed,
        ReceiptItemBuyNotFound,
        ReceiptItemBuyRepugnant,

        InvalidOnetimeKey = 30601,

        /// <summary>
        /// SenderFriendMax follows OwnerFriendMax as 30902, and AlreadySend jumps explicitly to
        /// 30911.
        /// </summary>
        OwnerFriendMax = 30901,
        SenderFriendMax,
        AlreadySend = 30911,

        /// <summary>
        /// Each gacha group starts at a value ending in 01 and counts up, so GachaCoinComplete is
        /// 31202 and GachaCoinNumIncorrect 31203. The medal group repeats the pattern from 31301.
        /// </summary>
        GachaCoinMinus = 31201,
        GachaCoinComplete,
        GachaCoinNumIncorrect,

        GachaMedalMinus = 31301,
        GachaMedalComplete,
        GachaMedalNumIncorrect,

        HistoryCoinMinus = 31401,
        HistoryMedalMinus = 31601,

        GachaBargainMinus = 31601,
        GachaBargainComplete,
        GachaBargainNumIncorrect,

        GaraponCouponMinus = 31701,
        GaraponCouponComplete,

        InviteCodeUnKnown = 31801,  // 0627 追加
        /// <summary>
        /// InviteCodeLimitOrAlwaysRegist and InviteCodeOwnerCode continue as 31812 and 31813. The
        /// members after InviteCodeCpNotFound run from 31822 to 31825.
        /// </summary>
        InviteCodeNotFound = 31811,
        InviteCodeLimitOrAlwaysRegist,
        InviteCodeOwnerCode,
        InviteCodeCpNotFound = 31821,
        InviteCodeCpAlwaysUse,
        InviteCodeCpTimeLimit,
        InviteCodeCpPresentNotFound,
        InviteCodeCpOverLimit,
        InviteCodeSerialNotFound = 31801, // 0627 追加
        /// <summary>
        /// The serial members after this one count up from 31832, reaching 31835 at
        /// InviteCodeSerialAlwaysReceive.
        /// </summary>
        InviteCodeSerialAlwaysUse = 31832,
        InviteCodeSerialTimeLimit,
        InviteCodeSerialPresentNotFound,
        InviteCodeSerialAlwaysReceive,

        /// <summary>
        /// AuthCodeSamePlayer follows AuthCodeNotFound as 32212.
        /// </summary>
        TakeOverAcceptNotFound = 32101,
        TakeOverDoneNotFound = 32201,
        AuthCodeNotFound = 32211,
        AuthCodeSamePlayer,
        
        /// <summary>
        /// PresentSendTimeLimit is 32302, PresentNotFound 32303 and PresentTensionDaliyLimit 32304.
        /// </summary>
        PresentSendUserNotFound = 32301,
        PresentSendTimeLimit,
        PresentNotFound,
        PresentTensionDaliyLimit,

        OtomoLvNotFound = 32701,

        NgWordReject = 33101,

        LoadingAnnounceNotFound = 33301,

        /// <summary>
        /// The run-start codes each carry an explicit value, from 34101 to 34104, so reordering
        /// them changes nothing.
        /// </summary>
        RunStartHpShortage = 34101,
        RunStartInvalidEquip = 34102,
        RunStartItem1NoUse = 34103,
        RunStartItem2NoUse = 34104
    }
    
    // Strict DataKey
    public struct DataKey
    {
        /// <summary>
        /// Wraps one field-name string so that key tables are not mixed with arbitrary text. Making
        /// a DataKey from text needs the constructor or an explicit cast. Turning one back into a
        /// string is implicit, which lets a DataKey index a Dictionary&lt;string, T&gt; directly,
        /// as in dataSetCoin[Key.Action]. A Hashtable indexer takes object, so there the key would
        /// be boxed rather than converted.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// A default DataKey, built without this constructor, holds a null name.
        /// </summary>
        public DataKey(string name) { this.name = name; }
        public static explicit operator DataKey(string name) { return new DataKey(name); }
        public static implicit operator string(DataKey key) { return key.name; }

        /// <summary>
        /// Compares the wrapped text, so two keys built separately from the same string are equal.
        /// GetHashCode hashes that same string, so equal keys also hash alike.
        /// </summary>
        public static bool operator ==(DataKey lhs, DataKey rhs) { return lhs.name == rhs.name; }
        public static bool operator !=(DataKey lhs, DataKey rhs) { return !(lhs == rhs); }

        public override int GetHashCode() { return name.GetHashCode(); }
        
        public override bool Equals(object obj)
        {
            DataKey key = (DataKey)obj;
            return key != null ? name == key.name : false;
        }

        /// <summary>
        /// Returns the raw name, so formatting or logging a key shows its wire name.
        /// </summary>
        public override string ToString() { return name; }
    }


    /// <summary>
    /// Wire and storage names for user and response fields. The string inside each DataKey is what
    /// the server and the user data store see; the C# field name exists only in code. Editing a
    /// string therefore changes the protocol, while renaming a field does not. Several PostData
    /// methods look up the caller's dictionary with these keys, so callers must fill it under the
    /// same strings.
    /// </summary>
    public struct Key
    {
        public static readonly DataKey Action = new DataKey("action");                           //アクション
        public static readonly DataKey Adult = new DataKey("adult");                             //大人申請
        public static readonly DataKey AppUpdate = new DataKey("app_update");                    //アプリ更新
        public static readonly DataKey AppVersion = new DataKey("app_version");                  //アプリバージョン
        /// <summary>
        /// The same text is used for the common field that SendParams adds from
        /// GameData.ralbenorId.
        /// </summary>
        public static readonly DataKey RalbenorID = new DataKey("ralbenor_id");                    //プラットフォームID
        public static readonly DataKey BuyItem = new DataKey("buy_item");                        //購入
        public static readonly DataKey Card = new DataKey("card");                               //カード
        public static readonly DataKey CardID = new DataKey("card_id");                          //カードＩＤ
        public static readonly DataKey CardRare = new DataKey("card_rare");                      //カードレアリティ
        public static readonly DataKey Character = new DataKey("character");                     //キャラクター
        public static readonly DataKey CharacterID = new DataKey("character_id");                //キャラクターＩＤ
        public static readonly DataKey Charges = new DataKey("charges");                         //使用
        public static readonly DataKey Code = new DataKey("code");                               //コード
        public static readonly DataKey Coin = new DataKey("coin");                               //コイン
        public static readonly DataKey CoinGive = new DataKey("coin_give");                      //プレゼントコイン
        public static readonly DataKey CoinPurchase = new DataKey("coin_purchase");              //購入コイン
        public static readonly DataKey CoinSum = new DataKey("coin_sum");                        //コイン所持総数
        public static readonly DataKey Current = new DataKey("current");                         //現在
        public static readonly DataKey Defeat = new DataKey("defeat");                           //敗北数（失敗とは別）
        public static readonly DataKey DeviceToken = new DataKey("device_token");                //プッシュID
        public static readonly DataKey DeviceType = new DataKey("device_type");                  //機種
        public static readonly DataKey Distance = new DataKey("distance");                       //移動個数
        /// <summary>
        /// ApiUserInfoUpdate reads the equip keys from GameData.userData and posts them under
        /// identical strings. ApiUserEquipUpdate reads the card and character ids the same way.
        /// </summary>
        public static readonly DataKey EquipCardID = new DataKey("equip_card_id");               //装備カード
        public static readonly DataKey EquipCardLevel = new DataKey("equip_card_lv");
        public static readonly DataKey EquipCharacterID = new DataKey("equip_character_id");
        public static readonly DataKey EquipCharacterLevel = new DataKey("equip_character_lv");
        public static readonly DataKey Exp = new DataKey("exp");                                 //経験値
        public static readonly DataKey ExpiredAt = new DataKey("expired_at");                    //有効期限
        public static readonly DataKey Failed = new DataKey("failed");                           //プレゼント送失敗数
        public static readonly DataKey Friend = new DataKey("friend");                           //友達
        public static readonly DataKey FriendMax = new DataKey("friend_max");                    //友達上限数
        public static readonly DataKey HiPoint = new DataKey("hi_point");                        //ハイスコア
        public static readonly DataKey HiDistance = new DataKey("hi_distance");                  //距離のハイスコア
        public static readonly DataKey HiMedal = new DataKey("hi_medal");                        //メダルのハイスコア
        public static readonly DataKey HP = new DataKey("hp");                                   //ＨＰ
        /// <summary>
        /// Used as the id lookup in the coin, medal, present and package builders, each of which
        /// posts the value as "id".
        /// </summary>
        public static readonly DataKey ID = new DataKey("id");                                   //ＩＤ
        public static readonly DataKey Item = new DataKey("item");                               //アイテム
        public static readonly DataKey InvitedAt = new DataKey("invited_at");                    //招待された日時（マスターレコード）
        public static readonly DataKey LastHealTime = new DataKey("last_heal_time");             //最終回復時間
        public static readonly DataKey Level = new DataKey("level");                             //レベル
        public static readonly DataKey Limit = new DataKey("limit");                             //上限
        public static readonly DataKey LoginBonus = new DataKey("login_bonus");
        public static readonly DataKey MasterData = new DataKey("master_data");
        public static readonly DataKey MasterVersion = new DataKey("master_version");
        public static readonly DataKey Medal = new DataKey("medal");                             //メダル
        public static readonly DataKey Message = new DataKey("message");                         //メッセージ
        public static readonly DataKey Mutated = new DataKey("mutated");                         //変異
        public static readonly DataKey MutateCardID = new DataKey("mutate_card_id");             //変異カードID
        public static readonly DataKey MutateCardLevel = new DataKey("mutate_card_lv");          //変異カードLV（なくなったけど）
        public static readonly DataKey Next = new DataKey("next");                               //次
        /// <summary>
        /// ApiUserInfoUpdate reads this from user data and posts it as nickname.
        /// </summary>
        public static readonly DataKey Nickname = new DataKey("nickname");                       //ニックネーム
        public static readonly DataKey Notice = new DataKey("notice");                           //お知らせ
        public static readonly DataKey NoticeID = new DataKey("notice_id");                      //お知らせID
        public static readonly DataKey Num = new DataKey("num");                                 //数
        /// <summary>
        /// ApiGetPresentData reads offset and limit from its input with these two keys.
        /// </summary>
        public static readonly DataKey Offset = new DataKey("offset");                           //offset
        public static readonly DataKey Param = new DataKey("param");                             //パラメータ
        public static readonly DataKey PlayerID = new DataKey("player_id");                      //プレイヤーID
        public static readonly DataKey Point = new DataKey("point");                             //ポイント
        public static readonly DataKey PresentID = new DataKey("present_id");                    //プレゼントＩＤ
        /// <summary>
        /// ApiReceivePresent reads this key from its object-valued input, so the value can be a
        /// list.
        /// </summary>
        public static readonly DataKey PresentIDs = new DataKey("present_ids");                  //プレゼントＩＤＳ
        public static readonly DataKey Prize = new DataKey("prize");                             //賞
        public static readonly DataKey PushOK = new DataKey("push_ok");                          //プッシュ通知はOKか
        public static readonly DataKey Rank = new DataKey("rank");                               //ランキング－順位
        public static readonly DataKey Ranking = new DataKey("ranking");                         //ランキング
        public static readonly DataKey RankingResult = new DataKey("ranking_result");            //ランキング配布リザルト
        public static readonly DataKey RankingStatus = new DataKey("ranking_status");            //ランキングステータス

        // ミッション
        public static readonly DataKey MissionKind      = new DataKey("mission_kind");               // ミッション種別（先頭３ケタのMissionTypeの区分により通常ミッションor隔週ミッションを判断）★必ずstring型で格納する事
        public static readonly DataKey MissionClear     = new DataKey("mission_clear");              // ミッションをクリアしたか　0=残りミッションあり／1=クリア（再チャレンジあり）／2=全クリア
        public static readonly DataKey MissionResult    = new DataKey("mission_result");             // ミッションの再チャレンジの場合、ここにミッション達成状況を格納する（失敗した/クリアした）
        public static readonly DataKey MissionList      = new DataKey("mission_list");               // ミッションリストデータ
        public static readonly DataKey MissionRank      = new DataKey("mission_rank");               // 1,2,3位の人の部屋に入れるかどうか
        public static readonly DataKey MissionNotice    = new DataKey("mission_notice");             // 1位の人の配信するお知らせ内容
        public static readonly DataKey MissionStartDate = new DataKey("mission_start_date");         // ミッション開催の初日
        public static readonly DataKey MissionEndDate   = new DataKey("mission_end_date");           // ミッション開催の最終日
        public static readonly DataKey MissionNextDate  = new DataKey("mission_next_date");          // 次のミッション開催日
        public static readonly DataKey MissionExtra     = new DataKey("mission_is_extra");           // エクストラチャレンジ含めたもの
        public static readonly DataKey MissionExtraData = new DataKey("mission_extra_data");         // エクストラチャレンジ
        public static readonly DataKey MissionData      = new DataKey("mission_data");               // エクストラ含めたミッション中のデータ
        public static readonly DataKey MissionTitle     = new DataKey("mission_title");              // 配信初日画面に表示するミッション　title
        public static readonly DataKey MissionScoreCurrent  = new DataKey("mission_score_current");  // 現在のスコア 
        public static readonly DataKey MissionScoreTotal    = new DataKey("mission_score_total");    // 目標スコア
        public static readonly DataKey MissionCategoryCount = new DataKey("mission_category_count"); // エクストラのビンゴ種類
        public static readonly DataKey MissionBingoCount    = new DataKey("mission_bingo_count");    // ビンゴ個数
        public static readonly DataKey MissionExtraOpen     = new DataKey("mission_extra_open");     // エクストラ解放済み　0＝未解放／1＝解放済
        public static readonly DataKey MissionExtraCategory = new DataKey("mission_extra_category"); // エクストラ情報
        public static readonly DataKey CurrentMissionRank   = new DataKey("current_mission_rank");   // 自分が参加している部屋
        public static readonly DataKey CurrentMission       = new DataKey("current_mission");        // 現在のミッション
        public static readonly DataKey MissionResetTime     = new DataKey("mission_reset_time");     // リセット時間残り（分）
        public static readonly DataKey MissionResetDateTime = new DataKey("mission_reset_datetime"); // リセット時間
        public static readonly DataKey EventMissionHelpAssetBundleName = new DataKey("event_mission_help_assetbundle_name"); // ミッションのヘルプ（説明バナー）のアセットバンドル名

        /// <summary>
        /// ApiItemBuy reads both receipt keys from its input, and both must be present.
        /// </summary>
        public static readonly DataKey ReceiptData = new DataKey("receipt_data");                //レシートデータ
        public static readonly DataKey ReceiptHash = new DataKey("receipt_hash");                //レシートハッシュ
        public static readonly DataKey Receive = new DataKey("receive");                         //受信
        public static readonly DataKey Records = new DataKey("records");                         //レコード
        public static readonly DataKey Remark = new DataKey("remark");                           //備考
        public static readonly DataKey Response = new DataKey("response");                       //応答
        public static readonly DataKey Reward = new DataKey("reward");                           //報酬
        public static readonly DataKey Send = new DataKey("send");                               //送信
        public static readonly DataKey SenderUser = new DataKey("sender_user");                  //送信ユーザー
        public static readonly DataKey SendOpenAt = new DataKey("send_open_at");                 //開封日時
        public static readonly DataKey SendUserID = new DataKey("send_user_id");                 //送信ユーザーID
        public static readonly DataKey StageID = new DataKey("stage_id");                        //ステージID
        public static readonly DataKey Total = new DataKey("total");                             //トータル
        public static readonly DataKey TotalBattle = new DataKey("total_battle");
        public static readonly DataKey BattleEnable = new DataKey("battle_enable");              //バトル武者解放ヘルプ表示済みか
        public static readonly DataKey BattleOpen = new DataKey("battle_open");                 //対戦イベントの機能が開放しているか
        public static readonly DataKey TotalPlay = new DataKey("total_play");
        public static readonly DataKey Type = new DataKey("type");                               //タイプ
        public static readonly DataKey UpdatedAt = new DataKey("updated_at");                    //更新日時
        public static readonly DataKey User = new DataKey("user");                               //ユーザー
        public static readonly DataKey UserCard = new DataKey("user_card");                      //ユーザーカード
        public static readonly DataKey UserCharacter = new DataKey("user_character");            //ユーザーキャラ
        public static readonly DataKey UserCoinHistory = new DataKey("user_coin_history");       //ユーザーコイン履歴
        public static readonly DataKey UserFriend = new DataKey("user_friend");                  //ユーザーフレンド
        public static readonly DataKey UserGachaHistory = new DataKey("user_gacha_history");     //ユーザーガチャ履歴
        public static readonly DataKey UserGameHistory = new DataKey("user_game_history");       //ユーザーゲーム履歴
        public static readonly DataKey UserID = new DataKey("user_id");                          //ユーザーID
        public static readonly DataKey UserIDs = new DataKey("user_ids");                        //ユーザーIDs
        public static readonly DataKey UserInfo = new DataKey("user_info");                      //ユーザー情報
        public static readonly DataKey UserItem = new DataKey("user_item");                      //ユーザー所持アイテム
        public static readonly DataKey UserLevel = new DataKey("user_level");                    //ユーザーレベル
        public static readonly DataKey UserLeague = new DataKey("user_league");                  //ユーザーリーグ情報
        public static readonly DataKey IsUserLeague = new DataKey("is_user_league");                  //プレイヤーの部屋があわるか
        public static readonly DataKey UserLoginBonus = new DataKey("user_login_bonus");
        public static readonly DataKey UserMedalHistory = new DataKey("user_medal_history");     //ユーザーメダル履歴
        public static readonly DataKey UserRanking = new DataKey("user_ranking");                //ユーザーランキング
        public static readonly DataKey UserReceiptHistory = new DataKey("user_receipt_history"); //ユーザーレシート履歴
        public static readonly DataKey Users = new DataKey("users");                             //ユーザー
        public static readonly DataKey UserScore = new DataKey("user_score");                    //ユーザースコア
        /// <summary>
        /// Same text as the uuid field that SendParams adds from Uuid.Get().
        /// </summary>
        public static readonly DataKey Uuid = new DataKey("uuid");
        public static readonly DataKey WeekdayID = new DataKey("weekday_id");                    //曜日システムID

        public static readonly DataKey MissionSetting = new DataKey("mission_setting");          // ミッションの確認ポップアップを出すか、ミッション解放済か

        public static readonly DataKey MissionTypeId = new DataKey("mission_type_id");           //ミッションタイプID

        public static readonly DataKey BargainPoint = new DataKey("bargain_point");              // ポイントガチャポイント
        public static readonly DataKey BargainPointBefore = new DataKey("bargain_point_before"); // ポイントガチャ獲得前のポイント
        public static readonly DataKey BargainTotalPoint = new DataKey("bargain_total_point");   // ポイントガチャ累計獲得ポイント
        public static readonly DataKey BargainDailySwitchUnixTime = new DataKey("bargain_daily_switch_unix_time");   // デイリーポイントガチャ切替時間Key
        public static readonly DataKey BargainOpenDialog = new DataKey("bargain_open_dialog");   // ポイントガチャダイアログ表示状態
        public static readonly DataKey BargainLimitOver = new DataKey("bargain_limit_over");   // ポイントガチャ限界突破済かどうか

        /// <summary>
        /// The six yell-seat keys serve as dictionary keys in ApiUserRunStart's input and as
        /// lookups into GameData.userData in ApiUserInfoUpdate and ApiUserEquipUpdate. Their
        /// strings must therefore equal the posted field names.
        /// </summary>
        public static readonly DataKey YellSeat1AdultId = new DataKey("yell_seat1_adult_id");    // エールシート1大人申請ID
        public static readonly DataKey YellSeat1ItemId = new DataKey("yell_seat1_item_id");      // エールシート1アイテムID
        public static readonly DataKey YellSeat1Level = new DataKey("yell_seat1_level");         // エールシート1のレベル
        public static readonly DataKey YellSeat2AdultId = new DataKey("yell_seat2_adult_id");    // エールシート2開放大人申請ID
        public static readonly DataKey YellSeat2ItemId = new DataKey("yell_seat2_item_id");      // エールシート2開放アイテムID
        public static readonly DataKey YellSeat2Level = new DataKey("yell_seat2_level");         // エールシート2のレベル
        public static readonly DataKey YellSeat3AdultId = new DataKey("yell_seat3_adult_id");    // エールシート3開放大人申請ID
        public static readonly DataKey YellSeat3ItemId = new DataKey("yell_seat3_item_id");      // エールシート3開放アイテムID
        public static readonly DataKey YellSeat3Level = new DataKey("yell_seat3_level");         // エールシート3のレベル
        public static readonly DataKey GachaPackEnable = new DataKey("gacha_pack_enable");       // とくせんガチャパック購入可能フラグ
        /// <summary>
        /// ApiUserEquipUpdate reads this list from user data and picks out the entries whose equip
        /// value is 1.
        /// </summary>
        public static readonly DataKey AdultCharacter = new DataKey("adult_character");          // ユーザーが所持している大人申請データ
        public static readonly DataKey AdultEnable = new DataKey("adult_enable");                // とくせんパック解放済み
        public static readonly DataKey YellSeat = new DataKey("yell_seat");                      // ユーザーが所持しているシートデータ
        public static readonly DataKey YellSeatOpenDialog = new DataKey("yell_seat_open_dialog");// エールシートダイアログ表示状態
        public static readonly DataKey YellSeatReleaseInfo = new DataKey("yell_seat_release_info");// ユーザーが所持しているシート開放情報
        public static readonly DataKey RunSettingType = new DataKey("run_setting_type");         // ランセッティングアイテム情報
        public static readonly DataKey RunSettingVersion = new DataKey("run_setting_version");     // ランセッティングバージョン情報
        public static readonly DataKey RunSetting = new DataKey("run_setting");                  // ランセッティング情報（reqで受け取ったものを返す）
        public static readonly DataKey GachaLastCountMedal = new DataKey("gacha_last_count_medal");
        public static readonly DataKey GachaLastCountCoin = new DataKey("gacha_last_count_coin");
        public static readonly DataKey GachaMasterData = new DataKey("gacha_master_data");
        /// <summary>
        /// This and CheckAuthCode have the same texts as the app_player_id and check_auth_code
        /// fields that SendParams adds.
        /// </summary>
        public static readonly DataKey AppPlayerId = new DataKey("app_player_id");
        public static readonly DataKey CheckAuthCode = new DataKey("check_auth_code");
        public static readonly DataKey InquiryPermit = new DataKey("inquiry_permit"); // うまく通信できなかった可能性があるリクエスト (問合せ可能)

    }

    public struct UseItem
    {
        public static readonly DataKey Rocket = new DataKey("rokect");
        public static readonly DataKey RocketMoney = new DataKey("rokect_money");
        public static readonly DataKey Barrier = new DataKey("barrier");
        public static readonly DataKey BarrierMoney = new DataKey("barrier_money");
        public static readonly DataKey LastSpart = new DataKey("last_spart");
        public static readonly DataKey LastSpartMoney = new DataKey("last_spart_money");
    }

    public struct AdditionalStoreKey
    {
        public static readonly DataKey MenuAccession = new DataKey("menu_accession");        // メニュー画面で引き継ぎ済みのフラグ
    }

    /// <summary>
    /// Device kinds as sent in device_type: IOS is 0 and ANDROID is 1. GetDeviceType returns
    /// ANDROID, so every request built here reports 1.
    /// </summary>
    private enum dType
    {
        IOS = 0,
        ANDROID,
    }

    /// <summary>
    /// Base of every request builder. A subclass supplies EndPoint and PostData, the caller passes
    /// inputs to a SetHash overload, and the transport reads SendUrl and SendParams. An instance
    /// holds per-request state, including the cached device token, and Factory creates a fresh
    /// instance on each call.
    /// </summary>
    public abstract class ApiBase
    {
        protected string str;
        /// <summary>
        /// Filled by the string-valued SetHash. Where a subclass overrides that overload to keep
        /// the dictionary in a private field, this stays null for that subclass.
        /// </summary>
        protected Dictionary<string, string> dataSet;
        /// <summary>
        /// Filled by the object-valued SetHash. Builders whose fields are lists or other non-string
        /// values read from here, such as ApiFriendRequest, ApiDebugUpdate and the scene gacha
        /// calls.
        /// </summary>
        protected Dictionary<string, object> dataObjSet;
        /// <summary>
        /// Cache for GetDeviceToken. It starts as an empty string, so the first call asks the push
        /// plugin.
        /// </summary>
        private string deviceToken = string.Empty;

        /// <summary>
        /// Path appended to the configured base URL. The strings returned here carry no leading
        /// slash.
        /// </summary>
        protected abstract string EndPoint();
        /// <summary>
        /// Returns a new table holding this endpoint's own fields. SendParams then adds the shared
        /// fields to that same table, so the two sets of names must not overlap.
        /// </summary>
        protected abstract Hashtable PostData();

        /// <summary>
        /// Returns the fixed text "error" whatever code is passed.
        /// </summary>
        public string ErrorMessage(int errorCode)
        {
            return "error";
        }

        protected int GetDeviceType()
        {
            return (int)dType.ANDROID;
        }

        protected string GetRalbenorId()
        {
            return GameData.ralbenorId;
        }

        /// <summary>
        /// Asks PushNoticePlugin for the registration id once per instance and reuses the answer.
        /// While the plugin returns an empty string, the value still looks uncached, so each call
        /// asks again.
        /// </summary>
        protected string GetDeviceToken()
        {
            if (deviceToken == string.Empty)
            {
                deviceToken = PushNoticePlugin.getRegistrationId();
            }
            return deviceToken;
        }

        public virtual void SetVariables(string inputStr)
        {
            str = inputStr;
        }

        /// <summary>
        /// Replaces the stored input dictionary rather than merging into it. Several subclasses
        /// override this overload to store the dictionary in their own private field, which leaves
        /// dataSet unset for them.
        /// </summary>
        public virtual void SetHash(Dictionary<string, string> inputDataSet)
        {
            dataSet = inputDataSet;
        }

        /// <summary>
        /// Object-valued counterpart for builders that read dataObjSet. ApiReceivePresent overrides
        /// it to keep its own reference instead.
        /// </summary>
        public virtual void SetHash(Dictionary<string, object> inputObjDataSet)
        {
            dataObjSet = inputObjDataSet;
        }

        /// <summary>
        /// Concatenates the base from Config.Get("Url", "Api"), EndPoint() and a player_id query
        /// holding GameData.appPlayerId. No separator is inserted, so the configured base must end
        /// with one. For ApiLogin with player id 42, the result is the base followed by
        /// user/login?player_id=42.
        /// </summary>
        public string SendUrl()
        {
            return string.Format("{0}{1}?player_id={2}", Config.Get("Url", "Api"), EndPoint(), GameData.appPlayerId);
        }

        /// <summary>
        /// The endpoint-specific fields come first, then the common ones. Because Hashtable.Add
        /// throws on duplicates, no PostData may emit uuid, ralbenor_id, device_type, app_version,
        /// app_player_id, app_language, check_auth_code or app_start_date.
        /// </summary>
        public Hashtable SendParams()
        {
            // PostData runs first and creates the table. Any input it reads must therefore have
            // been supplied through SetHash already, or its dictionary lookup throws before any
            // common field is added.
            Hashtable hash = PostData();
            hash.Add("uuid", Uuid.Get());
            hash.Add("ralbenor_id", GetRalbenorId());
            // Sent as an int, while app_player_id below is sent as a string.
            hash.Add("device_type", GetDeviceType());
            hash.Add("app_version", GameData.appVersion );

            //プレイヤー端末に保存されているプレイヤーIDを送る
            hash.Add("app_player_id", GameData.appPlayerId.ToString());

            //言語
            if(GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language)){
                hash.Add("app_language", GamePlayerPrefs.Get(GamePlayerPrefs.Language));
            }else{
                // With no saved language preference, the request reports English by sending the
                // integer value of LanguageSelectBase.Lang.En as a string.
                hash.Add("app_language", ((int)LanguageSelectBase.Lang.En).ToString());
            }

            hash.Add("check_auth_code", GameData.checkAuthCode);

            hash.Add("app_start_date", GameData.appStartDate);

            return hash;
        }

        /// <summary>
        /// Adds five android_* identifiers from GameData.simInfo to the given table and returns
        /// that same table. It uses Add, so the table must not already hold these names. Register,
        /// Login, LoginStart and TransferUser call it from their PostData.
        /// </summary>
        protected Hashtable SetSimInfo(Hashtable sendParams)
        {
            sendParams.Add("android_id", GameData.simInfo[AndroidSimInfo.SimInfoKey.AndroidID]);
            sendParams.Add("android_iccid", GameData.simInfo[AndroidSimInfo.SimInfoKey.IccId]);
            sendParams.Add("android_imei", GameData.simInfo[AndroidSimInfo.SimInfoKey.Imei]);
            sendParams.Add("android_imsi", GameData.simInfo[AndroidSimInfo.SimInfoKey.Imsi]);
            sendParams.Add("android_macAddress", GameData.simInfo[AndroidSimInfo.SimInfoKey.MacAddress]);

            return sendParams;
        }
    }

    /// <summary>
    /// Expects the string-valued SetHash with userName and termsVersion entries; a missing entry
    /// throws KeyNotFoundException from PostData. The nickname is posted from userName, and the
    /// device model, OS, language, timezone and SIM identifiers are added from the runtime.
    /// </summary>
    public class ApiRegister : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/register";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable(); ;
            hash.Add("device_token", GetDeviceToken());       //デバイストークン
            hash.Add("nickname", dataSet["userName"]);       //ニックネーム
            hash.Add("device_model", SystemInfo.deviceModel);      //端末モデル
            hash.Add("operating_system", SystemInfo.operatingSystem);  //オペレーティングシステム
            hash.Add("system_language", Util.GetSystemLanguage());     //システム言語
            hash.Add("system_timezone", Util.GetSystemTimeZone());     //タイムゾーン
            hash.Add("terms_version", dataSet["termsVersion"]);     //利用規約バージョン

            // SIM情報
            hash = SetSimInfo(hash);

            return hash;
        }
    }

    /// <summary>
    /// Overrides the string-valued SetHash to store its input in dataSetRun, so the base dataSet
    /// stays null. The input is optional and contributes only error_log.
    /// </summary>
    public class ApiLogin : ApiBase
    {
        private Dictionary<string, string> dataSetRun;

        protected override string EndPoint()
        {
            return "user/login";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            hash.Add("device_token", GetDeviceToken());        //デバイストークン
            hash.Add("device_model", SystemInfo.deviceModel);       //端末モデル
            hash.Add("operating_system", SystemInfo.operatingSystem);
            hash.Add("system_language", Util.GetSystemLanguage());
            hash.Add("system_timezone", Util.GetSystemTimeZone());
            // error_log is sent only when SetHash was called. When it was, the dictionary must
            // contain that entry, or the lookup throws.
            if (dataSetRun != null)
            {
                hash.Add("error_log", dataSetRun["error_log"]);         // 前回起動時のエラー
            }

            // SIM情報
            hash = SetSimInfo(hash);

            //UUIDの更新が必要な場合は新しいUUIDを送る
            if (Uuid.IsNeedUpdate())
            {
                // new_uuid is sent alongside the uuid field that SendParams adds from Uuid.Get(),
                // so both values travel in one request.
                hash.Add("new_uuid", Uuid.GetNew()); //新しいUUID
            }

            return hash;
        }
            
        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetRun = dataSet;
        }
    }

    /// <summary>
    /// Needs part_id in the string-valued input, which this class keeps in dataSetRun instead of
    /// the base dataSet.
    /// </summary>
    public class ApiGetMasterDataApart : ApiBase
    {
        private Dictionary<string, string> dataSetRun;

        protected override string EndPoint()
        {
            return "master/apart";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            hash.Add("part_id", dataSetRun["part_id"]);

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetRun = dataSet;
        }
    }

    /// <summary>
    /// Posts no fields of its own, so the body consists only of the common block from SendParams.
    /// </summary>
    public class ApiGetMasterVersion : ApiBase
    {
        protected override string EndPoint()
        {
            return "master/version";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /// <summary>
    /// Sends the local master version, the last seen notice ids and the current box gacha ids in
    /// one call. It reads only GameData, player prefs and GachaMaster, so it needs no SetHash.
    /// </summary>
    public class ApiLoginCheck : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/login_check";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // The master version is converted with ToString, so it is posted as text.
            hash.Add("master_version", GameData.masterData.GetMasterVersion().ToString());
            // A missing LastNoticeId pref yields 0. A stored value that is not a valid integer
            // makes int.Parse throw FormatException and aborts building the request. The extra
            // notice id below follows the same rule.
            int noticeId = 0;
            if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastNoticeId))
                noticeId = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.LastNoticeId));
            hash.Add("notice_id", noticeId);
            int noticeExtraId = 0;
            if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastNoticeExtraId))
                noticeExtraId = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.LastNoticeExtraId));
            hash.Add("notice_extra_id", noticeExtraId);

            // ガチャＩＤ　販売期間限定以降はマスター参照しない
            Dictionary<string, string> data = GachaMaster.getEnableGachaData();
            // All five box_gacha_id entries must be present in the dictionary from
            // GachaMaster.getEnableGachaData, or the lookup throws.
            hash.Add("box_gacha_id_silver", data["box_gacha_id_silver"]);
            hash.Add("box_gacha_id_gold", data["box_gacha_id_gold"]);
            hash.Add("box_gacha_id_mutate", data["box_gacha_id_mutate"]);
            hash.Add("box_gacha_id_medal", data["box_gacha_id_medal"]);
            hash.Add("box_gacha_id_coin", data["box_gacha_id_coin"]);

            return hash;
        }
    }

    /// <summary>
    /// Uses the same notice-id reading as ApiLoginCheck, without the master version and gacha ids,
    /// and likewise needs no caller input.
    /// </summary>
    public class ApiNoticeCheck : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/notice_check";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            int noticeId = 0;
            if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastNoticeId))
                noticeId = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.LastNoticeId));
            hash.Add("notice_id", noticeId);
            int noticeExtraId = 0;
            if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastNoticeExtraId))
                noticeExtraId = int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.LastNoticeExtraId));
            hash.Add("notice_extra_id", noticeExtraId);
            return hash;
        }
    }

    /// <summary>
    /// Needs no input; the body holds only the shared fields added by SendParams.
    /// </summary>
    public class ApiUserInfoGet : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/info_get";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /// <summary>
    /// Posts the values of GameData.userData as they are when PostData runs. Changes made to user
    /// data after SendParams has been called are not included in this request.
    /// </summary>
    public class ApiUserInfoUpdate : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/info_update";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            UserData userData = GameData.userData;

            hash.Add("nickname", userData.GetString(Key.Nickname));
            // HP comes from GetHP rather than a Key lookup, while last_heal_time is read as an int
            // under its own key.
            hash.Add("hp", userData.GetHP());
            hash.Add("last_heal_time", userData.GetInt(Key.LastHealTime));
            hash.Add("equip_character_id", userData.GetInt(Key.EquipCharacterID));
            hash.Add("equip_character_lv", userData.GetInt(Key.EquipCharacterLevel));
            hash.Add("equip_card_id", userData.GetInt(Key.EquipCardID));
            hash.Add("equip_card_lv", userData.GetInt(Key.EquipCardLevel));
            // push_ok is posted as 0 here regardless of local data. ApiPushStatus sends the
            // player's setting through its own input.
            hash.Add("push_ok", 0);
            // These three are lists taken from user data and posted as objects without conversion.
            hash.Add("character", userData.GetList(Key.Character));
            hash.Add("card", userData.GetList(Key.Card));
            hash.Add("item", userData.GetList(Key.Item));
            hash.Add("yell_seat1_adult_id", userData.GetInt(Key.YellSeat1AdultId));
            hash.Add("yell_seat1_item_id", userData.GetInt(Key.YellSeat1ItemId));
            hash.Add("yell_seat2_adult_id", userData.GetInt(Key.YellSeat2AdultId));
            hash.Add("yell_seat2_item_id", userData.GetInt(Key.YellSeat2ItemId));
            hash.Add("yell_seat3_adult_id", userData.GetInt(Key.YellSeat3AdultId));
            hash.Add("yell_seat3_item_id", userData.GetInt(Key.YellSeat3ItemId));

            return hash;
        }
    }

    /// <summary>
    /// Needs all eighteen entries read below, supplied in the string-valued input and kept in
    /// dataSetRun. The six yell-seat entries are looked up through Key members, whose implicit
    /// string conversion yields the same literal names.
    /// </summary>
    public class ApiUserRunStart : ApiBase
    {
        private Dictionary<string, string> dataSetRun;

        protected override string EndPoint()
        {
            return "run/start";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("is_tutorial",         dataSetRun["is_tutorial"]);         //チュートリアルかどうか
            hash.Add("equip_card_id",       dataSetRun["equip_card_id"]);       //カードID
            hash.Add("equip_character_id",  dataSetRun["equip_character_id"]);  //キャラクターID
            hash.Add("mutate_card_id",      dataSetRun["mutate_card_id"]);      //変異カードID
            hash.Add("use_rocket",          dataSetRun["use_rocket"]);          //ロケット
            hash.Add("use_barrier",         dataSetRun["use_barrier"]);         //バリア

            //大人申請
            hash.Add("yell_seat1_adult_id", dataSetRun[Key.YellSeat1AdultId]);    // エールシート1大人申請ID
            hash.Add("yell_seat1_item_id", dataSetRun[Key.YellSeat1ItemId]);      // エールシート1アイテムID
            hash.Add("yell_seat2_adult_id", dataSetRun[Key.YellSeat2AdultId]);    // エールシート2開放大人申請ID
            hash.Add("yell_seat2_item_id", dataSetRun[Key.YellSeat2ItemId]);      // エールシート2開放アイテムID
            hash.Add("yell_seat3_adult_id", dataSetRun[Key.YellSeat3AdultId]);    // エールシート3開放大人申請ID
            hash.Add("yell_seat3_item_id", dataSetRun[Key.YellSeat3ItemId]);      // エールシート3開放アイテムID

            // Each adult slot pairs an adult id with an item id. The caller supplies all three
            // pairs, presumably "0" for unused slots as ApiUserEquipUpdate does.
            hash.Add("adult_id_1",      dataSetRun["adult_id_1"]);      // 使用する大人申請（１人目）
            hash.Add("adult_item_id_1", dataSetRun["adult_item_id_1"]); // 使用する大人申請（１人目）
            hash.Add("adult_id_2",      dataSetRun["adult_id_2"]);      // 使用する大人申請（２人目）
            hash.Add("adult_item_id_2", dataSetRun["adult_item_id_2"]); // 使用する大人申請（２人目）
            hash.Add("adult_id_3",      dataSetRun["adult_id_3"]);      // 使用する大人申請（３人目）
            hash.Add("adult_item_id_3", dataSetRun["adult_item_id_3"]); // 使用する大人申請（３人目）

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetRun = dataSet;
        }
    }

    /// <summary>
    /// Needs action, code, coin, id, num and remark in its input. Each is looked up through a Key
    /// member whose string equals the posted name, so the caller fills the dictionary with those
    /// same names.
    /// </summary>
    public class ApiHistoryCoin : ApiBase
    {
        private Dictionary<string, string> dataSetCoin;

        protected override string EndPoint()
        {
            return "history/coin";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("action", dataSetCoin[Key.Action]);                          //アクション
            hash.Add("code", dataSetCoin[Key.Code]);                              //code
            hash.Add("coin", dataSetCoin[Key.Coin]);                              //コイン
            hash.Add("id", dataSetCoin[Key.ID]);                                  //ＩＤ
            hash.Add("num", dataSetCoin[Key.Num]);                                //数
            hash.Add("remark", dataSetCoin[Key.Remark]);                          //備考

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetCoin = dataSet;
        }
    }

    /// <summary>
    /// Needs only an id entry, looked up with Key.ID and posted unchanged as a string.
    /// </summary>
    public class ApiConsumeCoin : ApiBase
    {
        private Dictionary<string, string> dataSetCoin;

        protected override string EndPoint()
        {
            return "history/consume_coin";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("id", dataSetCoin[Key.ID]);                            //ＩＤ (user_coin_history.id)

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetCoin = dataSet;
        }
    }


    /// <summary>
    /// Medal counterpart of ApiHistoryCoin, reading medal in place of coin with the same other five
    /// entries.
    /// </summary>
    public class ApiHistoryMedal : ApiBase
    {
        private Dictionary<string, string> dataSetMedal;

        protected override string EndPoint()
        {
            return "history/medal";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("action", dataSetMedal[Key.Action]);                          //アクション
            hash.Add("code", dataSetMedal[Key.Code]);                              //code
            hash.Add("medal", dataSetMedal[Key.Medal]);                            //メダル
            hash.Add("id", dataSetMedal[Key.ID]);                                  //ＩＤ
            hash.Add("num", dataSetMedal[Key.Num]);                                //数
            hash.Add("remark", dataSetMedal[Key.Remark]);                          //備考

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetMedal = dataSet;
        }
    }


    /// <summary>
    /// Medal counterpart of ApiConsumeCoin, needing only id.
    /// </summary>
    public class ApiConsumeMedal : ApiBase
    {
        private Dictionary<string, string> dataSetMedal;

        protected override string EndPoint()
        {
            return "history/consume_medal";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("id", dataSetMedal[Key.ID]);                            //ＩＤ (user_medal_history.id)

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetMedal = dataSet;
        }
    }

    /// <summary>
    /// Needs only an id entry in the string-valued input, kept in its own field.
    /// </summary>
    public class ApiBuyPackageDeal : ApiBase
    {
        private Dictionary<string, string> dataSetCoin;

        protected override string EndPoint()
        {
            return "history/package_deal";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            hash.Add("id", dataSetCoin[Key.ID]);                          //ＩＤ (package_deal)



            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetCoin = dataSet;
        }
    }

    /// <summary>
    /// Needs date_id, times, lap and last_login_date in its input. All four are forwarded as the
    /// strings given.
    /// </summary>
    public class ApiUserLoginBonus : ApiBase
    {
        private Dictionary<string, string> dataSetLoginBonus;

        protected override string EndPoint()
        {
            return "user/login_bonus";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("date_id", dataSetLoginBonus["date_id"]);
            hash.Add("times", dataSetLoginBonus["times"]);
            hash.Add("lap", dataSetLoginBonus["lap"]);
            hash.Add("last_login_date", dataSetLoginBonus["last_login_date"]);  //最後にログインした時間

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetLoginBonus = dataSet;
        }
    }

    /// <summary>
    /// Needs only date_id in the string-valued input.
    /// </summary>
    public class ApiUserLoginGet : ApiBase
    {
        private Dictionary<string, string> dataSetLoginGet;

        protected override string EndPoint()
        {
            return "user/login_get";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("date_id", dataSetLoginGet["date_id"]);


            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetLoginGet = dataSet;
        }
    }

    /// <summary>
    /// Needs no input and posts only the common fields.
    /// </summary>
    public class ApiUserScore : ApiBase
    {
        protected override string EndPoint()
        {
            return "score/highscore";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /// <summary>
    /// Forwards every entry of the caller's dictionary unchanged, so the caller decides the whole
    /// field set of the run result.
    /// </summary>
    public class ApiScoreRegister : ApiBase
    {
        private Dictionary<string, string> dataSetRegister;

        protected override string EndPoint()
        {
            return "run/run_finish";
        }

        protected override Hashtable PostData()
        {
            // Copies the dictionary into a new Hashtable. If it contains any name that SendParams
            // adds, such as uuid or app_version, that later Add throws. A null dictionary makes
            // the Hashtable constructor throw ArgumentNullException.
            Hashtable hash = new Hashtable(dataSetRegister);

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetRegister = dataSet;
        }
    }



    /**
     * @brief マスター
     * */
    public class ApiMasterServer : ApiBase
    {
        /// <summary>
        /// Starts as an empty dictionary, so the request can be built without SetHash; call_script
        /// is then sent as an empty string.
        /// </summary>
        private Dictionary<string, string> dateSet__ = new Dictionary<string, string>();

        protected override string EndPoint()
        {
            return "master/server";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // Posts the master version as text together with the name of the scene active at build
            // time.
            hash.Add("master_version", GameData.masterData.GetMasterVersion().ToString());
            hash.Add("scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);      // シーン名
            hash.Add("call_script", dateSet__.ContainsKey("call_script") ? dateSet__["call_script"] : string.Empty);   // コールされた機能名

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dateSet__ = dataSet;
        }
    }

    /**
     * デバッグ　リセット
     * */
    public class ApiUserReset : ApiBase
    {
        /// <summary>
        /// Needs no input and posts only the common fields.
        /// </summary>
        protected override string EndPoint()
        {
            return "user/reset";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /**
     * コインガチャ
     * */
    public class ApiGachaCoin : ApiBase
    {
        protected override string EndPoint()
        {
            return "gacha/coin";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // Reads num from the base dataSet, so callers must use the string-valued SetHash. The
            // value is parsed so that it posts as an integer, and a non-numeric entry makes
            // int.Parse throw FormatException.
            int w = int.Parse(dataSet["num"]);
            hash.Add("num", w);

            return hash;
        }
    }

    public class ApiGachaMedal : ApiBase
    {
        protected override string EndPoint()
        {
            return "gacha/medal";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // Parses num the same way as ApiGachaCoin.
            int w = int.Parse(dataSet["num"]);
            hash.Add("num", w);

            return hash;
        }
    }

    /**
     * Item購入
     * */
    public class ApiItemBuy : ApiBase
    {
        /// <summary>
        /// Keeps its string-valued input in its own field; receipt_data and receipt_hash must both
        /// be present.
        /// </summary>
        private Dictionary<string, string> dataSetRegister;

        protected override string EndPoint()
        {
            return "receipt/item_buy";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("receipt_data", dataSetRegister[Key.ReceiptData]);
            hash.Add("receipt_hash", dataSetRegister[Key.ReceiptHash]);


            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetRegister = dataSet;
        }
    }

    /**
     * 応援の情報
     * */
    public class ApiGetSupporterLevel : ApiBase
    {
        /// <summary>
        /// Needs id and level entries, posted as the strings given.
        /// </summary>
        private Dictionary<string, string> dataSetRegister;

        protected override string EndPoint()
        {
            return "master/otomo";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();


            hash.Add("id", dataSetRegister["id"]);
            hash.Add("level", dataSetRegister["level"]);
            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetRegister = dataSet;
        }
    }

    public class ApiGetPresentData : ApiBase
    {
        /// <summary>
        /// offset and limit are read through Key members and posted as the strings given.
        /// </summary>
        private Dictionary<string, string> dataSetRegister;

        protected override string EndPoint()
        {
            return "present/inquiry";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("offset",    dataSetRegister[Key.Offset]);
            hash.Add("limit",     dataSetRegister[Key.Limit]);

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetRegister = dataSet;
        }
    }

    public class ApiReceivePresent : ApiBase
    {
        /// <summary>
        /// Holds object-valued input so that present_ids can be a list. This class overrides the
        /// object-valued SetHash, so dataObjSet stays unset.
        /// </summary>
        private Dictionary<string, object> dataSetRegister;

        protected override string EndPoint()
        {
            return "present/received";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("present_ids", dataSetRegister[Key.PresentIDs]);

            return hash;
        }

        public override void SetHash(Dictionary<string, object> dataSet)
        {
            dataSetRegister = dataSet;
        }
    }

    public class ApiPresentSend : ApiBase
    {
        protected override string EndPoint()
        {
            return "present/send";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // Reads the base dataSet through Key members; send_user_id, id and num must all be
            // present.
            hash.Add("send_user_id", dataSet[Key.SendUserID]);
            hash.Add("id", dataSet[Key.ID]);
            hash.Add("num", dataSet[Key.Num]);

            return hash;
        }
    }

    /**
     * NGWORD
     * */
    public class ApiNgWord : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/ngword";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // Needs word in the string-valued input.
            hash.Add("word", dataSet["word"]);
            return hash;
        }
    }

    public class ApiLoadingAnnounce : ApiBase 
    {
        protected override string EndPoint()
        {
            return "master/loading_announce";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    public class ApiLoadingAnnounceList : ApiBase
    {
        protected override string EndPoint()
        {
            return "master/loading_announce_list";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    public class ApiScoreRanking : ApiBase
    {
        protected override string EndPoint()
        {
            return "score/ranking";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    public class ApiFriendSearch : ApiBase
    {
        protected override string EndPoint()
        {
            return "friend/search";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // type, param and limit all come from the string-valued input and are posted as given.
            hash.Add("type",  dataSet["type"]);
            hash.Add("param", dataSet["param"]);
            hash.Add("limit", dataSet["limit"]);

            return hash;
        }
    }

    public class ApiFriendRequest : ApiBase
    {
        protected override string EndPoint()
        {
            return "friend/request";
        }

        protected override Hashtable PostData()
        {
            // user_ids is read from dataObjSet, so the caller must use the object-valued SetHash.
            // The value is posted without conversion, so it may be a list.
            Hashtable hash = new Hashtable();
            // フレンドIDｓ
            hash.Add("user_ids", dataObjSet["user_ids"]);

            return hash;
        }
    }

    public class ApiFriendInquiry : ApiBase
    {
        protected override string EndPoint()
        {
            return "friend/Inquiry";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    public class ApiFriendUpdate : ApiBase
    {
        protected override string EndPoint()
        {
            return "friend/update";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Both entries come from dataObjSet, so this class also needs the object-valued
            // SetHash.
            hash.Add("type", dataObjSet["type"]);
            hash.Add("user_ids", dataObjSet["user_ids"]);

            return hash;
        }
    }

    public class ApiTakeoverRalbenor : ApiBase
    {
        protected override string EndPoint()
        {
            return "takeover/ralbenor";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Sends only the device token of its own; the account identifiers travel in the common
            // ralbenor_id and uuid fields.
            hash.Add("device_token",       GetDeviceToken() );

            return hash;
        }
    }

    public class ApiInviteCode : ApiBase
    {

        protected override string EndPoint()
        {
            return "invite/code";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Needs code in the string-valued input.
            hash.Add("code",       dataSet["code"]);

            return hash;
        }
    }

    public class ApiGetPresent : ApiBase
    {

        protected override string EndPoint()
        {
            return "present/get_present";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Needs present_id in the string-valued input.
            hash.Add("present_id", dataSet["present_id"]);

            return hash;
        }
    }

    public class ApiUpdateHpByPresent : ApiBase
    {

        protected override string EndPoint()
        {
            return "present/get_hp_present";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Needs present_id, hp and last_heal_time in the string-valued input, each posted as
            // given.
            hash.Add("present_id", dataSet["present_id"]);
            hash.Add("hp", dataSet["hp"]);
            hash.Add("last_heal_time", dataSet["last_heal_time"]);

            return hash;
        }
    }

    public class ApiFriendDetail : ApiBase
    {

        protected override string EndPoint()
        {
            return "friend/detail";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // The body's player_id comes from dataSet and is separate from the player_id query
            // that SendUrl fills with GameData.appPlayerId.
            hash.Add("player_id", dataSet["player_id"]);

            return hash;
        }
    }

    public class ApiRename : ApiBase
    {

        protected override string EndPoint()
        {
            return "user/rename";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Needs nickname in the string-valued input.
            hash.Add("nickname", dataSet["nickname"]);

            return hash;
        }
    }

    public class ApiGetSupporterCondition : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/supporter_condition";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    public class ApiConsumeCoinSupporter : ApiBase
    {
        private Dictionary<string, string> dataSetCoin;

        protected override string EndPoint()
        {
            return "history/consume_coin_supporter";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Looks up id with a plain string, which equals Key.ID's text, from input kept in its
            // own field.
            hash.Add("id", dataSetCoin["id"]);                            //ＩＤ (user_coin_history.id)

            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetCoin = dataSet;
        }
    }

    public class ApiConsumeCoinMutate : ApiBase
    {
        protected override string EndPoint()
        {
            return "history/mutate";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // id is parsed to an int before posting, unlike the string ids sent by ApiConsumeCoin.
            // A non-numeric value throws FormatException.
            hash.Add("id", int.Parse( dataSet["id"] ));
            return hash;
        }
    }

    public class ApiDebugUpdate : ApiBase
    {
        protected override string EndPoint()
        {
            return "debug/update";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // ptn and params come from dataObjSet and are posted as objects.
            hash.Add("ptn", dataObjSet["ptn"]);
            hash.Add("params", dataObjSet["params"]);
            return hash;
        }
    }

    public class ApiGetBattleMission : ApiBase
    {
        /// <summary>
        /// Holds the string-valued input; only num is read from it.
        /// </summary>
        private Dictionary<string, string> battleNum;

        protected override string EndPoint()
        {
            return "battle/mission_get";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            hash.Add("num", battleNum["num"]);
            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            battleNum = dataSet;
        }
    }

    public class ApiBattleStart : ApiBase
    {
        protected override string EndPoint()
        {
            return "battle/start";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // host and guests are read as strings from the base dataSet.
            hash.Add("host", dataSet["host"]);
            hash.Add("guests", dataSet["guests"]);

            return hash;
        }
    }

    public class ApiBattlePartHistory : ApiBase
    {
        protected override string EndPoint()
        {
            return "battle/history";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // All five entries must be present. rank_data and point_data are passed as the strings
            // given.
            hash.Add("battle_id", dataSet["battle_id"]);
            hash.Add("round", dataSet["round"]);
            hash.Add("mission_id", dataSet["mission_id"]);
            hash.Add("rank_data", dataSet["rank_data"]);
            hash.Add("point_data", dataSet["point_data"]);

            return hash;
        }
    }

    public class ApiBattleFinalHistory : ApiBase
    {
        protected override string EndPoint()
        {
            return "battle/finish";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // Needs battle_id, rank_data and point_data, the same names as ApiBattlePartHistory
            // without round and mission_id.
            hash.Add("battle_id", dataSet["battle_id"]);
            hash.Add("rank_data", dataSet["rank_data"]);
            hash.Add("point_data", dataSet["point_data"]);

            return hash;
        }
    }

    public class ApiGarapon : ApiBase
    {

        protected override string EndPoint()
        {
            return "garapon/start";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    /// <summary>
    /// Uses the same id and num entries as ApiPresentSend, without a send_user_id.
    /// </summary>
    public class ApiPresentSendFriendAll : ApiBase
    {

        protected override string EndPoint()
        {
            return "present/send_friend_all";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            hash.Add("id", dataSet[Key.ID]);              //送るもののＩＤ
            hash.Add("num", dataSet[Key.Num]);             //数
            return hash;
        }
    }

	// エールシート関連
	public class ApiYellSeatRelease : ApiBase
	{
		protected override string EndPoint()
		{
			return "history/consume_coin_yell_seat";
		}

		protected override Hashtable PostData()
		{
			Hashtable hash = new Hashtable();
            // Logs the whole object-valued input through Util.PrintFAll before condition is read
            // from it.
            Util.PrintFAll(dataObjSet);
            hash.Add("condition", dataObjSet["condition"]);
            return hash;
        }
	}

	// エフェクトに利用するパラメータ取得
	public class ApiGetEffectParams : ApiBase
	{
		protected override string EndPoint()
		{
			return "user/get_effects";
		}

		protected override Hashtable PostData()
		{
			Hashtable hash = new Hashtable();

			// RUNから送信していないので0固定
			hash.Add("is_battle", 0);

			return hash;
		}
	}
	/// <summary>
	/// Shares the user/get_effects endpoint with ApiGetEffectParams and differs only in sending
	/// is_battle as 1 instead of 0.
	/// </summary>
	public class ApiGetBattleEffectParams : ApiBase
	{
		protected override string EndPoint()
		{
			return "user/get_effects";
		}

		protected override Hashtable PostData()
		{
			Hashtable hash = new Hashtable();

			hash.Add("is_battle", 1);

			return hash;
		}
	}
    /**
     * ポイントガチャプロフィール情報 
     * */
    public class ApiBargainCondition : ApiBase
    {
        protected override string EndPoint()
        {
            return "bargain/condition";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    /**
     * ポイントガチャプロフィール情報 
     * */
    public class ApiBargainCondition2 : ApiBase
    {
        /// <summary>
        /// Targets a different path from ApiBargainCondition and also posts the silver and gold box
        /// gacha ids.
        /// </summary>
        protected override string EndPoint()
        {
            return "bargain/condition2";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // ガチャＩＤ　販売期間限定以降はマスター参照しない
            Dictionary<string, string> data = GachaMaster.getEnableGachaData();
            // Only the silver and gold ids are sent here. They come from the same GachaMaster
            // source that ApiLoginCheck reads all five ids from.
            hash.Add("box_gacha_id_silver", data["box_gacha_id_silver"]);
            hash.Add("box_gacha_id_gold", data["box_gacha_id_gold"]);

            return hash;
        }
    }

    /**
     * ポイントガチャ実行
     * */
    public class ApiBargainGacha : ApiBase
    {
        protected override string EndPoint()
        {
            return "bargain/gacha";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            hash.Add("type", dataSet["type"]);

            // num is parsed to an int as in ApiGachaCoin, while type stays a string.
            int w = int.Parse(dataSet["num"]);
            hash.Add("num", w);

            return hash;
        }
    }

    /**
     * ポイントガチャスコア通信メッセージ 
     * */
    public class ApiBargainScoreMessage : ApiBase
    {
        protected override string EndPoint()
        {
            return "bargain/score_message";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    /* ガラポン商品リスト 情報 */
    public class ApiGaraponPrizeList : ApiBase
    {
        protected override string EndPoint()
        {
            return "garapon/prize";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Sends the local master version as text and nothing else of its own.
            hash.Add("master_version", GameData.masterData.GetMasterVersion().ToString());
            return hash;
        }
    }

    public class ApiRunDataUpdate : ApiBase
    {
        protected override string EndPoint()
        {
            return "run/data_update";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    //リグＩＤ　アイテム　ガチャで変更したら通信してほしい 
    public class ApiUserEquipUpdate : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/equip_update";
        }

        /// <summary>
        /// Builds every field from GameData.userData using indexer assignment, so defaults can be
        /// written first and overwritten later without a duplicate-key exception. Every value is
        /// posted as a string.
        /// </summary>
        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // 通常リグ
            hash["equip_card_id"] = GameData.userData.GetInt(Key.EquipCardID).ToString();
            hash["equip_character_id"] = GameData.userData.GetInt(Key.EquipCharacterID).ToString();

            // 変異リグ
            hash["mutate_card_id"] = GameData.userData.GetInt(Key.MutateCardID).ToString();

            // シート
            hash["yell_seat1_adult_id"] = "0";
            hash["yell_seat1_item_id"] = "0";
            hash["yell_seat2_adult_id"] = "0";
            hash["yell_seat2_item_id"] = "0";
            hash["yell_seat3_adult_id"] = "0";
            hash["yell_seat3_item_id"] = "0";
            // シート開放情報設定
            if (GameData.userData.HasKey(Api.Key.YellSeat1AdultId))
            {
                // Each seat field keeps its "0" default unless user data has the key, so a player
                // without seat data still sends all six names.
                hash["yell_seat1_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat1AdultId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat1ItemId))
            {
                hash["yell_seat1_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat1ItemId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat2AdultId))
            {
                hash["yell_seat2_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat2AdultId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat2ItemId))
            {
                hash["yell_seat2_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat2ItemId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat3AdultId))
            {
                hash["yell_seat3_adult_id"] = GameData.userData.GetInt(Api.Key.YellSeat3AdultId).ToString();
            }
            if (GameData.userData.HasKey(Api.Key.YellSeat3ItemId))
            {
                hash["yell_seat3_item_id"] = GameData.userData.GetInt(Api.Key.YellSeat3ItemId).ToString();
            }

            // 大人申請データ
            hash["adult_id_1"] = "0";
            hash["adult_item_id_1"] = "0";
            hash["adult_id_2"] = "0";
            hash["adult_item_id_2"] = "0";
            hash["adult_id_3"] = "0";
            hash["adult_item_id_3"] = "0";
            // All six adult fields start at "0". Only entries of the AdultCharacter list whose
            // equip value converts to 1 fill them, in list order.
            if (GameData.userData.HasKey(Api.Key.AdultCharacter))
            {
                List<Dictionary<string, object>> adultsData = GameData.userData.GetList(Api.Key.AdultCharacter);
                if (adultsData != null)
                {
                    // Every list entry must have an equip key, or the lookup throws
                    // KeyNotFoundException.
                    List<Dictionary<string, object>> equipAdult = adultsData.FindAll(d => ObjectExtensions.ToInt(d["equip"]) == 1);
                    if (equipAdult.Count > 0)
                    {
                        // index names the slot being filled. With four equipped entries, slots 1
                        // to 3 take the first three, and index reaches 4, which ends the loop.
                        // With one equipped entry, only slot 1 changes and slots 2 and 3 stay "0".
                        int index = 1;
                        foreach (var d in equipAdult)
                        {
                            // adult_id and item_id are converted with ToString, so each chosen
                            // entry must hold non-null values under both names.
                            hash[string.Format("adult_id_{0}", index)] = d["adult_id"].ToString();
                            hash[string.Format("adult_item_id_{0}", index)] = d["item_id"].ToString();
                            index += 1;
                            if (index > 3)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return hash;
        }
    }

    public class ApiGetPackageDeal : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/package_deal";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    /**
     * ガチャリストデータ
     * */
    public class ApiGachaData : ApiBase
    {
        protected override string EndPoint()
        {
            return "gacha/gacha_data";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // All four entries are required in the string-valued input and are posted as given.
            hash.Add("gacha_last_count_medal", dataSet["gacha_last_count_medal"]);
            hash.Add("gacha_last_count_coin", dataSet["gacha_last_count_coin"]);
            hash.Add("box_gacha_id_medal", dataSet["box_gacha_id_medal"]);
            hash.Add("box_gacha_id_coin", dataSet["box_gacha_id_coin"]);

            return hash;
        }
    }

    /**
     * ログインスタート
     * */
    public class ApiGetLoginStartData : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/get_login_strat_data";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Sends the device model, OS and SIM identifiers; no caller input is read.
            hash.Add("device_model", SystemInfo.deviceModel);           //端末モデル
            hash.Add("operating_system", SystemInfo.operatingSystem);   //オペレーティングシステム

            // SIM情報
            hash = SetSimInfo(hash);

            return hash;
        }
    }

    /**
     * 言語
     * */
    public class ApiLanguage : ApiBase
    {
        protected override string EndPoint()
        {
            return "language/get_language_data";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // country is the integer value of Language.Country.JP as a string, whatever language
            // the player chose. The chosen language goes in the common app_language field.
            hash.Add("country", ((int)Language.Country.JP).ToString());

            return hash;
        }
    }

    /**
     * バトルクーポンの状態
     * */
    public class ApiBattleCoupon : ApiBase
    {
        protected override string EndPoint()
        {
            return "master/battle_coupon";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    // プッシュ通知設定
    public class ApiPushStatus : ApiBase
    {
        protected override string EndPoint()
        {
            return "option/push_status";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // push_ok comes from the caller's string-valued input.
            hash.Add("push_ok", dataSet["push_ok"]);

            return hash;
        }
    }

    // メンテナンス状況
    public class ApiMaintenanceStatus : ApiBase
    {
        protected override string EndPoint()
        {
            return "maintenance/status";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Needs pattern in the string-valued input.
            hash.Add("pattern", dataSet["pattern"]);

            return hash;
        }
    }

    /**
     * ローカライズ辞書取得
     * */
    public class ApiLocalizeDictionary : ApiBase
    {
        protected override string EndPoint()
        {
            return "localize/dictionary";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /**
     * ユーザーID引き継ぎ・認証コード取得
     * */
    public class ApiGetAuthorizationCode : ApiBase
    {
        protected override string EndPoint()
        {
            return "option/get_authorization_code";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /**
     * ユーザーID引き継ぎ（認証コード送信）
     * */
    public class ApiEnterAuthorizationCode : ApiBase
    {
        protected override string EndPoint()
        {
            return "option/enter_authorization_code";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Needs auth_code in the string-valued input.
            hash.Add("auth_code", dataSet["auth_code"]);

            return hash;
        }
    }

    // ユーザーID引き継ぎ（端末入れ替え）
    public class ApiTransferUser : ApiBase
    {
        protected override string EndPoint()
        {
            return "option/transfer_user";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Combines the entered auth_code with this device's push token and SIM identifiers.
            hash.Add("auth_code", dataSet["auth_code"]);
            hash.Add("device_token", GetDeviceToken());

            hash = SetSimInfo(hash);

            return hash;
        }
    }

    /// <summary>
    /// 利用規約取得
    /// </summary>
    public class ApiLocalizeTerms : ApiBase
    {
        protected override string EndPoint()
        {
            return "localize/terms";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /// <summary>
    /// アンケート送信
    /// </summary>
    public class ApiResearchResponse : ApiBase
    {
        protected override string EndPoint()
        {
            return "research/response";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Copies every entry of dataObjSet under its own name. An entry named like a common
            // field, such as uuid, makes SendParams throw when it adds that name.
            foreach (KeyValuePair<string, object> d in dataObjSet)
            {
                hash.Add(d.Key, d.Value);
            }

            return hash;
        }
    }

    /// <summary>
    /// 動画リワード情報取得
    /// </summary>
    public class ApiVideoRewardInfo : ApiBase
    {
        protected override string EndPoint()
        {
            return "video/info";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    /// <summary>
    /// 動画リワード獲得
    /// </summary>
    public class ApiVideoRewardGet : ApiBase
    {
        protected override string EndPoint()
        {
            return "video/result";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            hash.Add("ad_type", dataSet["ad_type"]);
            // ads_available_result is optional and posted only when the caller supplied it, while
            // ad_type is required.
            if (dataSet.ContainsKey("ads_available_result")) {
                hash.Add("ads_available_result", dataSet["ads_available_result"]);
            }

            return hash;
        }
    }

    /// <summary>
    /// 走行中 動画リワード情報取得
    /// </summary>
    public class ApiRunVideoRewardInfo : ApiBase
    {
        protected override string EndPoint()
        {
            return "video/run_watch_info";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            hash.Add("is_extra_rewards", dataSet["is_extra_rewards"]);
            // is_extra_rewards is required, and ads_available_result is posted only when present,
            // as in ApiVideoRewardGet.
            if (dataSet.ContainsKey("ads_available_result")) {
                hash.Add("ads_available_result", dataSet["ads_available_result"]);
            }

            return hash;
        }
    }

    /// <summary>
    /// 走行中動画リワード獲得
    /// </summary>
    public class ApiRunVideoRewardGet : ApiBase
    {
        protected override string EndPoint()
        {
            return "video/run_watch_complete";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // ad_type and is_extra_rewards are both required here.
            hash.Add("ad_type", dataSet["ad_type"]);
            hash.Add("is_extra_rewards", dataSet["is_extra_rewards"]);

            return hash;
        }
    }

    public class ApiMutateKind : ApiBase
    {
        protected override string EndPoint()
        {
            return "history/mutate_kind";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // kind is parsed to an int; a non-numeric value throws FormatException.
            hash.Add("kind", int.Parse(dataSet["kind"]));
            return hash;
        }
    }

    /// <summary>
    /// ユーザーデータの日付チェック 0721
    /// </summary>
    public class ApiCheckOverDate : ApiBase
    {
        protected override string EndPoint()
        {
            return "user/check_over_date";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            return hash;
        }
    }

    /// <summary>
    /// ギャラクシーマスター情報
    /// </summary>
    public class ApiGalaxyMasters : ApiBase
    {
        protected override string EndPoint()
        {
            return "galaxy/masters";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }
    /// <summary>
    /// ギャラクシー詳細
    /// </summary>
    public class ApiGalaxyData : ApiBase
    {
        protected override string EndPoint()
        {
            return "galaxy/data";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /// <summary>
    /// ギャラクシースコア
    /// </summary>
    public class ApiGalaxyScoreRegister : ApiBase
    {
        private Dictionary<string, string> dataSetRegister;

        protected override string EndPoint()
        {
            return "galaxy/run_result";
        }

        protected override Hashtable PostData()
        {
            // Copies the caller's whole dictionary as ApiScoreRegister does, with the same rules
            // on null input and on names that clash with the common fields.
            Hashtable hash = new Hashtable(dataSetRegister);
            return hash;
        }

        public override void SetHash(Dictionary<string, string> dataSet)
        {
            dataSetRegister = dataSet;
        }
    }

    /// <summary>
    /// ギャラクシー エクストラ開放
    /// </summary>
    public class ApiGalaxyExtraClear : ApiBase
    {
        protected override string EndPoint()
        {
            return "galaxy/extra_clear";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /// <summary>
    /// ギャラクシー UFOポイント獲得通信
    /// </summary>
    public class ApiGalaxyUfoPoints : ApiBase
    {
        protected override string EndPoint()
        {
            return "galaxy/ufo_points";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    public class ApiResearchLog : ApiBase
    {
        protected override string EndPoint()
        {
            return "research/log";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // category and the three params are all required in the string-valued input.
            hash.Add("category", dataSet["category"]);
            hash.Add("param1", dataSet["param1"]);
            hash.Add("param2", dataSet["param2"]);
            hash.Add("param3", dataSet["param3"]);

            return hash;
        }
    }

    /**
     * API通信時間の送信 (api_name, msec)
     * */
    public class ApiElapsedTime : ApiBase
    {
        protected override string EndPoint()
        {
            return "research/elapsed_time";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // Both values are turned into strings with ToString, so a null value throws
            // NullReferenceException.
            hash.Add("api_name", dataObjSet["api_name"].ToString());
            hash.Add("msec", dataObjSet["msec"].ToString());
            return hash;
        }
    }

    /**
     * ガチャ統合　ガチャ実行開始リクエスト
     * */
    public class ApiSceneGachaStart : ApiBase
    {
        protected override string EndPoint()
        {
            return "scene/gacha/start";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /**
     * ガチャ統合　コインガチャ実行リクエスト
     * */
    public class ApiSceneGachaCoin : ApiBase
    {
        protected override string EndPoint()
        {
            return "scene/gacha/coin";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // All four values come from dataObjSet and are posted as objects. The coin, medal and
            // event requests send the same four names and differ only in endpoint.
            hash.Add("gachaId", dataObjSet["gachaId"]);
            hash.Add("gachaNum", dataObjSet["gachaNum"]);
            hash.Add("gachaType", dataObjSet["gachaType"]);
            hash.Add("gachaTypeExec", dataObjSet["gachaTypeExec"]);

            return hash;
        }
    }

    /**
     * ガチャ統合　メダルガチャ実行リクエスト
     * */
    public class ApiSceneGachaMedal : ApiBase
    {
        protected override string EndPoint()
        {
            return "scene/gacha/medal";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("gachaId", dataObjSet["gachaId"]);
            hash.Add("gachaNum", dataObjSet["gachaNum"]);
            hash.Add("gachaType", dataObjSet["gachaType"]);
            hash.Add("gachaTypeExec", dataObjSet["gachaTypeExec"]);

            return hash;
        }
    }

    /**
     * ガチャ統合　イベント交換実行リクエスト
     * */
    public class ApiSceneGachaEvent : ApiBase
    {
        protected override string EndPoint()
        {
            return "scene/gacha/event";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            hash.Add("gachaId", dataObjSet["gachaId"]);
            hash.Add("gachaNum", dataObjSet["gachaNum"]);
            hash.Add("gachaType", dataObjSet["gachaType"]);
            hash.Add("gachaTypeExec", dataObjSet["gachaTypeExec"]);

            return hash;
        }
    }

    /**
     * ガチャ統合　当たり情報リクエスト
     * */
    public class ApiSceneGachaPrize : ApiBase
    {
        protected override string EndPoint()
        {
            return "scene/gacha/prize";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            // Needs only gachaId, read from dataObjSet.
            hash.Add("gachaId", dataObjSet["gachaId"]);

            return hash;
        }
    }

    /**
     * ガチャ統合　履歴等ガチャ共通情報リクエスト
     * */
    public class ApiSceneGachaEnd : ApiBase
    {
        protected override string EndPoint()
        {
            return "scene/gacha/end";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();

            return hash;
        }
    }

    /**
     * レシート情報失敗送信
     * */
    public class ApiReceiptFailed : ApiBase
    {
        protected override string EndPoint()
        {
            return "receipt/item_buy_failed";
        }

        protected override Hashtable PostData()
        {
            Hashtable hash = new Hashtable();
            // status and product_id are both required in the string-valued input.
            hash.Add("status", dataSet["status"]);
            hash.Add("product_id", dataSet["product_id"]);
            return hash;
        }
    }

    /// <summary>
    /// Returns a new builder on every call, so requests share no instance state. Values without a
    /// case, namely ScoreRegister2, Login2, LoginCheck2 and UNKNOWN, fall through to null, which
    /// callers must handle.
    /// </summary>
    public static ApiBase Factory(RequestApi apiKey){
        switch(apiKey){
            case RequestApi.Register:                   return new ApiRegister();
            case RequestApi.Login:                      return new ApiLogin();
            case RequestApi.UserInfoGet:                return new ApiUserInfoGet();
            case RequestApi.UserInfoUpdate:             return new ApiUserInfoUpdate();
            case RequestApi.HistoryCoin:                return new ApiHistoryCoin();
            case RequestApi.HistoryMedal:               return new ApiHistoryMedal();
            case RequestApi.UserLoginBonus:             return new ApiUserLoginBonus();
            case RequestApi.UserLoginGet:               return new ApiUserLoginGet();
            case RequestApi.UserScore:                  return new ApiUserScore();
            case RequestApi.ScoreRegister:              return new ApiScoreRegister();
            case RequestApi.MasterServer:               return new ApiMasterServer();
            case RequestApi.UserReset:                  return new ApiUserReset();
            case RequestApi.GachaCoin:                  return new ApiGachaCoin();
            case RequestApi.GachaMedal:                 return new ApiGachaMedal();
            case RequestApi.ItemBuy:                    return new ApiItemBuy();
            case RequestApi.GetSupporterLevel:          return new ApiGetSupporterLevel();
            case RequestApi.GetPresentData:             return new ApiGetPresentData();
            case RequestApi.ReceivePresent:             return new ApiReceivePresent();
            case RequestApi.PresentSend:                return new ApiPresentSend();
            case RequestApi.NgWord:                     return new ApiNgWord();
            case RequestApi.LoadingAnnounce:            return new ApiLoadingAnnounce();
            case RequestApi.LoadingAnnounceList:        return new ApiLoadingAnnounceList();
            case RequestApi.ScoreRanking:               return new ApiScoreRanking();
            case RequestApi.FriendSearch:               return new ApiFriendSearch();
            case RequestApi.FriendRequest:              return new ApiFriendRequest();
            case RequestApi.FriendInquiry:              return new ApiFriendInquiry();
            case RequestApi.FriendUpdate:               return new ApiFriendUpdate();
            case RequestApi.TakeoverRalbenor:            return new ApiTakeoverRalbenor();
            case RequestApi.InviteCode:                 return new ApiInviteCode();
            case RequestApi.GetPresent:                 return new ApiGetPresent();
            case RequestApi.LoginCheck:                 return new ApiLoginCheck();
            case RequestApi.ConsumeCoin:                return new ApiConsumeCoin();
            case RequestApi.ConsumeMedal:               return new ApiConsumeMedal();
            case RequestApi.UserRunStart:               return new ApiUserRunStart();
            case RequestApi.FriendDetail:               return new ApiFriendDetail();
            case RequestApi.NoticeCheck:                return new ApiNoticeCheck();
            case RequestApi.GetMasterDataApart:         return new ApiGetMasterDataApart();
            case RequestApi.GetMasterVersion:           return new ApiGetMasterVersion();
            case RequestApi.Rename:                     return new ApiRename();
            case RequestApi.GetSupporterCondition:      return new ApiGetSupporterCondition();
            case RequestApi.ConsumeCoinSupporter:       return new ApiConsumeCoinSupporter();
            case RequestApi.BuyPackageDeal:             return new ApiBuyPackageDeal();
            case RequestApi.ConsumeCoinMutate:          return new ApiConsumeCoinMutate();
            case RequestApi.DebugUpdate:                return new ApiDebugUpdate();
            case RequestApi.GetBattleMission:           return new ApiGetBattleMission();
            case RequestApi.BattleStart:                return new ApiBattleStart();
            case RequestApi.BattlePartHistory:          return new ApiBattlePartHistory();
            case RequestApi.BattleFinalHistory:         return new ApiBattleFinalHistory();
            case RequestApi.Garapon:                    return new ApiGarapon();
            case RequestApi.PresentSendFriendAll:       return new ApiPresentSendFriendAll();
            case RequestApi.YellSeatRelease:            return new ApiYellSeatRelease();
            case RequestApi.GetEffectParams:            return new ApiGetEffectParams();
            case RequestApi.GetBattleEffectParams:      return new ApiGetBattleEffectParams();
            case RequestApi.BargainCondition:           return new ApiBargainCondition();
            case RequestApi.BargainCondition2:          return new ApiBargainCondition2();
            case RequestApi.BargainGacha:               return new ApiBargainGacha();
            case RequestApi.BargainScoreMessage:        return new ApiBargainScoreMessage();
            case RequestApi.GetGaraponPrizeList:        return new ApiGaraponPrizeList();
            case RequestApi.RunDataUpdate:              return new ApiRunDataUpdate();
            case RequestApi.UserEquipUpdate:            return new ApiUserEquipUpdate();
            case RequestApi.GetPackageDeal:             return new ApiGetPackageDeal();
            case RequestApi.GachaData:                  return new ApiGachaData();
            // LoginStart maps to ApiGetLoginStartData, whose class name does not follow the
            // RequestApi member's name.
            case RequestApi.LoginStart:                 return new ApiGetLoginStartData();
            case RequestApi.Language:                   return new ApiLanguage();
            case RequestApi.BattleCoupon:               return new ApiBattleCoupon();
            case RequestApi.PushStatus:                 return new ApiPushStatus();
            case RequestApi.MaintenanceStatus:          return new ApiMaintenanceStatus();
            case RequestApi.LocalizeDictionary:         return new ApiLocalizeDictionary();
            case RequestApi.GetAuthorizationCode:       return new ApiGetAuthorizationCode();
            case RequestApi.EnterAuthorizationCode:     return new ApiEnterAuthorizationCode();
            case RequestApi.TransferUser:               return new ApiTransferUser();
            case RequestApi.LocalizeTerms:              return new ApiLocalizeTerms();
            case RequestApi.ResearchResponse:           return new ApiResearchResponse();
            case RequestApi.VideoRewardInfo:            return new ApiVideoRewardInfo();
            case RequestApi.VideoRewardGet:             return new ApiVideoRewardGet();
            case RequestApi.RunVideoRewardInfo:         return new ApiRunVideoRewardInfo();
            case RequestApi.RunVideoRewardGet:          return new ApiRunVideoRewardGet();
            case RequestApi.MutateKind:                 return new ApiMutateKind();
            case RequestApi.CheckOverDate:              return new ApiCheckOverDate();
            case RequestApi.GalaxyMasters:              return new ApiGalaxyMasters();
            case RequestApi.GalaxyData:                 return new ApiGalaxyData();
            case RequestApi.GalaxyScoreRegister:        return new ApiGalaxyScoreRegister();
            case RequestApi.GalaxyExtraClear:           return new ApiGalaxyExtraClear();
            case RequestApi.GalaxyUfoPoints:            return new ApiGalaxyUfoPoints();
            case RequestApi.ResearchLog:                return new ApiResearchLog();
            case RequestApi.SceneGachaStart:            return new ApiSceneGachaStart();
            case RequestApi.SceneGachaEnd:              return new ApiSceneGachaEnd();
            case RequestApi.SceneGachaCoin:             return new ApiSceneGachaCoin();
            case RequestApi.SceneGachaMedal:            return new ApiSceneGachaMedal();
            case RequestApi.SceneGachaPrize:            return new ApiSceneGachaPrize();
            case RequestApi.SceneGachaEvent:            return new ApiSceneGachaEvent();
            case RequestApi.ReceiptFailed:              return new ApiReceiptFailed();
            case RequestApi.ElapsedTime:                return new ApiElapsedTime();
		}
        return null;
    }
}
