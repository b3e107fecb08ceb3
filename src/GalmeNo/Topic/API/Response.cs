/*
 * Names the response topic for each server API call as a string constant, holding no state. Every
 * value starts with the literal prefix "Respose." and ends in the member name, so Response.Login
 * holds "Respose.Login", not "Response.Login". The member names match Error and Request, so one
 * call name picks its topic in each class. Since the members are const, code that compares against
 * them gets the exact spelling, while a topic typed by hand elsewhere must copy that spelling to
 * compare equal.
 */
using UnityEngine;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using GalmeNo.Topic.API;

namespace GalmeNo.Topic.API
{
    /// <summary>
    /// Only constants are declared; members are read as Response.Name and no instance is needed.
    /// </summary>
    public class Response
    {
        /// <summary>
        /// ALL is "Respose.*": the part before the asterisk, "Respose.", starts every other value
        /// here, e.g. "Respose.BattleStart".
        /// </summary>
        public const string ALL = "Respose.*";
        public const string BargainCondition = "Respose.BargainCondition";
        /// <summary>
        /// BargainCondition is the start of BargainCondition2, so the two are told apart only by an
        /// exact comparison.
        /// </summary>
        public const string BargainCondition2 = "Respose.BargainCondition2";
		public const string BargainGacha = "Respose.BargainGacha";
		public const string BargainScoreMessage = "Respose.BargainScoreMessage";
		public const string BattleCoupon = "Respose.BattleCoupon";
		public const string BattleFinalHistory = "Respose.BattleFinalHistory";
		public const string BattlePartHistory = "Respose.BattlePartHistory";

        /// <summary>
        /// The blank line above carries no meaning; BattleStart follows the same prefix-plus-name
        /// form as its neighbors.
        /// </summary>
        public const string BattleStart = "Respose.BattleStart";
		public const string BuyPackageDeal = "Respose.BuyPackageDeal";
		public const string CheckOverDate = "Respose.CheckOverDate";
		/// <summary>
		/// ConsumeCoin begins the values of ConsumeCoinMutate and ConsumeCoinSupporter as well.
		/// </summary>
		public const string ConsumeCoin = "Respose.ConsumeCoin";
		public const string ConsumeCoinMutate = "Respose.ConsumeCoinMutate";
		public const string ConsumeCoinSupporter = "Respose.ConsumeCoinSupporter";
		public const string ConsumeMedal = "Respose.ConsumeMedal";
        public const string DebugUpdate = "Respose.DebugUpdate";
		public const string EnterAuthorizationCode = "Respose.EnterAuthorizationCode";
		public const string FriendDetail = "Respose.FriendDetail";
		public const string FriendInquiry = "Respose.FriendInquiry";
		public const string FriendRequest = "Respose.FriendRequest";
		public const string FriendSearch = "Respose.FriendSearch";
		public const string FriendUpdate = "Respose.FriendUpdate";
		public const string GachaCoin = "Respose.GachaCoin";
		public const string GachaData = "Respose.GachaData";
		public const string GachaMedal = "Respose.GachaMedal";
		public const string GalaxyData = "Respose.GalaxyData";
		public const string GalaxyExtraClear = "Respose.GalaxyExtraClear";
		public const string GalaxyMasters = "Respose.GalaxyMasters";
		public const string GalaxyScoreRegister = "Respose.GalaxyScoreRegister";
		public const string GalaxyUfoPoints = "Respose.GalaxyUfoPoints";
		/// <summary>
		/// Garapon and GetGaraponPrizeList share a word, but neither value is a prefix of the
		/// other.
		/// </summary>
		public const string Garapon = "Respose.Garapon";
		public const string GetAuthorizationCode = "Respose.GetAuthorizationCode";
        public const string GetBattleEffectParams = "Respose.GetBattleEffectParams";
        public const string GetBattleMission = "Respose.GetBattleMission";
        public const string GetCoinAddition = "Respose.GetCoinAddition";
		public const string GetEffectParams = "Respose.GetEffectParams";
		public const string GetGaraponPrizeList = "Respose.GetGaraponPrizeList";
		public const string GetMasterDataApart = "Respose.GetMasterDataApart";
		public const string GetMasterVersion = "Respose.GetMasterVersion";
		public const string GetPackageDeal = "Respose.GetPackageDeal";
        /// <summary>
        /// GetPresent is the start of GetPresentData.
        /// </summary>
        public const string GetPresent = "Respose.GetPresent";
		public const string GetPresentData = "Respose.GetPresentData";
		public const string GetSupporterCondition = "Respose.GetSupporterCondition";
		public const string GetSupporterLevel = "Respose.GetSupporterLevel";

