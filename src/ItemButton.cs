/*
 * Runs the battle item slot. Picking up an item box plays a roulette, and the item is chosen by
 * weight for the player's distance rank. The item is shown for DelayTime and then applied, and it
 * stays visible for the effect's duration. A StateMachine moves from Construct (gathering scene
 * references) and Initialize (loading item sprites) into Empty, Shuffle, HasItems and UseItems.
 * ItemBoxGet enters Shuffle, and ItemChoiced leaves it for HasItems. Effects go through the
 * player, the sweets and banana factories and the scene's send methods. Each effect sets
 * durationTime, and UseItems waits on it.
 */
using UnityEngine;
using GalmeNo;
using System;
using System.Linq;
using System.Collections.Generic;

public class ItemButton : MonoBehaviour
{
	/// <summary>
	/// A nonzero testID makes ItemChoice return it instead of a weighted pick.
	/// </summary>
	public BattleItemRatio.ItemID testID;

	private enum State
	{
		Construct = 0,
		Initialize,
		Empty,
		Shuffle,
		HasItems,
		UseItems,
	}

	StateMachine<State> stateMachine;

	Animator anime;
	SpriteRenderer itemRenderer;

	int itemIndex;
	bool constructed;
	float elapsedTime;
	float durationTime;

	TouchController touch;

	BattleSceneController scene;
	GameObject itemObject;
	BattlePlayerController player;
	SweetsFactory sweetsFactory;
	BananaFactory bananaFactory;
	Dictionary<int, Dictionary<BattleItemRatio.ItemID, int>> itemRatio;
	
	/// <summary>
	/// Indexed by item ID; slot 0 stays empty and only IDs 1 to 23 are accepted by ItemSet.
	/// </summary>
	Sprite[] itemSprites = new Sprite[24];

	//常に表示したい（結果を表示するまでは閉じてはならぬ）
	private const float MinVisibleDuration = 3.0f;
	/// <summary>
	/// These are the sweets counts; UseItemSweets picks its voice by whether the count equals
	/// LargeCount.
	/// </summary>
	private const int LargeCount = 20;
	private const int SmallCount = 10;
	/// <summary>
	/// Seconds between showing the chosen item and applying it.
	/// </summary>
	private const float DelayTime = 0.7f;

	string baseURL { get { return Config.Get("Url", "AssetBundle"); } }
	string bundleName { get { return L10n.Get("BattleItem"); } }

	void Awake()
	{
		stateMachine = new StateMachine<State>();
		// The Construct exit sets constructed, which ItemBoxGet requires.
		stateMachine.Add(State.Construct, null, ConstructUpdate, ConstructExit);
		stateMachine.Add(State.Initialize, InitializeEnter, InitializeUpdate);
		stateMachine.Add(State.Empty, EmptyEnter, null);
		// Shuffle has no callbacks here; ItemChoiced is what moves it on to HasItems.
		stateMachine.Add(State.Shuffle, null, null);
		stateMachine.Add(State.HasItems, HasItemsEnter, HasItemsUpdate);
		stateMachine.Add(State.UseItems, UseItemsEnter, UseItemsUpdate);
		stateMachine.SetState(State.Construct);
	}

	void Update()
	{
		stateMachine.Update();
	}

	void ConstructUpdate()
	{
		// Each reference is kept once found, so later frames resume from the first missing one
		// until everything is present.
		itemObject = itemObject ? itemObject : transform.Find("item").gameObject;
		itemRenderer = itemRenderer ? itemRenderer : transform.Find("itemChoice").GetComponent<SpriteRenderer>();

		if (!itemObject || !itemRenderer) {
			return;
		}

		scene = scene ?? RefCache.Get<BattleSceneController>("BattleSceneController");

		if (!scene) {
			return;
		}

		if (!scene.initialized) {
			return;
		}

		anime = anime ? anime : GetComponent<Animator>();
		touch = touch ? touch : RefCache.Get<TouchController>("TouchController");

		if (!anime || !touch) {
			return;
		}

		player = player ?? RefCache.Get<BattlePlayerController>("PlayerController");

		if (!player) {
			return;
		}

		sweetsFactory = RefCache.Get<SweetsFactory>("SweetsFactory");
		bananaFactory = RefCache.Get<BananaFactory>("BananaFactory");

		if (!sweetsFactory || !bananaFactory) {
			return;
		}

		// itemRatio maps rank to item ID to weight.
		itemRatio = BattleParameter.instance.itemRatio;

		// The roulette object stays hidden until a box is picked up.
		itemObject.SetActive(false);

		//debug用
		if (PlayersManager.instance.TestItemID > 0)
			testID = (BattleItemRatio.ItemID)PlayersManager.instance.TestItemID;

		stateMachine.SetState(State.Initialize);
	}

