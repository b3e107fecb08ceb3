/*
 * Fills the "user/login_check" request with the current master data version, the last stored
 * notice id and notice-link id, and five gacha ids read from GachaMaster's enabled gacha data.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class LoginCheck : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.LoginCheck";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.LoginCheck";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.LoginCheck";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/login_check";
			}
		}

		public LoginCheck(Dictionary<string, object> data) : base(data)
		{
		}

		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//マスターデータの確認
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
			//最後に確認したお知らせのNo → お知らせがPlayerPrefsに保存されていない場合は0を送る
			data["notice_id"] = GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastNoticeId)? GamePlayerPrefs.Get(GamePlayerPrefs.LastNoticeId).ToInt() : 0;
			//最後に確認したお知らせ内からのリンクNo → お知らせ内からのリンクがPlayerPrefsに保存されていない場合は0を送る
			data["notice_extra_id"] = GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastNoticeExtraId)? GamePlayerPrefs.Get(GamePlayerPrefs.LastNoticeExtraId).ToInt() : 0;

			//ガチャ
			Dictionary<string, string> gachaList = GachaMaster.getEnableGachaData();
			data["box_gacha_id_silver"] = gachaList["box_gacha_id_silver"];
			data["box_gacha_id_gold"] = gachaList["box_gacha_id_gold"];
			data["box_gacha_id_mutate"] = gachaList["box_gacha_id_mutate"];
			data["box_gacha_id_medal"] = gachaList["box_gacha_id_medal"];
			data["box_gacha_id_coin"] = gachaList["box_gacha_id_coin"];
		}
	}
}
