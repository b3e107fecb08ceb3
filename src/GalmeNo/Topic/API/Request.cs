/*
 * Names the request topic for each server API call as a string constant, with no state or
 * behavior. Each value is "Request." and the member name, without the ".API" segment that the
 * Error topics carry, so Request.Login holds "Request.Login" while the matching error topic is
 * "Error.API.Login". Member names line up with those in Error and Response, so a call's name
 * selects its request topic here and its other topics there. As const fields, the values are fixed
 * when the reading code is compiled.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using GalmeNo.Topic.API;

namespace GalmeNo.Topic.API
{
    /// <summary>
    /// Nothing but constants lives here; read them as Request.Name without creating an instance.
    /// </summary>
    public class Request
    {
        /// <summary>
        /// ALL ends in ".*" where the others end in a call name; "Request." before the asterisk
        /// begins every other value in the class.
        /// </summary>
        public const string ALL = "Request.*";
        public const string BargainCondition = "Request.BargainCondition";
        public const string BargainCondition2 = "Request.BargainCondition2";
		public const string BargainGacha = "Request.BargainGacha";
		public const string BargainScoreMessage = "Request.BargainScoreMessage";
		public const string BattleCoupon = "Request.BattleCoupon";
		public const string BattleFinalHistory = "Request.BattleFinalHistory";
        /// <summary>
        /// BattleFinalHistory and BattlePartHistory differ only in the word before History, so
        /// copying one line to add the other must change both the name and the string.
        /// </summary>
        public const string BattlePartHistory = "Request.BattlePartHistory";
		public const string BattleStart = "Request.BattleStart";
		public const string BuyPackageDeal = "Request.BuyPackageDeal";
		public const string CheckOverDate = "Request.CheckOverDate";
		/// <summary>
		/// Request.ConsumeCoin is the start of Request.ConsumeCoinMutate and
		/// Request.ConsumeCoinSupporter; only an exact comparison tells the three apart.
		/// </summary>
		public const string ConsumeCoin = "Request.ConsumeCoin";
		public const string ConsumeCoinMutate = "Request.ConsumeCoinMutate";
		public const string ConsumeCoinSupporter = "Request.ConsumeCoinSupporter";
		public const string ConsumeMedal = "Request.ConsumeMedal";
        public const string DebugUpdate = "Request.DebugUpdate";
		public const string EnterAuthorizationCode = "Request.EnterAuthorizationCode";
		public const string FriendDetail = "Request.FriendDetail";
		public const string FriendInquiry = "Request.FriendInquiry";
		public const string FriendRequest = "Request.FriendRequest";
		public const string FriendSearch = "Request.FriendSearch";
		public const string FriendUpdate = "Request.FriendUpdate";
		public const string GachaCoin = "Request.GachaCoin";
		public const string GachaData = "Request.GachaData";
		public const string GachaMedal = "Request.GachaMedal";
		public const string GalaxyData = "Request.GalaxyData";
		public const string GalaxyExtraClear = "Request.GalaxyExtraClear";
        public const string GalaxyMasters = "Request.GalaxyMasters";
		public const string GalaxyScoreRegister = "Request.GalaxyScoreRegister";
		public const string GalaxyUfoPoints = "Request.GalaxyUfoPoints";
		public const string Garapon = "Request.Garapon";
		/// <summary>
		/// GetAuthorizationCode and EnterAuthorizationCode above are two different topics that
		/// share the AuthorizationCode ending, not the start.
		/// </summary>
		public const string GetAuthorizationCode = "Request.GetAuthorizationCode";
		public const string GetBattleEffectParams = "Request.GetBattleEffectParams";
		public const string GetBattleMission = "Request.GetBattleMission";
		public const string GetCoinAddition = "Request.GetCoinAddition";
		public const string GetEffectParams = "Request.GetEffectParams";
		public const string GetGaraponPrizeList = "Request.GetGaraponPrizeList";
		public const string GetMasterDataApart = "Request.GetMasterDataApart";
		public const string GetMasterVersion = "Request.GetMasterVersion";
		public const string GetPackageDeal = "Request.GetPackageDeal";
        /// <summary>
        /// GetPresent is the start of GetPresentData, so a starts-with test on the first value
        /// would accept both.
        /// </summary>
        public const string GetPresent = "Request.GetPresent";
		public const string GetPresentData = "Request.GetPresentData";
		public const string GetSupporterCondition = "Request.GetSupporterCondition";
		public const string GetSupporterLevel = "Request.GetSupporterLevel";

		public const string HistoryCoin = "Request.HistoryCoin";
		public const string HistoryMedal = "Request.HistoryMedal";
        public const string InviteCode = "Request.InviteCode";
        public const string ItemBuy = "Request.ItemBuy";

        public const string Language = "Request.Language";
		public const string LoadingAnnounce = "Request.LoadingAnnounce";
		public const string LoadingAnnounceList = "Request.LoadingAnnounceList";
        public const string LocalizeDictionary = "Request.LocalizeDictionary";
        public const string LocalizeTerms = "Request.LocalizeTerms";
		/// <summary>
		/// Login is the start of LoginCheck and LoginStart, just as LoadingAnnounce is the start of
		/// LoadingAnnounceList.
		/// </summary>
		public const string Login = "Request.Login";
		public const string LoginCheck = "Request.LoginCheck";
		public const string LoginStart = "Request.LoginStart";

		public const string MaintenanceStatus = "Request.MaintenanceStatus";
		public const string MasterServer = "Request.MasterServer";
		public const string MutateKind = "Request.MutateKind";

		public const string NgWord = "Request.NgWord";
		public const string NoticeCheck = "Request.NoticeCheck";

		/// <summary>
		/// PresentSend is the start of PresentSendFriendAll.
		/// </summary>
		public const string PresentSend = "Request.PresentSend";
		public const string PresentSendFriendAll = "Request.PresentSendFriendAll";
		public const string PushStatus = "Request.PushStatus";

		public const string ReceivePresent = "Request.ReceivePresent";
		public const string Register = "Request.Register";
        public const string Rename = "Request.Rename";
        /// <summary>
        /// ResearchLog and ResearchResponse also exist in RequestOnly with the "RequestOnly."
        /// prefix, so "Request.ResearchLog" and "RequestOnly.ResearchLog" are two different
        /// strings.
        /// </summary>
        public const string ResearchLog = "Request.ResearchLog";
        public const string ResearchResponse = "Request.ResearchResponse";
        public const string RunDataUpdate = "Request.RunDataUpdate";
		public const string RunVideoRewardGet = "Request.RunVideoRewardGet";
		public const string RunVideoRewardInfo = "Request.RunVideoRewardInfo";

        /// <summary>
        /// Several SceneGacha and SceneMarathon topics differ only in their last word, such as
        /// Start or End, and each one is its own string.
        /// </summary>
        public const string SceneGachaEnd = "Request.SceneGachaEnd";
		public const string SceneGachaPrize = "Request.SceneGachaPrize";
		public const string SceneGachaRate = "Request.SceneGachaRate";
		public const string SceneGachaStart = "Request.SceneGachaStart";
		public const string SceneGachaTypeExec = "Request.SceneGachaTypeExec";
		public const string SceneMarathonStart = "Request.SceneMarathonStart";
		public const string SceneMarathonEnd = "Request.SceneMarathonEnd";

		public const string ScoreRanking = "Request.ScoreRanking";
		public const string ScoreRegister = "Request.ScoreRegister";
		public const string TakeoverRalbenor = "Request.TakeoverRalbenor";
		public const string TransferUser = "Request.TransferUser";
        /// <summary>
        /// Terms is the start of TermsResult.
        /// </summary>
        public const string Terms = "Request.Terms";
        public const string TermsResult = "Request.TermsResult";
		public const string UpdateHpByPresent = "Request.UpdateHpByPresent";
		public const string UserEquipUpdate = "Request.UserEquipUpdate";
		public const string UserInfoGet = "Request.UserInfoGet";
		public const string UserInfoUpdate = "Request.UserInfoUpdate";
		public const string UserLoginBonus = "Request.UserLoginBonus";
		public const string UserLoginGet = "Request.UserLoginGet";
		public const string UserReset = "Request.UserReset";
		public const string UserRunStart = "Request.UserRunStart";
		public const string UserScore = "Request.UserScore";
		/// <summary>
		/// VideoRewardGet, VideoRewardInfo and VideoRewardStart differ from the RunVideoReward
		/// topics by the missing Run, which keeps them unequal.
		/// </summary>
		public const string VideoRewardGet = "Request.VideoRewardGet";
		public const string VideoRewardInfo = "Request.VideoRewardInfo";
		public const string VideoRewardStart = "Request.VideoRewardStart";

		/// <summary>
		/// Like each member above, YellSeatRelease and the LegalInfo constant after it keep the
		/// "Request." prefix.
		/// </summary>
		public const string YellSeatRelease = "Request.YellSeatRelease";

        // 特定商取引
        public const string LegalInfo = "Request.LegalInfo";
	}
}
