/*
 * Spawns pooled bananas one at a time, at a fixed offset from the camera, while banana mode is on.
 * StartBananaMode sets how many remain and spreads them evenly over duration seconds. Update
 * accumulates time and creates one banana each interval until the count goes negative, then ends
 * the mode. Nothing happens until both the camera and the scene have been found.
 */
using UnityEngine;

public class BananaFactory : MonoBehaviour {
	public Vector3 startPosition = new Vector3(-24.0f, 10.0f, 0.0f);
	public GameObject prefabs;
	public float duration = 10f;
	private float factoryInterval = 0.5f;

	private bool innerAwake = false;
	private bool bananaMode = false;

	private GameObject instance;
	private PrefabPool pool;
	private int factoryCount = 0;
	private float timer = 0.0f;

	private BattleCameraController runCamera;
	private BattleSceneController scene;

	void Update () {
	
		if (!this.innerAwake) {
			this.InnerAwake ();
			return;
		}

		if (this.bananaMode) {
			timer += Time.deltaTime;
			if (timer < factoryInterval) {
				return;
			}
			// factoryCount is checked before it is decremented, so a count of 3 creates bananas at
			// 3, 2, 1 and 0: four in all.
			if ( this.prefabs != null && factoryCount >= 0) {
				BananaCreate ();
				factoryCount--;
				timer = 0.0f;
			} else {
				//生成終了
				EndBananaMode ();
			}

		}

	}


	private void BananaCreate () {
		// The offset follows the camera, so bananas appear at the same place on screen; a camera
		// at (100, 0, -10) gives (76, 10, 0).
		var offset = this.startPosition + this.runCamera.transform.position;
		offset.z = 0.0f;
		pool = PoolContainer.GetPool (this.prefabs);
		instance = pool.AllocateInstance ();

		instance.transform.parent = transform;
		instance.transform.position = offset;



		if (this.scene.gameModeType == BattleSetting.GameMode.Practice) {
			AudioPlayer.PlaySE ("Banana");
		}
	}

	public void StartBananaMode(int count) {
		if (this.prefabs == null) {
			return;
		}

		if (this.scene.gameModeType == BattleSetting.GameMode.Practice) {
			AudioUtil.PlayVoice("banana_coming");
		}

		factoryCount = count;
		timer = 0.0f;
		// With the default 10 s and a count of 20 the interval is 0.5 s. A count of 0 makes the
		// interval infinite, so Update never creates a banana and the mode stays on until
		// EndBananaMode.
		factoryInterval = duration / (float)count;

		this.bananaMode = true;
	}

	public void EndBananaMode() {
		this.bananaMode = false;
	}

	private void InnerAwake() {
		this.runCamera = RefCache.Get<BattleCameraController> ("CameraController");
		if (!this.runCamera) {
			return;
		}
		this.scene = RefCache.Get<BattleSceneController> ("BattleSceneController");
		if (!this.scene) {
			return;
		}

		this.innerAwake = true;
	}
}
