/*
 * Builds the data for the "user/login" call: it adds a replacement UUID when one is due, the push
 * token, the device model, the OS, the system language and the time zone, and then calls
 * AppendSimParameter.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;
	using UnityEngine;

	public class Login : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.Login";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.Login";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.Login";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/login";
			}
		}

		public Login(Dictionary<string, object> data) : base(data)
		{
		}

		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			// When no update is due, "new_uuid" is not written here, so that key is present only
			// if the caller supplied it.
			if(Uuid.IsNeedUpdate())
			{
				data["new_uuid"] = Uuid.GetNew();
			}

			//ユーザの"プッシュ通知キー(端末token)"
			data["device_token"] = User.deviceToken;

			//デバイス情報
			data["device_model"] = SystemInfo.deviceModel ;			//端末機種情報 iPad,iPhone
			data["operating_system"] = SystemInfo.operatingSystem;	//OS情報
			data["system_language"] = Util.GetSystemLanguage();		//システム言語
			data["system_timezone"] = Util.GetSystemTimeZone();		//システムタイムゾーン ID => GMT+9
			AppendSimParameter(ref data);
		}
	}
}
