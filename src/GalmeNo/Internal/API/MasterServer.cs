/*
 * Fills the "master/server" request with the master data version and the name of the active Unity
 * scene, and makes sure a "call_script" key is present.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class MasterServer : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.MasterServer";
			}
		}

		public override string responseTopic
		{
			get
			{
				return "Respose.MasterServer";
			}
		}

		public override string errorTopic
		{
			get
			{
				return "Error.API.MasterServer";
			}
		}

		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "master/server";
			}
		}

		public MasterServer(Dictionary<string, object> data) : base(data)
		{
		}

		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
			data["scene"] = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			// The two fields above replace any caller values, but "call_script" keeps a value the
			// caller set and is only defaulted to an empty string when it is absent.
			if(!data.ContainsKey("call_script"))
			{
				data["call_script"] = string.Empty;
			}
		}
	}
}
