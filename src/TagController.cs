/*
 * Shows a player tag sprite for one slot, either above the player or pinned to the camera's left
 * or right edge as an off-screen marker. The public ChangeTag sets the slot, sprite, sorting and
 * local x. Construct waits for a slot, camera, scene and matching controller; Initialize starts a
 * bundle load and waits for the loader to go idle; Run updates visibility and height. A successful
 * load replaces tags[4] with the same-named bundle sprite and reapplies ChangeTag.
 */
using UnityEngine;
using System.Linq;

public class TagController : MonoBehaviour {
	public bool cameraLMode;  //カメラ左に配置するか
	public bool cameraRMode; //カメラ右に配置するか
	public Sprite[] tags;
	private enum State {
		Construct,
		Initialize,
		Run,
	};

	StateMachine<State> stateMachine;

	private BattlePlayerController player;
	private BattleCameraController battleCamera;
	private BattleSceneController scene;

	/// <summary>
	/// 0 means unassigned, and Construct waits until ChangeTag sets a slot.
	/// </summary>
	private int slot;

	// 新ダウンローダ
	private string baseURL { get { return Config.Get("Url","AssetBundle"); } }
	
	// 使用しているアセットバンドル名
	private string bundleName { get { return L10n.Get("BattleTagAtlas"); } }

	void Awake () {
		stateMachine = new StateMachine<State> ();

		stateMachine.Add (State.Construct, null, ConstructUpdate, null);

		stateMachine.Add (State.Initialize, InitializeEnter, InitiazlieUpdate, null);
		stateMachine.Add (State.Run, null, RunUpdate, null);

		stateMachine.SetState (State.Construct);
	}

	void Update () {
		stateMachine.Update ();
	}

	private void ConstructUpdate () {

		if (slot == 0) return;

		PlayersManager manager = PlayersManager.instance;

		this.battleCamera = RefCache.Get<BattleCameraController> ("CameraController");
		if (!this.battleCamera) return;

		this.scene = RefCache.Get<BattleSceneController> ("BattleSceneController");
		if (!this.scene) return;

		this.player = manager.playerControllers.Values.FirstOrDefault(m => m.slot == this.slot);
		if (!this.player) return;

		if (cameraLMode || cameraRMode) {
			// Edge tags start hidden and appear only by distance in Run.
			GetComponent<Renderer> ().enabled = false;
		}

		stateMachine.SetState (State.Initialize);
	}

	private void InitializeEnter () {
		SetTagSpriteL10N ();
	}

	private void InitiazlieUpdate () {
		if (GalmeNo.AssetLoader.isRunning ) return;
		stateMachine.SetState (State.Run);
	}

	private void RunUpdate () {

		//CameraLMode,cameraRモードの時は常にchase以外は不可視
		if (cameraLMode || cameraRMode) {
			// Outside gameModeType 1, edge tags are hidden and the rest of the update is skipped.
			if(scene.gameModeType != 1){
				if(GetComponent<Renderer>().enabled){
					GetComponent<Renderer>().enabled = false;
				}
				return;
			}
		}

		// Unity's overloaded == also treats a destroyed controller as null, which deactivates the
		// tag.
		if (this.player == null) {
			gameObject.SetActive (false);
			return;
		}

		if (cameraLMode || cameraRMode) {
			//カメラLモードの時は常に高さを固定する
			Vector3 pos =transform.position;
			// Edge tags sit 6 units below the player.
			pos.y = player.transform.position.y-6;
			transform.position = pos;
		}

		if (cameraLMode) {
			// 20m以上離れていたら常時この位置に
			if ((player.transform.position.x - battleCamera.transform.position.x) < -20) {
				GetComponent<Renderer> ().enabled = true;
			} else {
				GetComponent<Renderer> ().enabled = false;
			}

		}
		if (cameraRMode) {
			// 20m以上離れていたら常時この位置に
			if ((player.transform.position.x - battleCamera.transform.position.x) > 20) {
				GetComponent<Renderer> ().enabled = true;
			} else {
				GetComponent<Renderer> ().enabled = false;
			}
		}
	}

	public void ChangeTag (int no) {
		slot = no;
		PlayersManager manager = PlayersManager.instance;

		// For a disconnected slot, the slot number is stored but the sprite and position are
		// unchanged.
		if (manager.disConnectedSlot.Contains (no)) 
			return;
		
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();

		// The local player gets tags[4] on the Player layer at order 6; any other slot n uses
		// tags[n-1] at order 4-n, so slot 1 (order 3) draws above slot 3 (order 1).
		if (no == manager.myStatus.slot) {
			spriteRenderer.sprite = tags [4];
			spriteRenderer.sortingLayerName = "Player";
			spriteRenderer.sortingOrder = 6;
		} else {
			spriteRenderer.sprite = tags[no - 1];
			spriteRenderer.sortingOrder = 4 - no;
		}

		// 座標を変える処理を追加
		Vector3 pos = transform.localPosition;

		// Edge tags use a fixed local x of minus or plus 17.5.
		if (cameraLMode) {
			pos.x = -17.5f;
		} else if (cameraRMode) {
			pos.x = 17.5f;
		} else {
			pos.x = no / 10;
		}

		transform.localPosition = pos;

	}

	private void SetTagSpriteL10N() {
		AssetBundleVersion assetBundleVersion = GameData.masterData.GetAssetBundleVersion (bundleName);
		Util.AssetBundleLoadAsync (assetBundleVersion, OnSucceed, OnFailed);
	}

	private void OnSucceed (AssetBundle bundle, bool fromCache) {
		Sprite[] sprites = bundle.LoadAssetWithSubAssets<Sprite>( bundleName );

		// Only tags[4] is replaced, matched by its current sprite's name.
		tags[4] = ArrayExtensions.Find(
			sprites,
			s => tags[4].name.Equals(s.name) );

		// Reapplied so the new sprite shows if this tag is the local player's.
		ChangeTag(slot);
	}

	private void OnFailed( string errorMessage) {
	}
}
