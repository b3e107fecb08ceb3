/*
 * Shows one of three count sprites for the battle mission's current count. Awake builds a state
 * machine that starts in Construct, whose enter step starts an asynchronous asset bundle load that
 * fills countSprites, falling back to Resources sprites if the load fails. Construct waits until
 * GalmeNo.AssetLoader is idle and the scene controller is found and initialized, then switches to
 * Run. Run polls PlayersManager's mission data each frame and swaps the sprite only when the count
 * differs from the one shown.
 */
using UnityEngine;

public class BattleCountController : MonoBehaviour {
	/// <summary>
	/// Indexed by mission count 0 to 2 and filled by OnSucceed or, on failure, by SetCountSpriteJA;
	/// entries stay null until one of them runs.
	/// </summary>
	private Sprite[] countSprites = new Sprite[3];
	private enum State {
		Construct,
		Run,
	};

	StateMachine<State> stateMachine;

	/// <summary>
	/// Starts at 0, so the renderer keeps its existing sprite until missionNowCount first differs
	/// from 0.
	/// </summary>
	private int displayCount;

	private BattleSceneController scene;

	// 新ダウンローダ
	private string baseURL { get { return Config.Get("Url","AssetBundle"); } }
	
	// 使用しているアセットバンドル名
	private string bundleName { get { return L10n.Get("BattleUI_jp"); } }
	
	void Awake () {
		stateMachine = new StateMachine<State> ();
		
		// Construct has both an enter and an update handler; Run has only an update handler.
		stateMachine.Add (State.Construct, ConstructEnter, ConstructUpdate, null);
		stateMachine.Add (State.Run, null, RunUpdate, null);
		
		stateMachine.SetState (State.Construct);
	}
	
	void Update () {
		stateMachine.Update ();
	}

	private void ConstructEnter () {
		SetCountSpriteL10N ();
	}

	private void ConstructUpdate () {

		// Stays in Construct while the loader reports running.
		if (GalmeNo.AssetLoader.isRunning) return;

		// The lookup repeats every frame until the scene exists and reports initialized.
		scene = RefCache.Get<BattleSceneController> ("BattleSceneController");
		if (!this.scene || !scene.initialized) {
			return;
		}

		stateMachine.SetState (State.Run);
	}

	private void RunUpdate () {
		PlayersManager manager = PlayersManager.instance;

		// Mission data is null before a mission is set, and nothing changes then.
		if (manager.btlMissionData == null) return;

		if (displayCount != manager.btlMissionData.missionNowCount) {
			displayCount = manager.btlMissionData.missionNowCount;

			// Counts past the array are clamped, e.g. a count of 4 with three sprites shows index
			// 2.
			if(displayCount >= countSprites.Length){displayCount = countSprites.Length-1;}

			this.GetComponent<SpriteRenderer> ().sprite = countSprites [displayCount];
		}

	}

	/// <summary>
	/// Fallback sprites come from Resources and are matched by exact name.
	/// </summary>
	private void SetCountSpriteJA(){

		// 画像の読み込み
		Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/Session/JP/BattleUI_jp");

		countSprites[0] = ArrayExtensions.Find (
			sprites,
			s => s.name.Equals ("btlttl_1"));
		
		countSprites[1] = ArrayExtensions.Find (
			sprites,
			s => s.name.Equals ("btlttl_2"));
		
		countSprites[2] = ArrayExtensions.Find (
			sprites,
			s => s.name.Equals ("btlttl_3"));

	}

	// アセットからスプライトのセット
	private void SetCountSpriteL10N() {

		// The bundle name comes from L10n, and the load finishes later through OnSucceed or
		// OnFailed.
		AssetBundleVersion assetBundleVersion = GameData.masterData.GetAssetBundleVersion (bundleName);
		Util.AssetBundleLoadAsync (assetBundleVersion, OnSucceed, OnFailed);
	}
	
	private void OnSucceed (AssetBundle bundle, bool fromCache) {
		Sprite[] sprites = bundle.LoadAssetWithSubAssets<Sprite>( bundleName );
		
		// Builds battle_1 to battle_3 for indices 0 to 2, so sprite order depends only on these
		// names.
		for(int i = 0 ; i < 3 ; i++){
			string targetName = string.Format("battle_{0}",i+1);

			countSprites[i] = ArrayExtensions.Find(
				sprites,
				s => targetName.Equals(s.name) );

		}
	}
	
	/// <summary>
	/// The error message is ignored and the Resources sprites are used instead.
	/// </summary>
	private void OnFailed( string errorMessage) {
		SetCountSpriteJA();
	}

}
