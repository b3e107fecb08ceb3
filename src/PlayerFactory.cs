/*
 * Builds player GameObjects for each game mode from a per-costume prefab. The synchronous path
 * loads "Prefabs/Players/Player{id}" from Resources, falling back to Player1000, and hands it to a
 * mode-specific builder. The asynchronous path loads the costume's asset bundle through GalmeNo
 * topic subscriptions, then runs the same builder. ID 1000 takes the synchronous path instead.
 * Each builder instantiates the prefab, sets its tag, layer and sprite sorting, adds that mode's
 * components, and places the player at (-16, 0, 0).
 */
using System;
using UnityEngine;
using GalmeNo;
using Kuchen;

public class PlayerFactory : MonoBehaviour {
	/// <summary>
	/// Receives the finished player object.
	/// </summary>
	public delegate void Completed(GameObject instance);
	/// <summary>
	/// Mode-specific builder: takes the loaded prefab and the name used for the instance.
	/// </summary>
	private delegate GameObject PlayerCreater(GameObject prefabs, string cosplayName);
	
	public GameObject playerEffectPrefabs = null;
	public PhysicsMaterial2D playerMaterial = null;
	
	public GameObject Create(int cosplayID) {
		return CreatePlayerSync(cosplayID, CreatePlayerForRun);
	}
	
	public GameObject CreateMenu(int cosplayID) {
		return CreatePlayerSync(cosplayID, CreatePlayerForMenu);
	}
	
	public GameObject CreateBattle(int cosplayID) {
		return CreatePlayerSync(cosplayID, CreatePlayerForBattle);
	}
	
	public GameObject CreateGacha(int cosplayID) {
		return CreatePlayerSync(cosplayID, CreatePlayerForGacha);
	}
	
	public GameObject CreateRival(int cosplayID) {
		return CreatePlayerSync(cosplayID, CreatePlayerForRival);
	}
	
	public GameObject CreateMarahonDemo(int cosplayID) {
		return CreatePlayerSync(cosplayID, CreatePlayerForMarathonDemo);
	}
	
	public void CreateAsync(int cosplayID, Completed completed, Action<String> failed) {
		CreatePlayerAsync(cosplayID, CreatePlayerForRun, completed, failed);
	}
	
	public void CreateMenuAsync(int cosplayID, Completed completed, Action<String> failed) {
		CreatePlayerAsync(cosplayID, CreatePlayerForMenu, completed, failed);
	}
	
	public void CreateBattleAsync(int cosplayID, Completed completed, Action<String> failed) {
		CreatePlayerAsync(cosplayID, CreatePlayerForBattle, completed, failed);
	}
	
	public void CreateGachaAsync(int cosplayID, Completed completed, Action<String> failed) {
		CreatePlayerAsync(cosplayID, CreatePlayerForGacha, completed, failed);
	}
	
	public void CreateRivalAsync(int cosplayID, Completed completed, Action<String> failed) {
		CreatePlayerAsync(cosplayID, CreatePlayerForRival, completed, failed);
	}
	
	public void CreateMarathonDemoAsync(int cosplayID, Completed completed, Action<String> failed) {
		CreatePlayerAsync(cosplayID, CreatePlayerForMarathonDemo, completed, failed);
	}
	
	/// <summary>
	/// Cancels through AssetLoader using the same "Player{id}" name the synchronous path builds.
	/// </summary>
	public void Cancel(int cosplayID) {
		string cosplayName = string.Format("Player{0}", cosplayID);
		AssetLoader.Cancel(cosplayName);
	}

	private string baseURL {
		get {
			return Config.Get("Url", "AssetBundle");
		}
	}
	
	private GameObject CreatePlayerSync(int cosplayID, PlayerCreater creater) {
		string cosplayName = string.Format("Player{0}", cosplayID);
		GameObject prefabs = Resources.Load<GameObject>(string.Format("Prefabs/Players/{0}", cosplayName));
		// Unity's null check covers a missing resource, and costume 1000 becomes the fallback. For
		// example, ID 1234 with no resource is built from Player1000 but still receives the name
		// "Player1234", which the run and battle builders assign.
		prefabs = prefabs != null ? prefabs : Resources.Load<GameObject>("Prefabs/Players/Player1000");
		return creater(prefabs, cosplayName);
	}
	
