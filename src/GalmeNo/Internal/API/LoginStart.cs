/*
 * Builds the data for the "user/get_login_strat_data" call by adding the device model and
 * operating system from Unity's SystemInfo, then calling AppendSimParameter.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;
	using UnityEngine;

	public class LoginStart : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.LoginStart";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.LoginStart";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.LoginStart";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "user/get_login_strat_data";
			}
		}

		public LoginStart(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Unlike Login and Register, this adds no push token, language or time zone, only the two
		/// device fields.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//デバイス情報
			data["device_model"] = SystemInfo.deviceModel ;			//端末機種情報 iPad,iPhone
			data["operating_system"] = SystemInfo.operatingSystem;	//OS情報
			AppendSimParameter(ref data);
		}
	}
}