	void ConstructExit()
	{
		constructed = true;
	}

	void InitializeEnter ()
	{
		// Starts the async sprite bundle load, which InitializeUpdate waits for through
		// AssetLoader.isRunning.
		SetItemSpriteL10N();
	}

	void InitializeUpdate()
	{
		if(AssetLoader.isRunning){
			return;
		}

		// An item set through ItemSet before sprites loaded is shown now and, in mode 1, used at
		// once.
		if (itemIndex > 0) {
			itemRenderer.sprite = itemSprites[itemIndex];
			itemRenderer.gameObject.SetActive(true);
		}

		// In other modes the machine stays in Initialize and repeats this check every frame.
		if (scene.gameModeType != 1) {
			return;
		}

		if (itemIndex > 0) {
			UseItem();
			return;
		}

		stateMachine.SetState(State.Empty);
	}

	void EmptyEnter()
	{
		itemRenderer.gameObject.SetActive(false);
	}

	void HasItemsEnter()
	{
		itemRenderer.sprite = itemSprites [itemIndex];
		itemRenderer.gameObject.SetActive(true);
		elapsedTime = 0;
	}

	void HasItemsUpdate()
	{
		elapsedTime += Time.deltaTime;
		// After DelayTime (0.7 s) the effect fires; the use sound plays only in mode 1.
		if (elapsedTime > DelayTime)
		{
			if (scene.gameModeType == 1) {
				AudioPlayer.PlaySE("BattleItemUse");
			}
			UseItem();
			return;
		}
	}

	void UseItemsEnter()
	{
		itemRenderer.sprite = itemSprites[itemIndex];
		itemRenderer.gameObject.SetActive(true);
		elapsedTime = 0;
		// Clearing itemIndex here makes GetCurrentItem return 0 and lets ItemBoxGet accept a new
		// box while the effect is still shown.
		itemIndex = 0;
	}

	void UseItemsUpdate()
	{
		elapsedTime += Time.deltaTime;
		// durationTime was set by the effect; Empty then hides the item sprite.
		if (elapsedTime > durationTime)
		{
			stateMachine.SetState(State.Empty);
		}
	}

	public void ItemBoxGet()
	{
		// A box is ignored before construction finishes, while an item is held, or during a
		// shuffle.
		if (!constructed) {
			return;
		}

		if (itemIndex != 0) {
			return;
		}
		if (stateMachine.IsStateEquals(State.Shuffle)) {
			return;
		}

		durationTime = 0;

		if (scene.gameModeType == 1) {
			// Picks one of the two pickup voices with even odds.
			if (Util.TrueOrFalse(0.5f))
			{
				AudioUtil.PlayVoice("toy_box_a");
			}
			else
			{
				AudioUtil.PlayVoice("toy_box_b");
			}
			AudioPlayer.PlaySE("BattleItemShuffle");
		}

		itemObject.SetActive(true);
		itemRenderer.gameObject.SetActive(false);
		
		anime.Play("ItemButton@roulette");

		stateMachine.SetState(State.Shuffle);
	}

	public void ItemSet(int itemID)
	{
		// IDs outside 1 to 23 are ignored and leave the current item as it is.
		if (itemID < 1 || itemID >= itemSprites.Length) {
			return;
		}

		itemIndex = itemID;

		itemRenderer.sprite = itemSprites[itemIndex];
		itemRenderer.gameObject.SetActive(true);
	}

	public int GetCurrentItem()
	{
		return itemIndex;
	}