	private void CreatePlayerAsync(int cosplayID, PlayerCreater creater, Completed completed, Action<String> failed) {
		// Costume 1000 is built from Resources without any bundle. In that case completed runs
		// before this method returns, and failed is never called.
		if(cosplayID == 1000) {
			completed(CreatePlayerSync(cosplayID, creater));
			return;
		}
		var abv = GameData.masterData.GetAssetBundleVersion(string.Format("Player{0}", cosplayID));
		// Both topics are keyed by the bundle name, so the handlers react only to this bundle's
		// outcome.
		var succeed = GalmeNo.Topic.AssetLoader.LoadAsync.Succeed(abv.bundle_name);
		var error = GalmeNo.Topic.AssetLoader.LoadAsync.Failed(abv.bundle_name);
		Action<AssetBundle, bool> created = (bundle, fromCache) => {
			// Replace maps "player" to "Player", so a bundle named "player1234" yields the same
			// "Player1234" name as the synchronous path.
			completed(creater(bundle.GetMainAsset<GameObject>(), abv.bundle_name.Replace("player", "Player")));
			// The version is recorded in GamePlayerPrefs only after a fresh download. Bundles
			// served from cache leave the stored value as it is.
			if(!fromCache) {
				GamePlayerPrefs.SaveDictValue(GamePlayerPrefs.AssetBundleDownloadType1, abv.bundle_name, abv.version.ToString());
			}
		};
		// Both handlers are subscribed before the load is started below, each for a single
		// delivery.
		this.Subscribe<AssetBundle, bool>(succeed, created).Once();
		this.Subscribe<string>(error, failed).Once();
		// The bundle load is started after a delay of 0.015625 seconds.
		StartCoroutine(Util.DelayProcedure(0.015625f, () => {
			Util.AssetBundleLoadAsync(abv);
		}));
	}

	private GameObject CreatePlayerForRun(GameObject prefabs, string cosplayName) {
		GameObject player = (GameObject)GameObject.Instantiate(prefabs);
		player.name = cosplayName;
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		// Every builder expects a child at "SpriteBase/Sprite" carrying a SpriteRenderer. Without
		// it, the next line dereferences null.
		var spritePlayer = player.transform.Find("SpriteBase/Sprite");
		var spriteRenderer = spritePlayer.GetComponent<SpriteRenderer>();
		spriteRenderer.sortingLayerName = "Player";
		// Assigns a fresh material using the Sprites/Default shader.
		spriteRenderer.material = new Material(Shader.Find("Sprites/Default"));
		var playerEffectObject = (GameObject)GameObject.Instantiate(playerEffectPrefabs);
		playerEffectObject.name = "PlayerEffectController";
		// Parented to the player, so the effect controller moves with it.
		playerEffectObject.transform.parent = player.transform;
		playerEffectObject.transform.position = player.transform.position;
		player.AddComponent<PlayerController>();
		var collider2Ds = player.GetComponents<Collider2D>();
		// Every 2D collider on the root gets playerMaterial as its shared physics material.
		for(int i = collider2Ds.Length - 1; i >= 0; --i) {
			collider2Ds[i].sharedMaterial = playerMaterial;
		}
		var rig2D = player.GetComponent<Rigidbody2D>();
		// Continuous collision detection, also applied in the battle and rival builders.
		rig2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		if(GameData.isAutoPlay) {
			player.AddComponent<Poison>();
		}
		// All six builders use this same starting position.
		player.transform.position = new Vector3(-16f, 0f, 0f);
		return player;
	}

	private GameObject CreatePlayerForMenu(GameObject prefabs, string cosplayName) {
		GameObject player = (GameObject)GameObject.Instantiate(prefabs);
		// The menu player is always named "Player", whatever the costume.
		player.name = "Player";
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		// Without a Rigidbody2D, physics does not move the menu player.
		GameObject.Destroy(player.GetComponent<Rigidbody2D>());
		var spritePlayer = player.transform.Find("SpriteBase/Sprite");
		var spriteRenderer = spritePlayer.GetComponent<SpriteRenderer>();
		spriteRenderer.sortingLayerName = "Player";
		spriteRenderer.material = new Material(Shader.Find("Sprites/Default"));
		player.transform.position = new Vector3(-16f, 0f, 0f);
		return player;
	}

