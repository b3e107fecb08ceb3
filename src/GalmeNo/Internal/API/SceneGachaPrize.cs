/*
 * Fills the "scene/gacha/prize" request with the current master data version, written as a string
 * from GameData.masterData.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class SceneGachaPrize : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.SceneGachaPrize";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.SceneGachaPrize";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.SceneGachaPrize";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "scene/gacha/prize";
			}
		}

		public SceneGachaPrize(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// The other scene gacha and marathon calls add this same single field, and a
		/// caller-supplied "master_version" is overwritten.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//マスターデータの確認
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
		}
	}
}