	/// <summary>
	/// True only in Construct, Initialize or Empty.
	/// </summary>
	public bool GetAnimationEnd()
	{
		if (stateMachine.IsStateEquals(State.Shuffle)) { return false; }
		if (stateMachine.IsStateEquals(State.HasItems)) { return false; }

		if (stateMachine.IsStateEquals(State.UseItems)) { return false; }

		return true;
	}

	private void AutoUseItem()
	{
	}

	private void ItemChoiced()
	{
		itemObject.SetActive(false);
		// The pick uses the local player's distance rank, read by its slot.
		ItemSet(ItemChoice(PlayersManager.instance.distanceRank[PlayersManager.instance.myStatus.slot]));

		anime.Play("ItemButton@choice");

		if (scene.gameModeType == 1) {
			AudioPlayer.PlaySE("BattleItemChoose");
		}

		stateMachine.SetState(State.HasItems);
	}

	/// <summary>
	/// Builds a weight array indexed by item ID from itemRatio[nowRank]. An ID with no entry weighs
	/// 0, and a negative weight is raised to 0. nowRank must be a key of itemRatio. A result of 0
	/// becomes item 1.
	/// </summary>
	private int ItemChoice(int nowRank)
	{
		if (testID != 0) { return (int)testID; }

		int[] itemValues = new int[itemSprites.Length];

		for (int i = 1; i < itemValues.Length; i++)
		{
			if (itemRatio[nowRank].ContainsKey((BattleItemRatio.ItemID)i))
				itemValues[i] = Mathf.Max(0, itemRatio[nowRank][(BattleItemRatio.ItemID)i]);
		}

		return Mathf.Max(1, Util.RandomSelectIndex(itemValues));
	}

	/// <summary>
	/// True only when a UI touch last hit an object tagged "ItemButton".
	/// </summary>
	private bool IsPressButton()
	{
		if (touch.isNon) { return false; }
		if (!touch.isTouchUI) { return false; }

		return (touch.recentryHitTag == "ItemButton");
	}

	private void UseItem()
	{
		// An ID with no case applies no effect and leaves durationTime unchanged, but the use
		// animation and UseItems still follow.
		switch ((BattleItemRatio.ItemID)itemIndex) {
			case BattleItemRatio.ItemID.Rocket:
				UseItemRocket();
				break;
			case BattleItemRatio.ItemID.Ladder:
				UseItemLadder();
				break;
			case BattleItemRatio.ItemID.Barrier:
				UseItemBarrier();
				break;
			case BattleItemRatio.ItemID.BananaL:
				UseItemBananaL();
				break;
			case BattleItemRatio.ItemID.BananaS:
				UseItemBananaS();
				break;
			case BattleItemRatio.ItemID.AllSweetsL:
				UseItemAllSweetsL();
				break;
			case BattleItemRatio.ItemID.AllSweetsS:
				UseItemAllSweetsS();
				break;
			case BattleItemRatio.ItemID.ConfeitoL:
				UseItemConfeitoL();
				break;
			case BattleItemRatio.ItemID.ConfeitoS:
				UseItemConfeitoS();
				break;
			case BattleItemRatio.ItemID.CandyL:
				UseItemCandyL();
				break;
			case BattleItemRatio.ItemID.CandyS:
				UseItemCandyS();
				break;
			case BattleItemRatio.ItemID.CookieL:
				UseItemCookieL();
				break;
			case BattleItemRatio.ItemID.CookieS:
				UseItemCookieS();
				break;
			case BattleItemRatio.ItemID.DonutL:
				UseItemDonutL();
				break;
			case BattleItemRatio.ItemID.DonutS:
				UseItemDonutS();
				break;
			case BattleItemRatio.ItemID.CakeL:
				UseItemCakeL();
				break;
			case BattleItemRatio.ItemID.CakeS:
				UseItemCakeS();
				break;
			case BattleItemRatio.ItemID.SpeedUpS:
				UseItemSpeedUpS();
				break;
			case BattleItemRatio.ItemID.SpeedUpM:
				UseItemSpeedUpM();
				break;
			case BattleItemRatio.ItemID.SpeedUpL:
				UseItemSpeedUpL();
				break;
			case BattleItemRatio.ItemID.SpeedDownS:
				UseItemSpeedDownS();
				break;
			case BattleItemRatio.ItemID.SpeedDownM:
				UseItemSpeedDownM();
				break;
			case BattleItemRatio.ItemID.SpeedDownL:
				UseItemSpeedDownL();
				break;
		}

		anime.Play ("ItemButton@use");
		stateMachine.SetState(State.UseItems);
	}

