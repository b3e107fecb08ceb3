/*
 * Builds supporter GameObjects in two forms: a run version that gets a SupporterRunController and
 * the supporter material on its colliders, and a menu version whose Rigidbody2D is destroyed. Sync
 * creation loads the prefab from Resources under Prefabs/Supporters/SupporterN. Async creation
 * loads the asset bundle described by master data and reports back through Kuchen topics, calling
 * completed or failed. Both paths end in a SupporterCreater that instantiates, names, tags, layers
 * and sets sprite sorting.
 */
using UnityEngine;
using Kuchen;
using TopicNames = GalmeNo.Topic.AssetLoader.LoadAsync;

public class SupporterFactory : MonoBehaviour {

    public PhysicsMaterial2D supporterMaterial;

    public delegate void Completed(GameObject instance);
    /// <summary>
    /// Shared last step of every create path; it receives a possibly null prefab and the name to
    /// give the instance.
    /// </summary>
    private delegate GameObject SupporterCreater(GameObject prefabs, string supporterName);

    private string baseURL{
		get {
			return Config.Get("Url", "AssetBundle");
		}
	}

	public GameObject Create(int supporterID) {
        return CreateSupporterSync(supporterID, CreateSupporterForRun);
    }

	public GameObject CreateMenu(int supporterID) {
        return CreateSupporterSync(supporterID, CreateSupporterForMenu);
    }

	public void CreateAsync(int supporterID, Completed completed, System.Action<string> failed) {
        CreateSupporterAsync(supporterID, CreateSupporterForRun, completed, failed);
    }

	public void CreateMenuAsync(int supporterID, Completed completed, System.Action<string> failed) {
        CreateSupporterAsync(supporterID, CreateSupporterForMenu, completed, failed);
    }

	/// <summary>
	/// Cancels by the SupporterN asset name; for example, supporterID 12 cancels "Supporter12".
	/// </summary>
	public void Cancel(int supporterID) {
		string assetName = string.Format("Supporter{0}", supporterID);
		GalmeNo.AssetLoader.Cancel(assetName);
	}

    private GameObject CreateSupporterSync(int supporterID, SupporterCreater creater) {
        string supporterName = string.Format("Supporter{0}", supporterID);
        GameObject prefabs = Resources.Load<GameObject>(string.Format("Prefabs/Supporters/{0}", supporterName));
        return creater(prefabs, supporterName);
    }

    private void CreateSupporterAsync(int supporterID, SupporterCreater creater, Completed completed, System.Action<string> failed) {
        // These four IDs skip the bundle load and complete synchronously from Resources before
        // this method returns; completed may receive null if the prefab is missing.
        if (supporterID == 1000 ||  supporterID == 2000 || supporterID == 3000 ||supporterID == 4000) {
            completed(CreateSupporterSync(supporterID, creater));
            return;
        }

        // The master-data entry supplies the bundle name, which builds both topic names, and the
        // version saved after a fresh download.
        AssetBundleVersion abv = GameData.masterData.GetAssetBundleVersion(string.Format("Supporter{0}", supporterID));
        string successTopic = TopicNames.Succeed(abv.bundle_name);
        string failTopic = TopicNames.Failed(abv.bundle_name);
        this.Subscribe<AssetBundle, bool>(successTopic, (AssetBundle bundle, bool fromCache) => {
            // The instance name comes from the bundle name with "supporter" replaced by
            // "Supporter", so supporter12 becomes Supporter12.
            completed(creater(bundle.GetMainAsset<GameObject>(), abv.bundle_name.Replace("supporter", "Supporter")));
            // Only loads that did not come from cache record the version under the bundle name in
            // GamePlayerPrefs.
            if(!fromCache) GamePlayerPrefs.SaveDictValue(GamePlayerPrefs.AssetBundleDownloadType1, abv.bundle_name, abv.version.ToString());
        }).Once();
        this.Subscribe<string>(failTopic, failed).Once();

		// The load itself starts from a coroutine on this component 0.03125 seconds later, after
		// both subscriptions are registered.
		StartCoroutine(Util.DelayProcedure(0.03125f, () => {
			Util.AssetBundleLoadAsync(abv);
		}));
    }

    private GameObject CreateSupporterForRun(GameObject prefabs, string supporterName) {
        // A missing prefab yields null instead of an instance, so callers must check the result.
        if (prefabs == null) return null;
        GameObject instance = Instantiate(prefabs);
        instance.name = supporterName;
        instance.tag = "Supporter";
        instance.layer = LayerMask.NameToLayer("Supporter");
		instance.AddComponent<SupporterRunController>();
        foreach (var collider in instance.GetComponents<Collider2D>()) {
            collider.sharedMaterial = supporterMaterial;
        }
        var spriteRenderer = instance.GetComponent<SpriteRenderer>();
        spriteRenderer.sortingLayerName = "BG";
        spriteRenderer.sortingOrder = 9;
        // Each instance gets its own new material using the Sprites/Default shader.
        spriteRenderer.material = new Material(Shader.Find("Sprites/Default"));
        prefabs.transform.position = new Vector3(-24f, 2f, 0f);
        return instance;
    }

    private GameObject CreateSupporterForMenu(GameObject prefabs, string supporterName) {
        if (prefabs == null) return null;
        GameObject instance = Instantiate(prefabs);
        instance.name = "Supporter";
        instance.tag = "Supporter";
        instance.layer = LayerMask.NameToLayer("Supporter");
        // The menu copy loses its Rigidbody2D, so physics does not move it.
        Destroy(instance.GetComponent<Rigidbody2D>());
        var spriteRenderer = instance.GetComponent<SpriteRenderer>();
        spriteRenderer.sortingLayerName = "BG";
        spriteRenderer.sortingOrder = 9;
        spriteRenderer.material = new Material(Shader.Find("Sprites/Default"));
        prefabs.transform.position = new Vector3(-24f, 2f, 0f);
        return instance;
    }
}
