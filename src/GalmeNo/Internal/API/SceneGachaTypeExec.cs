/*
 * Fills the "scene/gacha/type_exec" request with the current master data version; every other
 * field is left as the caller supplied it.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class SceneGachaTypeExec : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.SceneGachaTypeExec";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.SceneGachaTypeExec";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.SceneGachaTypeExec";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "scene/gacha/type_exec";
			}
		}

		public SceneGachaTypeExec(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// Only "master_version" is written, as a string from GameData.masterData, and it
		/// overwrites a value the caller placed under the same key.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//マスターデータの確認
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
		}
	}
}
