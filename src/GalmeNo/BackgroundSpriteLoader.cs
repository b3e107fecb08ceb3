/*
 * Loads one stage's background layers and ground sprite, then removes itself. It publishes
 * "SceneLoader.Stop" on Start and "SceneLoader.Start" on destroy. LoadAsync takes area 1 from
 * Resources. For other areas it subscribes to the asset loader's succeed and failed topics for
 * bundle "stgNN", then starts the bundle load after a short delay. Every path sets and shows the
 * main sprites, puts the "f_stgNN_03" ground sprite on every renderer under "MarathonGround", and
 * destroys this component.
 */
using System;
using System.Collections;
using Kuchen;
using UnityEngine;

namespace GalmeNo {
	public class BackgroundSpriteLoader : MonoBehaviour {
		// ====================================================================
		//  field
		// ====================================================================
		int areaNo;

		// ====================================================================
		//  method
		// ====================================================================
		void Start() {
			this.Publish("SceneLoader.Stop");
		}

		void OnDestroy() {
			this.Publish("SceneLoader.Start");
		}

		/// <summary>
		/// 背景スプライトの読み込みをロードする
		/// </summary>
		/// <param name="areaNo">ステージ</param>
		public void LoadAsync(int areaNo) {
			if(areaNo == 1) {
				StartCoroutine(LoadDefault());
				return;
			}

			// The number is stored only for the bundle path, because OnSucceed builds its asset
			// names from it.
			this.areaNo = areaNo;

			string name = string.Format("stg{0:D2}", areaNo);
			AssetBundleVersion abv = GameData.masterData.GetAssetBundleVersion(name);
			string succeedTopic = Topic.AssetLoader.LoadAsync.Succeed(name);
			string failedTopic = Topic.AssetLoader.LoadAsync.Failed(name);

			// Both topics are subscribed before the delayed load starts, so the result is
			// published after the handlers exist.
			this.SubscribeAndStartCoroutine<AssetBundle, bool>(succeedTopic, OnSucceed).Once();
			this.SubscribeAndStartCoroutine<string>(failedTopic, OnFailed).Once();

			// 少しあとでロードする
			StartCoroutine(Util.DelayProcedure(0.015625f, () => {
				Util.AssetBundleLoadAsync(abv);
			}));
		}

		IEnumerator OnSucceed(AssetBundle bundle, bool fromCache) {
			Sprite layer0 = bundle.LoadAsset<Sprite>(string.Format("l_stg{0:D2}_01", areaNo));
			Sprite layer1 = bundle.LoadAsset<Sprite>(string.Format("l_stg{0:D2}_02", areaNo));
			Sprite layer1_mask = bundle.LoadAsset<Sprite>(string.Format("l_stg{0:D2}_02_mask", areaNo));
			Sprite[] groundAtlas = bundle.LoadAssetWithSubAssets<Sprite>(string.Format("Ground{0}Atlas", areaNo));

			yield return null;
			BackgroundSpriteController.SetMainSprites(layer0, layer1, layer1_mask);

			BackgroundSpriteController.ChangeToMain();
			yield return null;

			// Only the third ground slice is used, e.g. area 5 gives "f_stg05_03". A name not in
			// the atlas leaves the renderers with null.
			Sprite groundSprite = Array.Find(groundAtlas, s => s.name.Equals(string.Format("f_stg{0:D2}_03", areaNo)));
			SpriteRenderer[] groundRenderers = transform.Find("MarathonGround").GetComponentsInChildren<SpriteRenderer>();
			yield return null;
			foreach(var renderer in groundRenderers) {
				renderer.sprite = groundSprite;
			}

			Destroy(this); // ここで終わってもOK。呼び出し元のオブジェクトが壊れると同時に消える
			yield break;
		}

		IEnumerator OnFailed(string errorMessage) {
			// Any load failure falls back to the area 1 sprites from Resources.
			yield return LoadDefault();
			yield break;
		}

		IEnumerator LoadDefault() {
			Sprite layer0 = Resources.Load<Sprite>("Sprites/Stage/l_stg01_01");
			Sprite layer1 = Resources.Load<Sprite>("Sprites/Stage/l_stg01_02");
			Sprite layer1_mask = Resources.Load<Sprite>("Sprites/Stage/l_stg01_02_mask");
			Sprite[] groundAtlas = Resources.LoadAll<Sprite>("Sprites/Stage/Ground1Atlas");

			yield return null;
			BackgroundSpriteController.SetMainSprites(layer0, layer1, layer1_mask);

			BackgroundSpriteController.ChangeToMain();
			yield return null;

			Sprite groundSprite = Array.Find(groundAtlas, s => s.name.Equals("f_stg01_03"));
			SpriteRenderer[] groundRenderers = transform.Find("MarathonGround").GetComponentsInChildren<SpriteRenderer>();
			yield return null;
			foreach(var renderer in groundRenderers) {
				renderer.sprite = groundSprite;
			}

			Destroy(this); // ここで終わってもOK。呼び出し元のオブジェクトが壊れると同時に消える
			yield break;
		}
	}
}
