/*
 * Shows a mission icon and a state sprite for a mission type. The constructor fills a table from
 * mission type to icon sprite name. SetMissionMark chooses the icon and state sprite names and
 * which objects are visible, then loads the localized atlas bundle asynchronously. On success both
 * renderers take the sprites of those names from the bundle. On failure the same names are looked
 * up in the Japanese atlas under Resources. SetMissionClear later hides the gauge percent and
 * reveals the state sprite. Awake caches the renderers, so it must have run before SetMissionMark.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionMarkController : MonoBehaviour {

	/// <summary>
	/// The names are kept in fields because the load callbacks read them after SetMissionMark
	/// returns. They start empty.
	/// </summary>
	private string markSpriteName;
	private string stateSpriteName;
	private SpriteRenderer markRenderer;
	private SpriteRenderer stateRenderer;

	private string baseURL { get { return Config.Get("Url", "AssetBundle"); } }
	private string dayOffSpriteName { get { return "dayoff"; } }
	private string clearSpriteName { get { return "clear"; } }
	private string eventSpriteName { get { return "eventon"; } }
	/// <summary>
	/// The bundle name comes from localizing a key, so the icons follow the current language's
	/// atlas.
	/// </summary>
	private string bundleName { get { return L10n.Get("GameUIAtlasJP"); } }
	private SpriteText eventPointRenderer;

	/// <summary>
	/// GetMarkSpriteName indexes this table directly, so a type not added here throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<RunSceneController.MissionType, string> msiconDictionary;

	public MissionMarkController() {
		markSpriteName = string.Empty;
		stateSpriteName = string.Empty;

		// Dictionary.Add throws on a duplicate key, so each mission type may appear only once in
		// this list.
		this.msiconDictionary = new Dictionary<RunSceneController.MissionType, string>();
		msiconDictionary.Add(RunSceneController.MissionType.Score, "ui_misicon_10_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Distance, "ui_misicon_20_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsAll, "ui_misicon_30_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsConfeito, "ui_misicon_40_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsCandy, "ui_misicon_50_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsCookie, "ui_misicon_60_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsDonut, "ui_misicon_70_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsCake, "ui_misicon_80_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsChocobi, "ui_misicon_90_jp");
		msiconDictionary.Add(RunSceneController.MissionType.EnemyAll, "ui_misicon_100_jp");
		msiconDictionary.Add(RunSceneController.MissionType.EnemyPiment, "ui_misicon_110_jp");
		msiconDictionary.Add(RunSceneController.MissionType.EnemyCarrot, "ui_misicon_120_jp");
		msiconDictionary.Add(RunSceneController.MissionType.DoubleJump, "ui_misicon_130_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Jump, "ui_misicon_140_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsCottonCandy, "ui_misicon_150_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SweetsMacaron, "ui_misicon_160_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Curry, "ui_misicon_170_jp");
		msiconDictionary.Add(RunSceneController.MissionType.RedPiment, "ui_misicon_180_jp");
		msiconDictionary.Add(RunSceneController.MissionType.YellowPiment, "ui_misicon_190_jp");
		msiconDictionary.Add(RunSceneController.MissionType.MedalTotalPrice, "ui_misicon_200_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Exp, "ui_misicon_210_jp");
		msiconDictionary.Add(RunSceneController.MissionType.BlackCloud, "ui_misicon_220_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Meteo, "ui_misicon_230_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Needle, "ui_misicon_240_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Glide, "ui_misicon_250_jp");
		msiconDictionary.Add(RunSceneController.MissionType.TripleJump, "ui_misicon_260_jp");
		msiconDictionary.Add(RunSceneController.MissionType.SpinScore, "ui_misicon_270_jp");
		msiconDictionary.Add(RunSceneController.MissionType.FireMode, "ui_misicon_280_jp");
		msiconDictionary.Add(RunSceneController.MissionType.ItemDash, "ui_misicon_290_jp");
		msiconDictionary.Add(RunSceneController.MissionType.ItemLadder, "ui_misicon_300_jp");
		msiconDictionary.Add(RunSceneController.MissionType.ItemMagnet, "ui_misicon_310_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Gem, "ui_misicon_320_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Heart, "ui_misicon_330_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Buriburi, "ui_misicon_340_jp");
		msiconDictionary.Add(RunSceneController.MissionType.RedPants, "ui_misicon_350_jp");
		msiconDictionary.Add(RunSceneController.MissionType.DropSweetsLv1, "ui_misicon_360_jp");
		msiconDictionary.Add(RunSceneController.MissionType.DropSweetsLv2, "ui_misicon_370_jp");
		msiconDictionary.Add(RunSceneController.MissionType.DropSweetsLv3, "ui_misicon_380_jp");
		msiconDictionary.Add(RunSceneController.MissionType.DropSweetsLv4, "ui_misicon_390_jp");
		msiconDictionary.Add(RunSceneController.MissionType.StartDash, "ui_misicon_400_jp");
		msiconDictionary.Add(RunSceneController.MissionType.LastSpurt, "ui_misicon_410_jp");
		msiconDictionary.Add(RunSceneController.MissionType.GreenPiment, "ui_misicon_420_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Medal, "ui_misicon_430_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Damage, "ui_misicon_440_jp");
		msiconDictionary.Add(RunSceneController.MissionType.ItemGiant, "ui_misicon_450_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Cactus, "ui_misicon_460_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Grilled, "ui_misicon_470_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Broccoli, "ui_misicon_480_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Eggplant, "ui_misicon_490_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Tomato, "ui_misicon_500_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Pumpkin, "ui_misicon_510_jp");
		msiconDictionary.Add(RunSceneController.MissionType.UFO, "ui_misicon_520_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Soldier, "ui_misicon_530_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Yumergy, "ui_misicon_540_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Nursepaddy, "ui_misicon_550_jp");
		msiconDictionary.Add(RunSceneController.MissionType.KaizamuRobo, "ui_misicon_560_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Zombilibee, "ui_misicon_570_jp");
		msiconDictionary.Add(RunSceneController.MissionType.Babambaban, "ui_misicon_580_jp");
		msiconDictionary.Add(RunSceneController.MissionType.EventBoss, "ui_misicon_590_jp");
		msiconDictionary.Add(RunSceneController.MissionType.BlackPanda, "ui_misicon_600_jp");
		// Event and None map to icon names outside the numbered sequence above.
		msiconDictionary.Add(RunSceneController.MissionType.Event, "ui_msnicon_998_jp");
		msiconDictionary.Add(RunSceneController.MissionType.None, "ui_msnicon_999_jp");
	}

	void Awake () {
		markRenderer = GetComponent<SpriteRenderer>();
		// Awake expects a child named "MissionState" and a sibling named "GaugePercentRenderer"
		// under the parent. If either is missing, Find returns null and the GetComponent call
		// throws.
		stateRenderer = transform.Find("MissionState").GetComponent<SpriteRenderer>();
		eventPointRenderer = transform.parent.Find("GaugePercentRenderer").GetComponent<SpriteText>();
	}

	public void SetMissionMark(RunSceneController.MissionType type) {
		markSpriteName = GetMarkSpriteName(type);

		// None shows the dayoff state and Event shows eventon, and both leave the state object's
		// visibility as it was. UFO and all other types use the clear sprite but hide it until
		// SetMissionClear, and UFO also shows the gauge percent.
		switch(type) {
		case RunSceneController.MissionType.None:
			stateSpriteName = dayOffSpriteName;
			break;
		case RunSceneController.MissionType.Event:
			stateSpriteName = eventSpriteName;
			break;
		case RunSceneController.MissionType.UFO:
			stateSpriteName = clearSpriteName;
			stateRenderer.gameObject.SetActive(false);
			eventPointRenderer.gameObject.SetActive(true);
			break;
		default:
			stateSpriteName = clearSpriteName;
			stateRenderer.gameObject.SetActive(false);
			break;
		}

		// Loading starts only after both names are set, since the callbacks read them.
		SetMissionSpriteL10N();
	}

	public void SetMissionClear() {
		// The gauge is looked up again by name under the parent, then the prepared clear state is
		// shown.
		transform.parent.Find("GaugePercentRenderer").gameObject.SetActive(false);
		stateRenderer.gameObject.SetActive(true);
	}

	private void SetMissionSpriteL10N() {
		AssetBundleVersion version = GameData.masterData.GetAssetBundleVersion(bundleName);
		Util.AssetBundleLoadAsync( version, OnSucceed, OnFailed );
	}
	
	void OnSucceed(AssetBundle bundle, bool fromCache) {
		// Sprites are matched by exact name against the fields set in SetMissionMark.
		var sprites = bundle.LoadAssetWithSubAssets<Sprite>(bundleName);
		markRenderer.sprite = sprites.Find(s=>{return markSpriteName.Equals( s.name );});
		stateRenderer.sprite = sprites.Find(s=>{return stateSpriteName.Equals( s.name );});
	}

	private void OnFailed(string errorMessage) {
        // A failed bundle load falls back to the built-in Japanese atlas, so a mark is still
        // shown.
        SetMissionSpriteJA();
	}

    private void SetMissionSpriteJA() {
        // Resources.LoadAll reads every sprite at this Resources path, and both names are matched
        // against them.
        var sprites = Resources.LoadAll<Sprite>("Sprites/Game/JP/GameUIAtlasJP");
        markRenderer.sprite = sprites.Find(s => { return s.name.Equals(markSpriteName); });
        stateRenderer.sprite = sprites.Find(s => { return s.name.Equals(stateSpriteName); });
    }

	private string GetMarkSpriteName(RunSceneController.MissionType type) {
		return msiconDictionary[type];
	}
}
