/*
 * Maps a request topic string to a new instance of the API.Base subclass that handles it, passing
 * the caller's data dictionary to that instance's constructor. Create is static, so no APIFactory
 * instance is needed to call it. For the classes shown, each "Request." case matches the
 * requestTopic that the created class returns; for example, "Request.TermsResult" creates
 * TermsResult. Two "RequestOnly." topics reuse classes that also have "Request." cases.
 */
using System.Collections.Generic;
using GalmeNo.Internal.API;

namespace GalmeNo.Internal
{
    public class APIFactory
    {
        static Dictionary<string, int> campaignTypes;

        /// <summary>
        /// The constructor does nothing, and Create reads no instance state.
        /// </summary>
        public APIFactory ()
        {
            
        }

        /// <summary>
        /// Builds a new object on every call, so two calls with the same topic never share an
        /// instance. The data dictionary reference is passed straight to the constructor. Matching
        /// is exact and case-sensitive, so "request.Login", or a topic with trailing spaces,
        /// matches no case.
        /// </summary>
        public static API.Base Create(string topic, Dictionary<string, object> data)
        {
			// To add a request type, give it a case here whose string equals the topic callers
			// pass. A type without a case can never be created through this method.
			switch (topic)
			{
				// Case order has no meaning. C# rejects duplicate case labels, so each topic
				// string maps to exactly one class, and the list can be reordered freely.
				case "Request.BargainCondition":		return new BargainCondition(data);
				case "Request.BargainCondition2":		return new BargainCondition2(data);
				case "Request.BargainGacha":			return new BargainGacha(data);
				case "Request.BargainScoreMessage":		return new BargainScoreMessage(data);
				case "Request.BattleCoupon":			return new BattleCoupon(data);
				case "Request.BattleFinalHistory":		return new BattleFinalHistory(data);
				case "Request.BattlePartHistory":		return new BattlePartHistory(data);
				case "Request.BattleStart":				return new BattleStart(data);
				case "Request.BuyPackageDeal":			return new BuyPackageDeal(data);
				case "Request.CheckOverDate":			return new CheckOverDate(data);
				case "Request.ConsumeCoin":				return new ConsumeCoin(data);
				case "Request.ConsumeCoinMutate":		return new ConsumeCoinMutate(data);
				case "Request.ConsumeCoinSupporter":	return new ConsumeCoinSupporter(data);
				case "Request.ConsumeMedal":			return new ConsumeMedal(data);
				case "Request.DebugUpdate":				return new DebugUpdate(data);
				case "Request.EnterAuthorizationCode":	return new EnterAuthorizationCode(data);
				// The API. prefix on FriendDetail, GalaxyData, Language, Rename and Terms names
				// the class in the GalmeNo.Internal.API namespace explicitly instead of relying on
				// the using directive.
				case "Request.FriendDetail":			return new API.FriendDetail(data);
				case "Request.FriendInquiry":			return new FriendInquiry(data);
				case "Request.FriendRequest":			return new FriendRequest(data);
				case "Request.FriendSearch":			return new FriendSearch(data);
				case "Request.FriendUpdate":			return new FriendUpdate(data);
				case "Request.GachaCoin":				return new GachaCoin(data);
				case "Request.GachaData":				return new GachaData(data);
				case "Request.GachaMedal":				return new GachaMedal(data);
				case "Request.GalaxyData":				return new API.GalaxyData(data);
				case "Request.GalaxyExtraClear":		return new GalaxyExtraClear(data);
				case "Request.GalaxyMasters":			return new GalaxyMasters(data);
				case "Request.GalaxyScoreRegister":		return new GalaxyScoreRegister(data);
				case "Request.GalaxyUfoPoints":			return new GalaxyUfoPoints(data);
				case "Request.Garapon":					return new Garapon(data);
				case "Request.GetAuthorizationCode":	return new GetAuthorizationCode(data);
				case "Request.GetBattleEffectParams":	return new GetBattleEffectParams(data);
				case "Request.GetBattleMission":		return new GetBattleMission(data);
				case "Request.GetCoinAddition":			return new GetCoinAddition(data);
				case "Request.GetEffectParams":			return new GetEffectParams(data);
				case "Request.GetGaraponPrizeList":		return new GetGaraponPrizeList(data);
				case "Request.GetMasterDataApart":		return new GetMasterDataApart(data);
				case "Request.GetMasterVersion":		return new GetMasterVersion(data);
				case "Request.GetPackageDeal":			return new GetPackageDeal(data);
				case "Request.GetPresent":				return new GetPresent(data);
				case "Request.GetPresentData":			return new GetPresentData(data);
				case "Request.GetSupporterCondition":	return new GetSupporterCondition(data);
				case "Request.GetSupporterLevel":		return new GetSupporterLevel(data);
				case "Request.HistoryCoin":				return new HistoryCoin(data);
				case "Request.HistoryMedal":			return new HistoryMedal(data);
				case "Request.InviteCode":				return new InviteCode(data);
				case "Request.ItemBuy":					return new ItemBuy(data);
				case "Request.Language":				return new API.Language(data);
				case "Request.LoadingAnnounce":			return new LoadingAnnounce(data);
				case "Request.LoadingAnnounceList":		return new LoadingAnnounceList(data);
				case "Request.LocalizeDictionary":		return new LocalizeDictionary(data);
				case "Request.LocalizeTerms":			return new LocalizeTerms(data);
				// Login, LoginCheck and LoginStart are separate cases. A switch compares whole
				// strings, so a topic never lands in a case whose name it only starts with.
				case "Request.Login":					return new Login(data);
				case "Request.LoginCheck":				return new LoginCheck(data);
				case "Request.LoginStart":				return new LoginStart(data);
				case "Request.MaintenanceStatus":		return new MaintenanceStatus(data);
				case "Request.MasterServer":			return new MasterServer(data);
				case "Request.MutateKind":				return new MutateKind(data);
				case "Request.NgWord":					return new NgWord(data);
				case "Request.NoticeCheck":				return new NoticeCheck(data);
				case "Request.PresentSend":				return new PresentSend(data);
				case "Request.PresentSendFriendAll":	return new PresentSendFriendAll(data);
				case "Request.PushStatus":				return new PushStatus(data);
				case "Request.ReceivePresent":			return new ReceivePresent(data);
				case "Request.Register":				return new Register(data);
				case "Request.Rename":					return new API.Rename(data);
				case "Request.ResearchLog":				return new ResearchLog(data);
				case "Request.ResearchResponse":		return new ResearchResponse(data);
				case "Request.RunDataUpdate":			return new RunDataUpdate(data);
				case "Request.RunVideoRewardGet":		return new RunVideoRewardGet(data);
				case "Request.RunVideoRewardInfo":		return new RunVideoRewardInfo(data);
				case "Request.ScoreRanking":			return new ScoreRanking(data);
				case "Request.ScoreRegister":			return new ScoreRegister(data);
				case "Request.SceneGachaPrize":			return new SceneGachaPrize(data);
				case "Request.SceneGachaRate":			return new SceneGachaRate(data);
				case "Request.SceneGachaStart":			return new SceneGachaStart(data);
				case "Request.SceneGachaEnd":			return new SceneGachaEnd(data);
				case "Request.SceneGachaTypeExec":		return new SceneGachaTypeExec(data);
				case "Request.SceneMarathonStart":		return new SceneMarathonStart(data);
				case "Request.SceneMarathonEnd":		return new SceneMarathonEnd(data);
				case "Request.TakeoverRalbenor":			return new TakeoverRalbenor(data);
				case "Request.TransferUser":			return new TransferUser(data);
				case "Request.Terms":					return new API.Terms(data);
				case "Request.TermsResult":				return new TermsResult(data);
				case "Request.UserEquipUpdate":			return new UserEquipUpdate(data);
				case "Request.UserInfoGet":				return new UserInfoGet(data);
				case "Request.UserInfoUpdate":			return new UserInfoUpdate(data);
				case "Request.UserLoginBonus":			return new UserLoginBonus(data);
				case "Request.UserLoginGet":			return new UserLoginGet(data);
				case "Request.UserReset":				return new UserReset(data);
				case "Request.UserRunStart":			return new UserRunStart(data);
				case "Request.UserScore":				return new UserScore(data);
				case "Request.VideoRewardGet":			return new VideoRewardGet(data);
				case "Request.VideoRewardInfo":			return new VideoRewardInfo(data);
				case "Request.VideoRewardStart":		return new VideoRewardStart(data);
				case "Request.YellSeatRelease":			return new YellSeatRelease(data);
				case "Request.LegalInfo":				return new LegalInfo(data);
				// The RequestOnly. topics create the same ResearchLog and ResearchResponse classes
				// as the Request. topics above. Only the topic string differs, not the object
				// built.
				case "RequestOnly.ResearchLog":			return new ResearchLog(data);
				case "RequestOnly.ResearchResponse":	return new ResearchResponse(data);
			}
			// Any topic without a case, including null, falls through to here and returns null.
			// Callers must check the result before using it.
			return null;
        }
    }
}
