/*
 * Fills the "scene/gacha/rate" request with the current master data version and nothing else of
 * its own.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class SceneGachaRate : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.SceneGachaRate";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.SceneGachaRate";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.SceneGachaRate";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "scene/gacha/rate";
			}
		}

		public SceneGachaRate(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// The result of GetMasterVersion is turned into a string with ToString, and the write
		/// overwrites any value the caller stored under "master_version".
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//マスターデータの確認
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
		}
	}
}
