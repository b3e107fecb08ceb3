/*
 * Pairs the "takeover/ralbenor" path with its three topic strings and adds a single field of its
 * own to the data the caller supplies.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	/// <summary>
	/// Takeover call for "takeover/ralbenor". It always sends the push token.
	/// </summary>
	public class TakeoverRalbenor : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.TakeoverRalbenor";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.TakeoverRalbenor";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.TakeoverRalbenor";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "takeover/ralbenor";
			}
		}

		public TakeoverRalbenor(Dictionary<string, object> data) : base(data)
		{
		}

		/// <summary>
		/// The indexer write replaces any "device_token" the caller set with User.deviceToken, and
		/// unlike Register it adds no device model, OS or language fields.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//ユーザの"プッシュ通知キー(端末token)"
			data["device_token"] = User.deviceToken;
		}
	}
}
