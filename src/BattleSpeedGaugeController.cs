/*
 * Shows the battle speed level as one of ten gauge sprites. During unrivaled mode, or while
 * debugFlg is set, it also cycles the surrounding frame through six rainbow sprites. A
 * StateMachine moves from Construct to Initialize and then between Run and Rainbow. Construct
 * starts the frame-atlas load and picks gauge sprites. Initialize waits for the ground controller
 * and the scene. Run and Rainbow update only while gameModeType is 1. Frame sprites come from a
 * localized asset bundle and fall back to the Japanese resources when that load fails.
 */
using UnityEngine;
using GalmeNo;
using System;
using System.Linq;
using Random = UnityEngine.Random;

public class BattleSpeedGaugeController : MonoBehaviour
{
	public bool debugFlg;
	public bool rainbowFlg = true;

	private enum State
	{
		Construct = 0,
		Initialize,
		Run,
		Rainbow,
	}

	StateMachine<State> stateMachine;

	SpriteRenderer gaugeRenderer;
	SpriteRenderer frameRenderer;

	Sprite defaultFrameSprite;

	Sprite[] gaugeSprites = new Sprite[10];
	Sprite[] rainbowFrameSprites = new Sprite[6];

	int displayLv = -1;
	int animationCount;

	const int		AnimationSpeed	= 4;
	const int		AnimationFrameMax = 24;

	BattleSceneController scene;
	BattleGroundController groundController;

	string baseURL { get { return Config.Get("Url", "AssetBundle"); } }
	string bundleName { get { return L10n.Get("BattleSpeedFrameAtlas"); } }

	void Awake()
	{
		stateMachine = new StateMachine<State>();
		stateMachine.Add(State.Construct, ConstructEnter, ConstructUpdate);
		stateMachine.Add(State.Initialize, null, InitializeUpdate);
		stateMachine.Add(State.Run, RunEnter, RunUpdate);
		stateMachine.Add(State.Rainbow, RainbowEnter, RainbowUpdate);
		stateMachine.SetState(State.Construct);
	}

	void Update()
	{
		stateMachine.Update();
	}


	void ConstructEnter()
	{

		// The bundle loads asynchronously; ConstructUpdate waits on AssetLoader.isRunning before
		// it uses defaultFrameSprite.
		SetFrameSpriteL10N();

		
		var sprites = Resources.LoadAll<Sprite>("Sprites/Session/UI/BattleUIAtlas");

		// Slot i holds "speed_{i+1}", so speed level 0 shows speed_1.
		for (var i = 0; i < gaugeSprites.Length; i++) {
			gaugeSprites [i] = sprites.Find (s => s.name.Equals (string.Format ("speed_{0}", i + 1)));
		}
	}

	void ConstructUpdate()
	{
		if (AssetLoader.isRunning) {
			return;
		}

		// Renderers found on earlier frames are kept. The frame renderer sits on the parent, and
		// the state retries each frame until both exist.
		gaugeRenderer = gaugeRenderer ?? GetComponent<SpriteRenderer>();
		frameRenderer = frameRenderer ?? transform.parent.GetComponent<SpriteRenderer>();

		if (!gaugeRenderer || !frameRenderer) {
			return;
		}

		gaugeRenderer.sprite = gaugeSprites[0];
		frameRenderer.sprite = defaultFrameSprite;

		stateMachine.SetState(State.Initialize);
	}

	void InitializeUpdate()
	{
		groundController = RefCache.Get<BattleGroundController>("BattleGroundController");
		scene = PlayersManager.instance.scene;

		// This retries every frame until both references resolve.
		if (!groundController || !scene) {
			return;
		}

		stateMachine.SetState(State.Run);
	}


	void RunEnter()
	{
		frameRenderer.sprite = defaultFrameSprite;
	}

	void RunUpdate()
	{
		// Outside gameModeType 1 the gauge stays on its last sprite.
		if (scene.gameModeType != 1) {
			return;
		}

		GaugeLevelUpdate();

		if (scene.isUnrivalMode || debugFlg) {
			stateMachine.SetState(State.Rainbow);
		}
	}

	void RainbowEnter()
	{
		animationCount = 0;
	}

	void RainbowUpdate()
	{
		if (scene.gameModeType != 1)
			return;

		GaugeLevelUpdate ();

		if (!scene.isUnrivalMode && !debugFlg) {
			stateMachine.SetState(State.Run);
			return;
		}

		// The counter wraps at 24 and is divided by 4, so each of the six frame sprites shows for
		// 4 updates; for example, count 13 gives sprite 3.
		animationCount = (animationCount + 1) % AnimationFrameMax;

		frameRenderer.sprite = rainbowFrameSprites [animationCount / AnimationSpeed];
	}

	void GaugeLevelUpdate()
	{
		// The sprite is reassigned only when the level changes. Levels above 9 clamp to the last
		// gauge sprite.
		if (displayLv != groundController.speedLevel) {
			displayLv = groundController.speedLevel;

			displayLv = Math.Min(displayLv, gaugeSprites.Length - 1);
			
			gaugeRenderer.sprite = gaugeSprites [displayLv];
		}
	}


	void SetFrameSpriteJA ()
	{
		var sprites = Resources.LoadAll<Sprite> ("Sprites/Session/JP/BattleSpeedFrameAtlas");

		defaultFrameSprite = sprites.Find (s => s.name.Equals ("speed_frame"));

		for (var i = 0; i < rainbowFrameSprites.Length; i++) {
			rainbowFrameSprites[i] = sprites.Find(s => s.name.Equals(string.Format("speed_frame_ra{0}", i + 1)));
		}
	}

	void SetFrameSpriteL10N()
	{
		var version = GameData.masterData.GetAssetBundleVersion (bundleName);
		Util.AssetBundleLoadAsync (version, OnSucceed, OnFailed);
	}

	void OnSucceed (AssetBundle bundle, bool fromCache)
	{
		// Frame sprites are matched by exact name within the bundle's sub-assets.
		var sprites = bundle.LoadAssetWithSubAssets<Sprite>(bundleName);
	
		defaultFrameSprite = sprites.Find(s => s.name.Equals("speed_frame"));
		for (var i = 0; i < rainbowFrameSprites.Length; i++) {
			var targetName = string.Format ("speed_frame_ra{0}", i + 1);
			rainbowFrameSprites [i] = sprites.Find (s => targetName.Equals (s.name));
		}
	}

	void OnFailed(string errorMessage)
	{
		// Falls back to the Japanese frame sprites bundled in Resources.
		SetFrameSpriteJA();
	}
}
