/*
 * Fills the "scene/gacha/start" request with the current master data version; the rest of the data
 * is whatever the caller passed in.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class SceneGachaStart : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.SceneGachaStart";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.SceneGachaStart";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.SceneGachaStart";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "scene/gacha/start";
			}
		}

		public SceneGachaStart(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// The version value is read from GameData.masterData on each call and written as a string,
		/// replacing any caller-set "master_version".
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//マスターデータの確認
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
		}
	}
}
