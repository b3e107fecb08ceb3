/*
 * Picks a main area and a fire area for a run, loads their background and ground sprites, and
 * passes them to BackgroundSpriteController and RunParameter. SetAreaNo and SetFireAreaNo clear a
 * completion flag, store the number and start a load. Area 1 comes from Resources and other areas
 * come from asset bundles. Each successful load runs a coroutine through CoroutineProxy that
 * publishes the sprites, unloads the bundle and then raises its flag. ChangeBG is true only once
 * both flags are up, so callers can poll it before switching backgrounds. A failed main load falls
 * back to area 1, and a failed or zero fire load just marks itself done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

// ============================================================================
//  ランゲーム時のエリアを管理する
// ============================================================================
public class AreaSettings : MonoBehaviour {
	// ========================================================================
	//  field
	// ========================================================================
	bool mainSpritesCompleted;										// メインスプライトのロード完了
	bool fireSpritesCompleted;										// 火事スプライトのロード完了
	AreaSprites area = new AreaSprites();
	AreaSprites fireArea = new AreaSprites();

	// ========================================================================
	//  property
	// ========================================================================
	public int areaNo { get; private set; }							// エリア番号
	public int fireAreaNo { get; private set; }						// 火事エリア番号（0 は焼けない）

	string baseURL {
		get { return Config.Get("Url", "AssetBundle"); }
	}

	/// <summary>
	/// エリア番号を設定する
	/// </summary>
	public void SetAreaNo() {
		var areas = RunParameter.instance.areaList;
		var count = areas.Count;
		// An empty list falls back to area 1. Otherwise one entry is picked at random; the int
		// overload of Random.Range excludes the upper bound, so count 3 yields index 0, 1 or 2.
		SetAreaNo(count == 0 ? 1 : areas.ElementAt(UnityEngine.Random.Range(0, count)));
	}
	/// <summary>
	/// エリア番号を設定する
	/// </summary>
	/// <param name="index">エリア番号</param>
	public void SetAreaNo(int index) {
		// The flag is cleared before the load starts so ChangeBG stays false until the new area's
		// coroutine finishes, even for area 1, whose sprites load synchronously.
		mainSpritesCompleted = false;
		areaNo = index;

		StartLoadStageSprite();
	}

	/// <summary>
	/// 火事エリア番号を設定する
	/// </summary>
	public void SetFireAreaNo() {
		var areas = RunParameter.instance.fireAreaList;
		var count = areas.Count;
		// An empty fire list gives 0, which StartLoadFireStageSprite treats as "no fire area" and
		// marks done at once.
		SetFireAreaNo(count == 0 ? 0 : areas.ElementAt(UnityEngine.Random.Range(0, count)));
	}
	/// <summary>
	/// 火事エリア番号を設定する
	/// </summary>
	/// <param name="index">エリア番号</param>
	public void SetFireAreaNo(int index) {
		fireSpritesCompleted = false;
		fireAreaNo = index;

		StartLoadFireStageSprite();
	}

	/// <summary>
	/// 背景スプライトのロードが終わっているか
	/// </summary>
	public bool ChangeBG() {
		// 安全のために両方ロード終わっているか
		return mainSpritesCompleted && fireSpritesCompleted;
	}

	// ステージのスプライトをロードする
	// ※同期的に行うため、LoadingCanvasPresenter.cs で行うと表示が遅れてしまう
	void LoadDefaultStageSprites() {
		area.baseBG = Resources.Load<Sprite>("Sprites/Stage/l_stg01_01");
		area.frontBG = Resources.Load<Sprite>("Sprites/Stage/l_stg01_02");
		area.frontBG_mask = Resources.Load<Sprite>("Sprites/Stage/l_stg01_02_mask");
		area.groundSprite = Resources.LoadAll<Sprite>("Sprites/Stage/Ground1Atlas");
		Array.Sort(area.groundSprite, (Sprite lhs, Sprite rhs) => lhs.name.CompareTo(rhs.name));
	}

	void LoadAssetBundleStageSprites(AssetBundle bundle) {
		// Sprite names pad the area number to two digits, so area 3 loads "l_stg03_01",
		// "l_stg03_02" and "l_stg03_02_mask", while the atlas name is unpadded, "Ground3Atlas".
		area.baseBG = bundle.LoadAsset<Sprite>(string.Format("l_stg{0:D2}_01", areaNo));
		area.frontBG = bundle.LoadAsset<Sprite>(string.Format("l_stg{0:D2}_02", areaNo));
		area.frontBG_mask = bundle.LoadAsset<Sprite>(string.Format("l_stg{0:D2}_02_mask", areaNo));
		area.groundSprite = bundle.LoadAssetWithSubAssets<Sprite>(string.Format("Ground{0}Atlas", areaNo));
		Array.Sort(area.groundSprite, (Sprite lhs, Sprite rhs) => lhs.name.CompareTo(rhs.name));
	}

	void LoadAssetBundleFireStageSprite(AssetBundle bundle) {
		fireArea.baseBG = bundle.LoadAsset<Sprite>(string.Format("l_f_stg{0:D2}_01", fireAreaNo));
		fireArea.frontBG = bundle.LoadAsset<Sprite>(string.Format("l_f_stg{0:D2}_02", fireAreaNo));
		fireArea.frontBG_mask = bundle.LoadAsset<Sprite>(string.Format("l_f_stg{0:D2}_02_mask", fireAreaNo));
		// Fire areas replace only the three background layers and carry no ground slices.
		fireArea.groundSprite = null;
	}

	[Serializable]
	public class AreaSprites {
		public Sprite baseBG;
		public Sprite frontBG;
		public Sprite[] groundSprite;
		public Sprite frontBG_mask;
	}

	/// <summary>
	/// メインスプライトが入っているアセットの状態を見て背景をロードするコルーチンを走らせ始める
	/// </summary>
	void StartLoadStageSprite() {
		// エリア 1 は Resources フォルダから
		if(areaNo == 1) {
			// Although the sprites are loaded here synchronously, the coroutine still runs so the
			// ground slots, display and flag follow the same steps as a bundle load.
			LoadDefaultStageSprites();
			CoroutineProxy.Execution(MainStageSpriteCoroutine());
			return;
		}

		// それ以外は Asset Bundle から
		UnityAction<AssetBundle, bool> succeed = (AssetBundle bundle, bool fromCache) => {
			LoadAssetBundleStageSprites(bundle);
			CoroutineProxy.Execution(MainStageSpriteCoroutine());
		};

		// 失敗したら Default のエリア 1 をロードする
		UnityAction<string> failed = (string errorMessage) => {
			// areaNo is reset to 1 so the coroutine looks up "f_stg01_xx" ground names and unloads
			// under "stg01", matching the default sprites.
			areaNo = 1;
			LoadDefaultStageSprites();
			CoroutineProxy.Execution(MainStageSpriteCoroutine());
		};

		// The bundle key is the padded area number, e.g. area 4 gives "stg04", the same name
		// MainStageSpriteCoroutine later unloads.
		AssetBundleVersion abv = GameData.masterData.GetAssetBundleVersion(string.Format("stg{0:D2}", areaNo));
		Util.AssetBundleLoadAsync(abv, succeed, failed);
	}

	void StartLoadFireStageSprite() {
		// 取得用インデックス 0 は「焼けない」という指定で、スプライトが存在しない
		// なので終わったフラグを上げておく
		if(fireAreaNo == 0) {
			fireSpritesCompleted = true;
			return;
		}

		// Asset Bundle から火事エリアのスプライトをロードする
		UnityAction<AssetBundle, bool> succeed = (AssetBundle bundle, bool fromCache) => {
			LoadAssetBundleFireStageSprite(bundle);
			CoroutineProxy.Execution(FireStageSpriteCoroutine());
		};

		// 失敗しても進行が止まらないよう、終わったフラグだけ上げておく
		UnityAction<string> failed = (string errorMessage) => {
			// The fire sprites are left as they were, and only the flag is raised so ChangeBG can
			// still become true.
			fireSpritesCompleted = true;
		};

		AssetBundleVersion abv = GameData.masterData.GetAssetBundleVersion(string.Format("f_stg{0:D2}", fireAreaNo));
		Util.AssetBundleLoadAsync(abv, succeed, failed);
	}

	IEnumerator MainStageSpriteCoroutine() {
		var settings = RunParameter.instance;
		// Fills RunParameter's five ground slots with sprites named "f_stgAA_01" to "f_stgAA_05",
		// e.g. area 2 slot 0 gets "f_stg02_01". A name not in the atlas stores null. One slot is
		// filled per frame.
		for(int i = 0; i < 5; ++i) {
			string groundName = string.Format("f_stg{0:D2}_{1:D2}", areaNo, i + 1);
			settings.groundSprites[i] = Array.Find(area.groundSprite, s => s.name.Equals(groundName));
			yield return null;
		}

		// ゲーム開始用プレーンな背景に設定しておく
		BackgroundSpriteController.SetMainSprites(area.baseBG, area.frontBG, area.frontBG_mask);
		// The main sprites are shown right away so the run starts on the plain background.
		BackgroundSpriteController.ChangeToMain();
		yield return null;

		// アセットバンドルを解放する
		GalmeNo.AssetLoader.Unload(string.Format("stg{0:D2}", areaNo));
		yield return null;

		// Raised last, after the sprites are shown and the bundle released, so ChangeBG never
		// reports done while this load is still in progress.
		mainSpritesCompleted = true;
		yield return null;
		yield break;
	}

	IEnumerator FireStageSpriteCoroutine() {
		// The fire sprites are only stored here and are not displayed; showing them takes a
		// ChangeToFire call.
		BackgroundSpriteController.SetFireSprites(fireArea.baseBG, fireArea.frontBG, fireArea.frontBG_mask);
		yield return null;

		// アセットバンドルを解放する
		GalmeNo.AssetLoader.Unload(string.Format("f_stg{0:D2}", fireAreaNo));
		yield return null;

		fireSpritesCompleted = true;
		yield return null;
		yield break;
	}
}