		public const string HistoryCoin = "Respose.HistoryCoin";
		public const string HistoryMedal = "Respose.HistoryMedal";
        public const string InviteCode = "Respose.InviteCode";
        public const string ItemBuy = "Respose.ItemBuy";

        public const string Language = "Respose.Language";
		public const string LoadingAnnounce = "Respose.LoadingAnnounce";
		public const string LoadingAnnounceList = "Respose.LoadingAnnounceList";
        public const string LocalizeDictionary = "Respose.LocalizeDictionary";
        public const string LocalizeTerms = "Respose.LocalizeTerms";
		/// <summary>
		/// Login is the start of LoginCheck and LoginStart; LoadingAnnounce above is likewise the
		/// start of LoadingAnnounceList.
		/// </summary>
		public const string Login = "Respose.Login";
		public const string LoginCheck = "Respose.LoginCheck";
		public const string LoginStart = "Respose.LoginStart";

		public const string MaintenanceStatus = "Respose.MaintenanceStatus";
		public const string MasterServer = "Respose.MasterServer";
		public const string MutateKind = "Respose.MutateKind";

		public const string NgWord = "Respose.NgWord";
		public const string NoticeCheck = "Respose.NoticeCheck";

		/// <summary>
		/// PresentSend is the start of PresentSendFriendAll.
		/// </summary>
		public const string PresentSend = "Respose.PresentSend";
		public const string PresentSendFriendAll = "Respose.PresentSendFriendAll";
		public const string PushStatus = "Respose.PushStatus";

		public const string ReceivePresent = "Respose.ReceivePresent";
		public const string Register = "Respose.Register";
        public const string Rename = "Respose.Rename";
        /// <summary>
        /// ResearchLog and ResearchResponse exist here with the "Respose." prefix, in Request, and
        /// in RequestOnly; the three prefixes make three different strings per name.
        /// </summary>
        public const string ResearchLog = "Respose.ResearchLog";
        public const string ResearchResponse = "Respose.ResearchResponse";
        public const string RunDataUpdate = "Respose.RunDataUpdate";
		/// <summary>
		/// The RunVideoReward topics differ from VideoRewardGet, VideoRewardInfo and
		/// VideoRewardStart below only by the leading Run.
		/// </summary>
		public const string RunVideoRewardGet = "Respose.RunVideoRewardGet";
		public const string RunVideoRewardInfo = "Respose.RunVideoRewardInfo";

        /// <summary>
        /// SceneGacha and SceneMarathon topics differ only in the final word, such as Start, End or
        /// Prize.
        /// </summary>
        public const string SceneGachaEnd = "Respose.SceneGachaEnd";
		public const string SceneGachaPrize = "Respose.SceneGachaPrize";
		public const string SceneGachaRate = "Respose.SceneGachaRate";
		public const string SceneGachaStart = "Respose.SceneGachaStart";
		public const string SceneGachaTypeExec = "Respose.SceneGachaTypeExec";
		public const string SceneMarathonStart = "Respose.SceneMarathonStart";
		public const string SceneMarathonEnd = "Respose.SceneMarathonEnd";

		public const string ScoreRanking = "Respose.ScoreRanking";
		public const string ScoreRegister = "Respose.ScoreRegister";
		public const string TakeoverRalbenor = "Respose.TakeoverRalbenor";
		public const string TransferUser = "Respose.TransferUser";
        /// <summary>
        /// Terms is the start of TermsResult, while LocalizeTerms above does not begin with
        /// "Respose.Terms".
        /// </summary>
        public const string Terms = "Respose.Terms";
        public const string TermsResult = "Respose.TermsResult";
		public const string UpdateHpByPresent = "Respose.UpdateHpByPresent";
		public const string UserEquipUpdate = "Respose.UserEquipUpdate";
		public const string UserInfoGet = "Respose.UserInfoGet";
		public const string UserInfoUpdate = "Respose.UserInfoUpdate";
		public const string UserLoginBonus = "Respose.UserLoginBonus";
		public const string UserLoginGet = "Respose.UserLoginGet";
		public const string UserReset = "Respose.UserReset";
		public const string UserRunStart = "Respose.UserRunStart";
		public const string UserScore = "Respose.UserScore";
		public const string VideoRewardGet = "Respose.VideoRewardGet";
		public const string VideoRewardInfo = "Respose.VideoRewardInfo";
		public const string VideoRewardStart = "Respose.VideoRewardStart";

		/// <summary>
		/// YellSeatRelease and the LegalInfo constant after it keep the same "Respose." prefix as
		/// every member above.
		/// </summary>
		public const string YellSeatRelease = "Respose.YellSeatRelease";

        // 特定商取引
        public const string LegalInfo = "Respose.LegalInfo";
    }

}
