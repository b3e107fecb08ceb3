/*
 * Fills the "user/notice_check" request with the last stored notice id and notice-link id read
 * from GamePlayerPrefs; LoginCheck builds the same two fields the same way.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class NoticeCheck : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.NoticeCheck";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.NoticeCheck";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.NoticeCheck";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/notice_check";
			}
		}

		public NoticeCheck(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// KeyExists is checked before Get, so Get and ToInt run only when a stored value exists,
		/// and these writes replace any "notice_id" or "notice_extra_id" the caller set.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//最後に確認したお知らせのNo → お知らせがPlayerPrefsに保存されていない場合は0を送る
			data["notice_id"] = GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastNoticeId)? GamePlayerPrefs.Get(GamePlayerPrefs.LastNoticeId).ToInt() : 0;
			//最後に確認したお知らせ内からのリンクNo → お知らせ内からのリンクがPlayerPrefsに保存されていない場合は0を送る
			data["notice_extra_id"] = GamePlayerPrefs.KeyExists(GamePlayerPrefs.LastNoticeExtraId)? GamePlayerPrefs.Get(GamePlayerPrefs.LastNoticeExtraId).ToInt() : 0;
		}
	}
}
