/*
 * Fills the "scene/marathon/end" request with the current master data version; every other field
 * comes from the caller's dictionary.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class SceneMarathonEnd : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.SceneMarathonEnd";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.SceneMarathonEnd";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.SceneMarathonEnd";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "scene/marathon/end";
			}
		}

		public SceneMarathonEnd(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Writes the version as a string through the indexer, so an existing "master_version"
		/// entry in the caller's dictionary is replaced.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//マスターデータの確認
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
		}
	}
}