	private GameObject CreatePlayerForBattle(GameObject prefabs, string cosplayName) {
		GameObject player = (GameObject)GameObject.Instantiate(prefabs);
		player.name = cosplayName;
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		var playerEffectObject = (GameObject)GameObject.Instantiate(playerEffectPrefabs);
		playerEffectObject.name = "PlayerEffectController";
		playerEffectObject.transform.parent = player.transform;
		playerEffectObject.transform.position = player.transform.position;
		var playerTagPrefabs = Resources.Load<GameObject>("Prefabs/Battle/PlayerTag");
		var playerTagObject = (GameObject)GameObject.Instantiate(playerTagPrefabs);
		playerTagObject.name = "PlayerTag";
		playerTagObject.transform.parent = player.transform;
		// The name tag floats 3.8 units above the player's origin.
		playerTagObject.transform.localPosition = new Vector3(0f, 3.8f, 0f);
		player.AddComponent<BattlePlayerController>();
		var collider2Ds = player.GetComponents<Collider2D>();
		for(int i = collider2Ds.Length - 1; i >= 0; --i) {
			collider2Ds[i].sharedMaterial = playerMaterial;
		}
		var spritePlayer = player.transform.Find("SpriteBase/Sprite");
		var spriteRenderer = spritePlayer.GetComponent<SpriteRenderer>();
		spriteRenderer.sortingLayerName = "Player";
		spriteRenderer.material = new Material(Shader.Find("Sprites/Default"));
		var rig2D = player.GetComponent<Rigidbody2D>();
		rig2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		player.transform.position = new Vector3(-16f, 0f, 0f);
		return player;
	}

	private GameObject CreatePlayerForGacha(GameObject prefabs, string cosplayName) {
		GameObject player = (GameObject)GameObject.Instantiate(prefabs);
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		var rig2D = player.GetComponent<Rigidbody2D>();
		// Gravity scale is read before the Rigidbody2D is destroyed and is handed to
		// GachaPlayerController.
		var gravity = rig2D.gravityScale;
		GameObject.Destroy(rig2D);
		player.name = "Player";
		var spritePlayer = player.transform.Find("SpriteBase/Sprite");
		var spriteRenderer = spritePlayer.GetComponent<SpriteRenderer>();
		spriteRenderer.sortingLayerName = "Player";
		spriteRenderer.material = new Material(Shader.Find("Sprites/Default"));
		var playerController = player.AddComponent<GachaPlayerController>();
		playerController.cosplayName = cosplayName;
		playerController.gravityScale = gravity;
		var randomActionPublisher = player.AddComponent<RandomActionPublisher>();
		// RandomActionPublisher is configured with bounds of 3 and 6 seconds.
		randomActionPublisher.minWaitSeconds = 3f;
		randomActionPublisher.maxWaitSeconds = 6f;
		player.transform.position = new Vector3(-16f, 0f, 0f);
		return player;
	}
	
	private GameObject CreatePlayerForRival(GameObject prefabs, string cosplayName) {
		GameObject player = (GameObject)GameObject.Instantiate(prefabs);
		// Untagged, unlike the run, menu, battle and gacha players, yet still on the Player layer.
		player.tag = "Untagged";
		player.layer = LayerMask.NameToLayer("Player");
		var playerAnimation = player.AddComponent<PlayerAnimation>();
		playerAnimation.Initialize(cosplayName, PlayerAnimation.Type.Rival);
		var playerController = player.AddComponent<RivalPlayerController>();
		var collider2Ds = player.GetComponents<Collider2D>();
		for(int i = collider2Ds.Length - 1; i >= 0; --i) {
			collider2Ds[i].sharedMaterial = playerMaterial;
		}
		var spritePlayer = player.transform.Find("SpriteBase/Sprite");
		var spriteRenderer = spritePlayer.GetComponent<SpriteRenderer>();
		// Drawn in the BG sorting layer at order 9 rather than the Player layer; the marathon demo
		// uses the same setting.
		spriteRenderer.sortingLayerName = "BG";
		spriteRenderer.sortingOrder = 9;
		spriteRenderer.material = new Material(Shader.Find("Sprites/Default"));
		var rig2D = player.GetComponent<Rigidbody2D>();
		rig2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		player.transform.position = new Vector3(-16f, 0f, 0f);
		return player;
	}

	private GameObject CreatePlayerForMarathonDemo(GameObject prefabs, string cosplayName) {
		GameObject player = (GameObject)GameObject.Instantiate(prefabs);
		player.name = "Demo:" + cosplayName;
		player.tag = "Untagged";
		player.layer = LayerMask.NameToLayer("Player");
		// Both collider types are removed. Destroy takes effect at the end of the frame.
		GameObject.Destroy(player.GetComponent<BoxCollider2D>());
		GameObject.Destroy(player.GetComponent<CircleCollider2D>());
		var spritePlayer = player.transform.Find("SpriteBase/Sprite");
		var spriteRenderer = spritePlayer.GetComponent<SpriteRenderer>();
		spriteRenderer.sortingLayerName = "BG";
		spriteRenderer.sortingOrder = 9;
		spriteRenderer.material = new Material(Shader.Find("Sprites/Default"));
		player.AddComponent<MarathonDemo>();
		player.transform.position = new Vector3(-16f, 0f, 0f);
		return player;
	}
}
