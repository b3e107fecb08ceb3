/*
 * Shows the current battle mission's progress: the remaining count, icon and unit sprites chosen
 * by mission type, and a pop-and-shrink animation on the gauge icon whenever the remaining count
 * changes. Awake starts an asset bundle load that replaces each preset sprite in the three arrays
 * with the bundle sprite of the same name. Update retries Initialize until the loader is idle, the
 * scene is initialized and the child renderers are found. After that it reads nowBtlMissionSetting
 * from PlayersManager and currentMissionCount from the scene each frame.
 */
using UnityEngine;

public class BattleMissionController : MonoBehaviour {
	public Sprite[] missionSprites;
	public Sprite[] missionUnits;
	public Sprite[] gaugeUnits;
	private BattleSceneController scene;
	/// <summary>
	/// Pop scale for the gauge icon; the z value is 0.
	/// </summary>
	public Vector3 magnification = new Vector3 (1.3f, 1.3f, 0);
	public float speed = 0.03f;
	private SpriteText threshold;
	private SpriteText gaugeThreshold;
	private SpriteRenderer unit;
	private SpriteRenderer gaugeUnit;
	private GameObject gaugeMission;
	private int displayMissionTypeId;
	private bool initialized;
	private bool setGauge;
	/// <summary>
	/// Remaining count from the previous frame, seeded in Initialize so the first frame does not
	/// pop.
	/// </summary>
	private long beforeMissionCount;
	private bool animFlg;

	// 新ダウンローダ
	private string baseURL { get { return Config.Get("Url","AssetBundle"); } }
	
	// 使用しているアセットバンドル名
	private string bundleName { get { return L10n.Get("BattleUI_jp"); } }

	void Awake () {
		SetSpriteL10N ();
	}
	
	void Update () {

		if (!initialized) {
			Initialize ();
			return;
		}

		PlayersManager manager = PlayersManager.instance;
		
		if (manager.nowBtlMissionSetting == null)
			return;

		// While setGauge is false the three sprites are reassigned every frame.
		if (!setGauge) {
			// Integer division maps type ids to indices, e.g. 20 gives 1 and 35 gives 2; ids
			// beyond the array clamp to the last sprite.
			displayMissionTypeId = manager.nowBtlMissionSetting.mission_type_id/10 - 1;

			if(displayMissionTypeId >= missionSprites.Length){displayMissionTypeId = missionSprites.Length-1;}
			
			this.gaugeMission.GetComponent<SpriteRenderer> ().sprite = missionSprites [displayMissionTypeId];
			this.unit.sprite = missionUnits [displayMissionTypeId];
			this.gaugeUnit.sprite = gaugeUnits [displayMissionTypeId];		
		}

		// Remaining equals threshold minus the current count, floored at 0, e.g. 10 - 12 shows 0.
		long gaugeNum = manager.nowBtlMissionSetting.threshold;

		gaugeNum -= scene.currentMissionCount;
		if(gaugeNum < 0) gaugeNum = 0;
		gaugeThreshold.text = gaugeNum.ToString();

		// Pops only when no shrink is in progress and the remaining count changed.
		if (!animFlg && this.beforeMissionCount != gaugeNum) {
			this.gaugeMission.transform.localScale = magnification;
			this.animFlg = true;
		}

		Vector3 val = gaugeMission.transform.localScale;
		// Shrinks x and then y by speed per frame toward 1; with the defaults, 1.3 reaches 1 in
		// about 10 frames.
		if (val.x > 1 || val.y > 1) {
			if(val.x - speed >= 1)
				gaugeMission.transform.localScale = new Vector3(val.x - speed,val.y,val.x); 
			else
				gaugeMission.transform.localScale = new Vector3(1,val.y,val.x);
			
			val = gaugeMission.transform.localScale;
			
			if(val.y - speed >= 1)
				gaugeMission.transform.localScale = new Vector3(val.x,val.y - speed,val.x); 
			else
				gaugeMission.transform.localScale = new Vector3(val.x,1,val.x);
			
		}
		else{
			// Cleared once both axes reach 1, allowing the next pop.
			this.animFlg = false;
		}

		this.beforeMissionCount = gaugeNum;
	}

	private void Initialize () {
		if (GalmeNo.AssetLoader.isRunning) return;

		this.scene = RefCache.Get<BattleSceneController> ("BattleSceneController");
		if (!this.scene || !this.scene.initialized) {
			return;
		}

		this.gaugeMission = transform.FindChild("GaugeMission").gameObject;
		this.threshold = transform.Find ("Threshold").GetComponent<SpriteText> (); 
		this.unit = transform.Find ("Unit").GetComponent<SpriteRenderer> ();
		this.gaugeUnit = transform.Find ("GaugeUnit").GetComponent<SpriteRenderer> ();
		this.gaugeThreshold = transform.Find ("GaugeThreshold").GetComponent<SpriteText> ();

		// Any missing component keeps initialized false, so Initialize runs again next frame.
		if (!this.threshold || !this.unit || !this.gaugeUnit || !this.gaugeThreshold) {
			return;
		}

		PlayersManager manager = PlayersManager.instance;

		// nowBtlMissionSetting is dereferenced without a null check, so it must be set once the
		// scene reports initialized.
		this.beforeMissionCount = manager.nowBtlMissionSetting.threshold - scene.currentMissionCount;

		this.initialized = true;
	}

	private void SetSpriteL10N() {
		
		AssetBundleVersion assetBundleVersion = GameData.masterData.GetAssetBundleVersion (bundleName);
		Util.AssetBundleLoadAsync (assetBundleVersion, OnSucceed, OnFailed);
	}
	
	private void OnSucceed (AssetBundle bundle, bool fromCache) {
		Sprite[] sprites = bundle.LoadAssetWithSubAssets<Sprite>( bundleName );

		SetSprites (sprites, missionSprites);
		SetSprites (sprites, missionUnits);
		SetSprites (sprites, gaugeUnits);
	}

	private void OnFailed( string errorMessage) {
	}
	/// <summary>
	/// Null entries are skipped; each other entry is replaced by the input sprite with the same
	/// name.
	/// </summary>
	private void SetSprites(Sprite[] input, Sprite[] output) {
		for (int i = 0; i < output.Length; i++){
			if( output[i] == null) continue;

			string targetName = output[i].name;
			output[i] = ArrayExtensions.Find(
				input,
				s => targetName.Equals(s.name) );

		}
	}

}
