/*
 * Names the error topic for each server API call as a string constant, one per call, with no
 * fields, methods or state. Every value is "Error.API." followed by the member's own name, so
 * Error.Login holds "Error.API.Login". The member names match those in Request and Response, which
 * lets one call name pick its request, response and error topic from the three classes. Because
 * the members are const, their values are compiled into the code that reads them.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using GalmeNo.Topic.API;

namespace GalmeNo.Topic.API
{
    /// <summary>
    /// Only constants are declared, so members are read as Error.Name and an instance would carry
    /// no data.
    /// </summary>
    public class Error
    {
        /// <summary>
        /// ALL is the one value ending in ".*" instead of a call name; its text before the
        /// asterisk, "Error.API.", is the start of every other constant here, for example
        /// "Error.API.Login".
        /// </summary>
        public const string ALL = "Error.API.*";
        /// <summary>
        /// Some topics are prefixes of others: "Error.API.BargainCondition" is the start of
        /// "Error.API.BargainCondition2", so a starts-with test on the first would also accept the
        /// second, while an equality test keeps them apart.
        /// </summary>
        public const string BargainCondition = "Error.API.BargainCondition";
        public const string BargainCondition2 = "Error.API.BargainCondition2";
		public const string BargainGacha = "Error.API.BargainGacha";
		public const string BargainScoreMessage = "Error.API.BargainScoreMessage";
		public const string BattleCoupon = "Error.API.BattleCoupon";
		public const string BattleFinalHistory = "Error.API.BattleFinalHistory";
		public const string BattlePartHistory = "Error.API.BattlePartHistory";
		public const string BattleStart = "Error.API.BattleStart";
		public const string BuyPackageDeal = "Error.API.BuyPackageDeal";
		public const string CheckOverDate = "Error.API.CheckOverDate";
		/// <summary>
		/// ConsumeCoin is likewise the start of ConsumeCoinMutate and ConsumeCoinSupporter; the
		/// three are separate topics.
		/// </summary>
		public const string ConsumeCoin = "Error.API.ConsumeCoin";
		public const string ConsumeCoinMutate = "Error.API.ConsumeCoinMutate";
        public const string ConsumeCoinSupporter = "Error.API.ConsumeCoinSupporter";
		public const string ConsumeMedal = "Error.API.ConsumeMedal";
        public const string DebugUpdate = "Error.API.DebugUpdate";
		public const string EnterAuthorizationCode = "Error.API.EnterAuthorizationCode";
		public const string FriendDetail = "Error.API.FriendDetail";
		public const string FriendInquiry = "Error.API.FriendInquiry";
		public const string FriendRequest = "Error.API.FriendRequest";
		public const string FriendSearch = "Error.API.FriendSearch";
		public const string FriendUpdate = "Error.API.FriendUpdate";
		public const string GachaCoin = "Error.API.GachaCoin";
		public const string GachaData = "Error.API.GachaData";
		public const string GachaMedal = "Error.API.GachaMedal";
		public const string GalaxyData = "Error.API.GalaxyData";
		public const string GalaxyExtraClear = "Error.API.GalaxyExtraClear";
		public const string GalaxyMasters = "Error.API.GalaxyMasters";
		public const string GalaxyScoreRegister = "Error.API.GalaxyScoreRegister";
		public const string GalaxyUfoPoints = "Error.API.GalaxyUfoPoints";
		/// <summary>
		/// Garapon and GetGaraponPrizeList are separate topics, and neither value is a prefix of
		/// the other.
		/// </summary>
		public const string Garapon = "Error.API.Garapon";
		public const string GetAuthorizationCode = "Error.API.GetAuthorizationCode";
        public const string GetBattleEffectParams = "Error.API.GetBattleEffectParams";
        public const string GetBattleMission = "Error.API.GetBattleMission";
        public const string GetCoinAddition = "Error.API.GetCoinAddition";
		public const string GetEffectParams = "Error.API.GetEffectParams";
		public const string GetGaraponPrizeList = "Error.API.GetGaraponPrizeList";
		public const string GetMasterDataApart = "Error.API.GetMasterDataApart";
		public const string GetMasterVersion = "Error.API.GetMasterVersion";
		public const string GetPackageDeal = "Error.API.GetPackageDeal";
        /// <summary>
        /// GetPresent is the start of GetPresentData, and ReceivePresent and PresentSend below are
        /// further distinct present topics.
        /// </summary>
        public const string GetPresent = "Error.API.GetPresent";
		public const string GetPresentData = "Error.API.GetPresentData";
		public const string GetSupporterCondition = "Error.API.GetSupporterCondition";
		public const string GetSupporterLevel = "Error.API.GetSupporterLevel";

		/// <summary>
		/// Blank lines split the members into rough alphabetical groups; declaration order has no
		/// effect on any value, so a new call can be added anywhere as long as its name and string
		/// stay paired.
		/// </summary>
		public const string HistoryCoin = "Error.API.HistoryCoin";
		public const string HistoryMedal = "Error.API.HistoryMedal";
        public const string InviteCode = "Error.API.InviteCode";
        public const string ItemBuy = "Error.API.ItemBuy";

        public const string Language = "Error.API.Language";
		/// <summary>
		/// LoadingAnnounce is the start of LoadingAnnounceList, and Login below is the start of
		/// both LoginCheck and LoginStart.
		/// </summary>
		public const string LoadingAnnounce = "Error.API.LoadingAnnounce";
		public const string LoadingAnnounceList = "Error.API.LoadingAnnounceList";
        public const string LocalizeDictionary = "Error.API.LocalizeDictionary";
        public const string LocalizeTerms = "Error.API.LocalizeTerms";
		public const string Login = "Error.API.Login";
		public const string LoginCheck = "Error.API.LoginCheck";
		public const string LoginStart = "Error.API.LoginStart";

		public const string MaintenanceStatus = "Error.API.MaintenanceStatus";
		public const string MasterServer = "Error.API.MasterServer";
		public const string MutateKind = "Error.API.MutateKind";

		public const string NgWord = "Error.API.NgWord";
		public const string NoticeCheck = "Error.API.NoticeCheck";

		/// <summary>
		/// PresentSend is the start of PresentSendFriendAll.
		/// </summary>
		public const string PresentSend = "Error.API.PresentSend";
		public const string PresentSendFriendAll = "Error.API.PresentSendFriendAll";
		public const string PushStatus = "Error.API.PushStatus";

		public const string ReceivePresent = "Error.API.ReceivePresent";
		public const string Register = "Error.API.Register";
        public const string Rename = "Error.API.Rename";
        public const string ResearchLog = "Error.API.ResearchLog";
		public const string ResearchResponse = "Error.API.ResearchResponse";
		public const string RunDataUpdate = "Error.API.RunDataUpdate";
		/// <summary>
		/// RunVideoRewardGet and RunVideoRewardInfo are distinct from VideoRewardGet and
		/// VideoRewardInfo further down; the leading Run keeps the strings unequal.
		/// </summary>
		public const string RunVideoRewardGet = "Error.API.RunVideoRewardGet";
		public const string RunVideoRewardInfo = "Error.API.RunVideoRewardInfo";

        /// <summary>
        /// Five SceneGacha topics follow; each value still ends with the full member name, so
        /// SceneGachaStart and SceneGachaEnd never collide.
        /// </summary>
        public const string SceneGachaEnd = "Error.API.SceneGachaEnd";
		public const string SceneGachaPrize = "Error.API.SceneGachaPrize";
		public const string SceneGachaRate = "Error.API.SceneGachaRate";
		public const string SceneGachaStart = "Error.API.SceneGachaStart";
		public const string SceneGachaTypeExec = "Error.API.SceneGachaTypeExec";
		public const string SceneMarathonStart = "Error.API.SceneMarathonStart";
		public const string SceneMarathonEnd = "Error.API.SceneMarathonEnd";

		public const string ScoreRanking = "Error.API.ScoreRanking";
		public const string ScoreRegister = "Error.API.ScoreRegister";
		public const string TakeoverRalbenor = "Error.API.TakeoverRalbenor";
		public const string TransferUser = "Error.API.TransferUser";
        /// <summary>
        /// Terms is the start of TermsResult, but LocalizeTerms above begins differently and does
        /// not share that prefix.
        /// </summary>
        public const string Terms = "Error.API.Terms";
        public const string TermsResult = "Error.API.TermsResult";
		public const string UpdateHpByPresent = "Error.API.UpdateHpByPresent";
		public const string UserEquipUpdate = "Error.API.UserEquipUpdate";
		public const string UserInfoGet = "Error.API.UserInfoGet";
		public const string UserInfoUpdate = "Error.API.UserInfoUpdate";
		public const string UserLoginBonus = "Error.API.UserLoginBonus";
		public const string UserLoginGet = "Error.API.UserLoginGet";
		public const string UserReset = "Error.API.UserReset";
		public const string UserRunStart = "Error.API.UserRunStart";
		public const string UserScore = "Error.API.UserScore";
		public const string VideoRewardGet = "Error.API.VideoRewardGet";
		public const string VideoRewardInfo = "Error.API.VideoRewardInfo";
		public const string VideoRewardStart = "Error.API.VideoRewardStart";

		/// <summary>
		/// YellSeatRelease closes the alphabetical run; the LegalInfo constant after it follows the
		/// same prefix-plus-name form.
		/// </summary>
		public const string YellSeatRelease = "Error.API.YellSeatRelease";

        // 特定商取引
        public const string LegalInfo = "Error.API.LegalInfo";
	}

}
