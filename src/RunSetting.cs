/*
 * Holds one run setting row: a SettingType id and three float params, plus enums listing setting
 * ids, drop sweets and enemies. The implicit conversion builds an instance straight from a raw
 * row.
 */
using System.Collections.Generic;
using System.Globalization;

public class RunSetting : RecordBase<RunSetting>
{
	/// <summary>
	/// Members carry explicit ids that must match the numbers stored in setting_id; paired settings
	/// sit side by side, such as StageSpeed 1600 and FireStageSpeed 1601.
	/// </summary>
	public enum SettingType
	{
		AreaEnabled = 500,
		FireAreaEnabled = 501,

		StageScoreNorma   = 1000,
		StageSweetsNorma  = 1001,
		StageMileageNorma = 1002,

		GroupWeight     = 1100,
		FireGroupWeight = 1101,

		DropRate = 1200,

		ItemWeight = 1300,

		AddScore = 1400, // 加算するスコアにて設定

		AddFirePoint = 1500, // 加算する炎上ゲージ総計にて設定

		StageSpeed = 1600,
		FireStageSpeed = 1601,
		AddEventPoint = 1700, // 加算するイベントポイント総計を設定

		FirePointNorma = 2000,

		SpinRate = 3000,

		MedalAdjust = 4000,
		ExpAdjust   = 4100,

		RocketDefaultTime = 5000,
		MagnetDefaultTime = 5001,
		LadderDefaultTime = 5002,
		GiantDefaultTime = 5003,
		ShadowDefaultTime = 5004,
	}

	public enum DropSweets
	{
		Lv1,
		Lv2,
		Lv3,
		Lv4,
		GemLv1,
		GemLv2,
		GemLv3,
		RedPant,
		DropMedalLv1,
		DropMedalLv2,
		DropMedalLv3,
		Grilled,
		/// <summary>
		/// COUNT sits last, so its value equals the number of sweets before it, 12, and can size
		/// arrays indexed by this enum.
		/// </summary>
		COUNT
	}

	public enum Enemy
	{
		BlackCloud,
		FlyingEnemy,
		Meteo,
		Needle,
		NormalEnemy,
		TallEnemy,
		FlyingRedEnemy,
		RedEnemy,
		FlyingYellowEnemy,
		YellowEnemy,
		NormalCactus,
		TallCactus,
		Broccoli,
		NormalTomato,
		BigTomato,
		Eggplant,
		Pumpkin,
		UFOLv1,
		UFOLv2,
		UFOLv3,
		UFOLv4,
		DogSoldier,
		Nursepaddy,
		KaizamuRobo,
		Zombilibee,
		Babambaban,
		BlackPanda,
		/// <summary>
		/// COUNT sits last with value 27, the number of enemies listed before it.
		/// </summary>
		COUNT,
	}

	/// <summary>
	/// The three params are float.Parse'd using the invariant culture, so "0.5" reads the same
	/// in every locale.
	/// </summary>
	public RunSetting(Dictionary<string, string> record)
	{
		// Casting an int to the enum keeps any value, so an id with no member, such as 1234, is
		// stored as is rather than rejected.
		this.setting_id = (SettingType)int.Parse( record["setting_id"] );
		this.param1		= float.Parse( record["param1"], CultureInfo.InvariantCulture );
		this.param2		= float.Parse( record["param2"], CultureInfo.InvariantCulture );
		this.param3		= float.Parse( record["param3"], CultureInfo.InvariantCulture );
	}

	public SettingType setting_id { get; private set; }
	public float param1 { get; private set; }
	public float param2 { get; private set; }
	public float param3 { get; private set; }

	public static implicit operator RunSetting( Dictionary<string, string> record )
	{
		return new RunSetting( record );
	}
}
