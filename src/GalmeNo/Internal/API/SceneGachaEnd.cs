/*
 * Fills the "scene/gacha/end" request with the current master data version; all other fields come
 * from the caller's dictionary.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class SceneGachaEnd : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.SceneGachaEnd";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.SceneGachaEnd";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.SceneGachaEnd";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "scene/gacha/end";
			}
		}

		public SceneGachaEnd(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Sends the version as a string, and the indexer write replaces any "master_version" the
		/// caller already put in the dictionary.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//マスターデータの確認
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
		}
	}
}