	private void UseItemRocket()
	{
		PlayersManager manager = PlayersManager.instance;

		// The dash duration for the player's slot also sets how long the icon stays shown and is
		// sent on through sendRocketMode.
		player.SetStartDashTime(manager.battleStatus[player.slot].dashDuration);

		if (scene.gameModeType == 1) {
			// Rotates between three voices by frame count modulo 3.
			switch(Time.frameCount % 3){
				case 0:
					AudioUtil.PlaySingleVoice("say_rocket_b");
					break;
				case 1:
					AudioUtil.PlaySingleVoice("say_rocket_c");
					break;
				case 2:
					AudioUtil.PlaySingleVoice("say_rocket");
					break;
			}
		}

		durationTime = manager.battleStatus[player.slot].dashDuration;
		scene.sendRocketMode(player.slot, durationTime);
	}

	private void UseItemLadder()
	{
		PlayersManager manager = PlayersManager.instance;

		player.StartLadderMode(manager.battleStatus[player.slot].ladderDuration);

		if (scene.gameModeType == 1) {
			AudioUtil.PlaySingleVoice("say_ladder");
		}

		durationTime = manager.battleStatus[player.slot].ladderDuration;
		scene.sendLadder(player.slot, durationTime);
	}

	private void UseItemBarrier()
	{
		// A barrier has no duration, so the icon shows for MinVisibleDuration (3 s).
		player.AddBarrier(1);
		scene.sendBarrier(player.slot, 1);

		if (scene.gameModeType == 1) {
			AudioUtil.PlaySingleVoice("say_barrier");
		}

		durationTime = MinVisibleDuration;
	}

	private void UseItemBananaL()
	{
		scene.sendBanana(player.slot, true);

		if (scene.gameModeType == 1) {
			AudioUtil.PlaySingleVoice("banana_get_l");
		}

		// Both banana sizes use the factory's duration for the display time.
		durationTime = bananaFactory.duration;
	}

	private void UseItemBananaS()
	{
		scene.sendBanana(player.slot, false);
		if (scene.gameModeType == 1) {
			AudioUtil.PlaySingleVoice("banana_get_s");
		}
		durationTime = bananaFactory.duration;
	}

	private void UseItemSweets(int count, BattleItemRatio.ItemID id)
	{
		sweetsFactory.StartSweetsMode(count, id);

		if (scene.gameModeType == 1) {
			// The voice is chosen by count, so only LargeCount plays the large voice.
			AudioUtil.PlaySingleVoice(count == LargeCount ? "sweets_l" : "sweets_s");
		}

		durationTime = sweetsFactory.duration;
	}

	private void UseItemAllSweetsL()
	{
		UseItemSweets(LargeCount, BattleItemRatio.ItemID.AllSweetsL);
	}
	
	private void UseItemAllSweetsS()
	{
		UseItemSweets(SmallCount, BattleItemRatio.ItemID.AllSweetsS);
	}
	private void UseItemConfeitoL()
	{
		UseItemSweets(LargeCount, BattleItemRatio.ItemID.ConfeitoL);
	}

	private void UseItemConfeitoS()
	{
		UseItemSweets(SmallCount, BattleItemRatio.ItemID.ConfeitoS);
	}

	private void UseItemCandyL()
	{
		UseItemSweets(LargeCount, BattleItemRatio.ItemID.CandyL);
	}

	private void UseItemCandyS()
	{
		UseItemSweets(SmallCount, BattleItemRatio.ItemID.CandyS);
	}

	private void UseItemCookieL()
	{
		UseItemSweets(LargeCount, BattleItemRatio.ItemID.CookieL);
	}

