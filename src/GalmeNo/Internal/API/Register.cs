/*
 * Builds the data for the "user/register" call from the push token, the device model, the
 * operating system, the system language and the time zone, followed by AppendSimParameter.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;
	using UnityEngine;

	public class Register : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.Register";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.Register";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.Register";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/register";
			}
		}

		public Register(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Writes the same fields as Login except "new_uuid", which is never written here; each
		/// write uses the indexer, so it replaces any value the caller put under the same key.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//ユーザの"プッシュ通知キー(端末token)"
			data["device_token"] = User.deviceToken;

			//デバイス情報
			data["device_model"] = SystemInfo.deviceModel ;			//端末機種情報 iPad,iPhone
			data["operating_system"] = SystemInfo.operatingSystem;	//OS情報
			data["system_language"] = Util.GetSystemLanguage();		//システム言語 => ja
			data["system_timezone"] = Util.GetSystemTimeZone();		//システムタイムゾーン ID => GMT+9
			AppendSimParameter(ref data);
		}
	}
}
