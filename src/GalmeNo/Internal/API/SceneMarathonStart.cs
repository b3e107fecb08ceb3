/*
 * Fills the "scene/marathon/start" request with the current master data version; the caller's
 * dictionary supplies everything else.
 */
namespace GalmeNo.Internal.API
{
	using System.Collections.Generic;

	public class SceneMarathonStart : GalmeNo.Internal.API.Base
	{
		public override string requestTopic
		{
			get
			{
				return "Request.SceneMarathonStart";
			}
		}
		
		public override string responseTopic
		{
			get
			{
				return "Respose.SceneMarathonStart";
			}
		}
		
		public override string errorTopic
		{
			get
			{
				return "Error.API.SceneMarathonStart";
			}
		}
		
		//サーバにリクエストを投げる「（HOST名以下の）パス」
		protected override string endPoint
		{
			get
			{
				return "scene/marathon/start";
			}
		}

		public SceneMarathonStart(Dictionary<string, object> data) : base(data)
		{
		}
		
		/// <summary>
		/// The same field is written by SceneMarathonEnd, so both ends of the marathon send the
		/// version read at the moment each call is built.
		/// </summary>
		protected override void AppendParameter(ref Dictionary<string, object> data)
		{
			//マスターデータの確認
			data["master_version"] = GameData.masterData.GetMasterVersion().ToString();
		}
	}
}