	private void UseItemCookieS()
	{
		UseItemSweets(SmallCount, BattleItemRatio.ItemID.CookieS);
	}

	private void UseItemDonutL()
	{
		UseItemSweets(LargeCount, BattleItemRatio.ItemID.DonutL);
	}

	private void UseItemDonutS()
	{
		UseItemSweets(SmallCount, BattleItemRatio.ItemID.DonutS);
	}

	private void UseItemCakeL()
	{
		UseItemSweets(LargeCount, BattleItemRatio.ItemID.CakeL);
	}

	private void UseItemCakeS()
	{
		UseItemSweets(SmallCount, BattleItemRatio.ItemID.CakeS);
	}

	private void UseItemSpeedUp(int speed, string voiceName, string seName)
	{
		// The argument is a target level, not a delta: S passes current+1, M passes current+3 and
		// L passes a fixed 9. The level sent on is read back from the player after the change.
		player.ChangeSpeed(speed);

		durationTime = MinVisibleDuration;

		scene.sendSpeedChange(player.slot, player.speedLevel);

		if (scene.gameModeType == 1) {
			AudioUtil.PlaySingleVoice(voiceName);
			AudioPlayer.PlaySE(seName);
		}
	}

	private void UseItemSpeedUpS()
	{
		UseItemSpeedUp(player.speedLevel + 1, "speed_up_s", "SpeedUp_S");

	}

	private void UseItemSpeedUpM()
	{
		UseItemSpeedUp(player.speedLevel + 3, "speed_up_m", "SpeedUp");
	}

	private void UseItemSpeedUpL()
	{
		UseItemSpeedUp(9, "speed_up_l", "SpeedUp_L");
	}

	private void UseItemSpeedDown(int speed, string voiceName, string seName)
	{
		// 1位の時はスルー
		if (!player.isUnrivalMode) {
			player.ChangeSpeed(speed);

			scene.sendSpeedChange(player.slot, player.speedLevel);

			if (scene.gameModeType == 1) {
				AudioUtil.PlaySingleVoice(voiceName);
				AudioPlayer.PlaySE(seName);
			}
		}

		// While isUnrivalMode is set, the slowdown, send and sounds are skipped, but the icon
		// still shows for 3 s.
		durationTime = MinVisibleDuration;

	}

	private void UseItemSpeedDownS()
	{
		UseItemSpeedDown(player.speedLevel - 1, "speed_down_s", "SpeedDown_S");
	}

	private void UseItemSpeedDownM()
	{
		UseItemSpeedDown(player.speedLevel - 3, "speed_down_m", "SpeedDown");
	}

	private void UseItemSpeedDownL()
	{
		// L targets level -9 regardless of the current level.
		UseItemSpeedDown(-9, "speed_down_l", "SpeedDown_L");
	}

	void SetItemSpriteJA()
	{
		var sprites = Resources.LoadAll<Sprite>("Sprites/Session/JP/Item/BattleItem");
		
		// Sprites match by the substring "BattleItem_{i}_": i=1 matches "BattleItem_1_…" but not
		// "BattleItem_12_…", because the underscore must follow the digit.
		for (int i = 1; i < itemSprites.Length; i++) {
			itemSprites [i] = sprites.Find (s => s.name.IndexOf (string.Format ("BattleItem_{0}_", i)) != -1);
		}
	}

	void SetItemSpriteL10N()
	{
		var version = GameData.masterData.GetAssetBundleVersion (bundleName);
		Util.AssetBundleLoadAsync (version, OnSucceed, OnFailed);
	}
	
	void OnSucceed (AssetBundle bundle, bool fromCache)
	{
		var sprites = bundle.LoadAssetWithSubAssets<Sprite>(bundleName);

		for (int i = 1; i < itemSprites.Length; i++) {
			var targetWord = string.Format ("BattleItem_{0}_", i);
			itemSprites [i] = sprites.Find (s => s.name.IndexOf (targetWord) != -1);
		}
	}
	
	void OnFailed(string errorMessage)
	{
		// Falls back to the Japanese item sprites in Resources.
		SetItemSpriteJA();
	}
}
