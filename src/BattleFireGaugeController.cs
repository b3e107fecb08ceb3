/*
 * Runs one player slot's fire gauge and the pulsing unrival-mode sprite shown while the scene is
 * in unrival mode, hiding the GaugeController percent text during that mode. Awake starts an asset
 * bundle load that swaps the sprite for a bundle sprite with the same name. Update first retries
 * initialization each frame until the loader is idle and PlayersManager holds a scene, resetting
 * the gauge from that slot's battle status. After that it toggles the sprite and percent text each
 * frame. The public DecreaseGaugeAnimation drains the percent over unrivalDuration seconds.
 */
using UnityEngine;

public class BattleFireGaugeController : MonoBehaviour {
	/// <summary>
	/// Key into PlayersManager.battleStatus.
	/// </summary>
	public int playerSlot = 1;
	private BattleSceneController scene;
	public SpriteRenderer unrivalModeSprite;
	public float minScale = 0.6f;
	public float maxScale = 1.25f;
	private float scaleVal = 1.0f;
	private bool scaleAnimFlg = false;
	public float scaleAnimSpeed = 0.03f;

	private bool initialized;
	private float decFirePoint;
	private float decPoint;
	private float unrivalDuration;

	// 新ダウンローダ
	private string baseURL { get { return Config.Get("Url","AssetBundle"); } }
	
	// 使用しているアセットバンドル名
	private string bundleName { get { return L10n.Get("BattleUI_jp"); } }
	
	void Awake () {
		SetSpriteL10N ();
	}
	
	void Update () {

		// The sprite is hidden and PointReset runs on every attempt, so the gauge is reset again
		// until the scene is found.
		if (!initialized) {
			if( GalmeNo.AssetLoader.isRunning )
				return;
			unrivalModeSprite.gameObject.transform.localScale = new Vector3(1,1,1);
			unrivalModeSprite.gameObject.SetActive(false);
			PlayersManager manager = PlayersManager.instance;
			this.scene = manager.scene;
			PointReset();
			if (!scene){
				return;
			}
			initialized = true;
			return;
		}

		if (scene.isUnrivalMode) {
			// 無敵ゲージ表示で、%を隠す
			gameObject.GetComponent<GaugeController> ().SetAccivePercentRenderer(false);
			if (!unrivalModeSprite.gameObject.activeSelf) {
				unrivalModeSprite.gameObject.SetActive (true);
			}
			UnrivalModeSpriteAnimation ();
		} else {
			if(unrivalModeSprite.gameObject.activeSelf){
				unrivalModeSprite.gameObject.transform.localScale = new Vector3(1,1,1);
				unrivalModeSprite.gameObject.SetActive(false);
			}
			gameObject.GetComponent<GaugeController>().SetAccivePercentRenderer(true);
		}
		
	}
	
	/// <summary>
	/// ゲージの初期化
	/// </summary>
	public void PointReset () {
		decFirePoint = 100.0f;
		PlayersManager manager = PlayersManager.instance;

		// With no statuses yet, only decFirePoint is reset; unrivalDuration and decPoint keep
		// their earlier values.
		if (manager == null || manager.battleStatus.Count == 0)
			return;

		// The indexer throws KeyNotFoundException if other slots are registered but playerSlot is
		// not.
		PlayersManager.BattleStatus status = manager.battleStatus [playerSlot];
		unrivalDuration = status.unrivalDuration;
		decPoint = 0.0f;
	}

	/// <summary>
	/// ゲージを減らす
	/// </summary>
	public void DecreaseGaugeAnimation () {
		
		// Accumulates seconds since PointReset; e.g. with unrivalDuration 5, after 2 seconds
		// decFirePoint is 100 - 40 = 60 and the gauge shows 60.
		decPoint += Time.deltaTime;
		decFirePoint = 100.0f - ((decPoint / unrivalDuration) * 100.0f);

		// Once elapsed time passes the duration the value stays at 0.
		if (decFirePoint < 0.0f) {decFirePoint = 0.0f;}

		gameObject.GetComponent<GaugeController>().percent = Mathf.FloorToInt(decFirePoint);
	}

	/// <summary>
	/// UnrivalMode時の演出
	/// </summary>
	void UnrivalModeSpriteAnimation () {

		// Ping-pong scale: it grows by scaleAnimSpeed per frame up to maxScale, then shrinks to
		// minScale; with the defaults, going from 1.0 to 1.25 takes about 9 frames.
		if (scaleAnimFlg) {scaleVal -= scaleAnimSpeed;}
		else {scaleVal += scaleAnimSpeed;}

		if (scaleVal >= maxScale) {
			scaleVal = maxScale;
			scaleAnimFlg = true;
		} else if (scaleVal <= minScale) {
			scaleVal = minScale;
			scaleAnimFlg = false;
		}

		unrivalModeSprite.gameObject.transform.localScale = new Vector3(scaleVal,scaleVal,scaleVal);
	}

	private void SetSpriteL10N() {
		
		AssetBundleVersion assetBundleVersion = GameData.masterData.GetAssetBundleVersion (bundleName);
		Util.AssetBundleLoadAsync (assetBundleVersion, OnSucceed, OnFailed);
	}
	
	private void OnSucceed (AssetBundle bundle, bool fromCache) {
		Sprite[] sprites = bundle.LoadAssetWithSubAssets<Sprite>( bundleName );
		
		// Matches on the name of the sprite currently assigned, so the prefab's sprite name
		// selects the bundle sprite.
		unrivalModeSprite.sprite = ArrayExtensions.Find(
			sprites,
			s => unrivalModeSprite.sprite.name.Equals(s.name) );

	}
	
	/// <summary>
	/// On failure the existing sprite stays.
	/// </summary>
	private void OnFailed( string errorMessage) {
	}

}
