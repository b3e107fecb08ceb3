using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Adult 生成用
/// </summary>
public class AdultFactory : MonoBehaviour {
	public delegate void Completed(GameObject instance);
	private delegate GameObject AdultCreater(GameObject prefabs, string adultName);

	/// <summary>
	/// Adult を生成する
	/// </summary>
	/// <param name="adultID">生成する Adult のID</param>
	public GameObject Create(int adultID) {
		// Loads "Prefabs/Adults/Adult{id}" from Resources, e.g. id 3 gives
		// "Prefabs/Adults/Adult3". Returns null when no prefab has that name.
		return CreateAdultSync(adultID, CreateAdultForRun);
	}

	/// <summary>
	/// Adult の生成を非同期で行う
	/// </summary>
	/// <param name="adultID">生成する Adult のID</param>
	/// <param name="completed">成功時に呼ぶメソッド</param>
	/// <param name="failed">失敗時に呼ぶメソッド</param>
	public void CreateAsync(int adultID, Completed completed, UnityAction<string> failed) {
		CreateAdultAsync(adultID, CreateAdultForRun, completed, failed);
	}

	/// <summary>
	/// Adult の生成を同期で行う
	/// </summary>
	/// <param name="adultID">生成する Adult のID</param>
	/// <param name="creater">AdultTypeごとに専用のメソッドを呼ぶため渡す用</param>
	GameObject CreateAdultSync(int adultID, AdultCreater creater) {
		string adultName = string.Format("Adult{0}", adultID);
		GameObject prefab = Resources.Load<GameObject>(string.Format("Prefabs/Adults/{0}", adultName));
		return creater(prefab, adultName);
	}

	/// <summary>
	/// Asset Bundle から Adult の生成を非同期で行う
	/// </summary>
	/// <param name="adultID">生成する Adult のID</param>
	/// <param name="creater">AdultTypeごとに専用のメソッドを呼ぶため渡す用</param>
	/// <param name="completed">成功時に呼ぶメソッド</param>
	/// <param name="failed">失敗時に呼ぶメソッド</param>
	void CreateAdultAsync(int adultID, AdultCreater creater, Completed completed, UnityAction<string> failed) {
		string adultName = string.Format("Adult{0}", adultID);
		AssetBundleVersion abv = GameData.masterData.GetAssetBundleVersion(adultName);
		UnityAction<AssetBundle, bool> succeed = (AssetBundle bundle, bool fromCache) => {
			// The instance takes the bundle name from the version record, not "Adult{id}".
			// completed gets null if the bundle's main asset is not a GameObject.
			completed(creater(bundle.GetMainAsset<GameObject>(), abv.bundle_name));
		};
		Util.AssetBundleLoadAsync(abv, succeed, failed);
	}

	/// <summary>
	/// スコア更新用 Adult を生成する
	/// </summary>
	/// <param name="prefabs">生成元データ</param>
	/// <param name="adultName">生成するインスタンスの名前</param>
	GameObject CreateAdultForRun(GameObject prefabs, string adultName) {
		// A missing prefab gives null instead of throwing, so callers must check the result.
		if(prefabs == null) {
			return null;
		}

		GameObject instance = Instantiate(prefabs);

		var charasr = instance.GetComponent<SpriteRenderer>();
		charasr.sortingLayerName = "Default";
		charasr.sortingOrder = 3;
		instance.name = adultName;

		// The prefab must have a child "RocketEffect" with a SpriteRenderer, or this line throws.
		var effect = instance.transform.Find("RocketEffect");
		var effectsr = effect.GetComponent<SpriteRenderer>();
		effectsr.sortingLayerName = "Default";
		// Order 4 is one above the character's 3, so the effect draws in front of it.
		effectsr.sortingOrder = 4;

		instance.AddComponent<AdultRunController>();

		return instance;
	}
}
