/*
 * Shows a modal that offers to continue a run by paying gold balls or bags, and fills its score,
 * balance and price labels in Awake from values that earlier code stored in RefCache. The order of
 * the Awake calls matters: InitializeParametor and IntializeMutateKind set highScore, currentScore
 * and mutatePriceBag, and the layout, score and bag steps read them afterwards. Each button opens
 * one of two dialogs. A shop or shortage dialog calls Refresh when it closes. A MutateConfirm
 * dialog gets the start callback from RefCache. In Distance mode, OpenModalChecker hides the two
 * distance number objects while any dialog is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MutateModeController : MonoBehaviour
{
	public const string MutateModeModalName = "mutateModeModalName";
	public const string MutateNeedModalName = "mutateNeedModalName";

	/// <summary>
	/// Read on every access. It is null when no start callback was cached, and OpenConfirmDialog
	/// passes that null straight to the confirm dialog.
	/// </summary>
	OnClickMutateStart onClickMutateStart {
		get { return RefCache.Contains ("MutateModeController.onClickMutateStart") ? 
				RefCache.Get<OnClickMutateStart> ("MutateModeController.onClickMutateStart") : null; }
	}
	/// <summary>
	/// Null when no cancel callback was cached; OnClickCancel checks for that before calling it.
	/// </summary>
	OnClickMutateCancel onClickMutateCancel {
		get { return RefCache.Contains ("MutateModeController.onClickMutateCancel") ? 
				RefCache.Get<OnClickMutateCancel> ("MutateModeController.onClickMutateCancel") : null; }
	}
	/// <summary>
	/// The gold ball price is cached as a string and converted on every read; it falls back to 5
	/// when the key is missing.
	/// </summary>
	int mutatePrice {
		get { return RefCache.Contains ("MutateModeController.price.ToString") ? RefCache.Get<string> ("MutateModeController.price.ToString").ToInt () : 5; }
	}
	/// <summary>
	/// Set by IntializeMutateKind. It stays 0 when no bag option is offered, and 0 hides the bag
	/// button and makes the bag handlers return early.
	/// </summary>
	int mutatePriceBag;
	long highScore;
	long currentScore;
	/// <summary>
	/// Falls back to Score when the key is missing, so the Distance branches below run only when
	/// the cached value converts to Distance.
	/// </summary>
	protected RunSceneController.ResurrectionType resurrectionType {
		get { return RefCache.Contains ("MutateModeController.resurrectionType") ? (RunSceneController.ResurrectionType)RefCache.Get<string> ("MutateModeController.resurrectionType").ToInt () : RunSceneController.ResurrectionType.Score; }
	}

	void Awake()
	{
		InitializeParametor();
		IntializeMutateKind ();
		IntializeLayout ();
		InitializeLabel();
		InitializeHiScore();
		InitializeCurrentScore();
		InitializeCoin();
		InitializeBag ();
		InitializeButton();
		gameObject.name = MutateModeModalName;
		// The actual unload happens eight frames after the modal is created.
		StartCoroutine("ResourcesUnloadUnusedAssets");
	}
	/// <summary>
	/// 金の玉をもっと購入Button
	/// </summary>
	/// <param name="dummy">Dummy.</param>
	public void OnClickCoinPlus(GameObject dummy)
	{
		// Opens the gold shop over this modal on the NGUIPanel layer; closing the shop calls
		// Refresh, so the balance shown here includes any purchase.
		GameObject gameObject = DialogController.Open(this.gameObject, "Gold/GoldShop", false);
		Util.ChangeLayersRecursively(gameObject.transform, "NGUIPanel");
		var goldShop = gameObject.transform.Find(DialogBase.childName).GetComponent<GoldShop>();
		goldShop.isMutated = true;
		goldShop.isButtonView = false;
		goldShop.clickCloseEvent = Refresh;
		// In Distance mode, this hides the distance numbers until the shop is closed.
		StartCoroutine("OpenModalChecker");
	}


	/// <summary>
	/// 金の玉Button
	/// </summary>
	/// <param name="dummy">Dummy.</param>
	public void OnClickConfirm(GameObject dummy)
	{
		// Reloads the balance first, so the check below and the label both use the current coin
		// count.
		InitializeCoin();
		// The comparison is strict: with a price of 5 and exactly 5 coins, the confirm dialog
		// opens instead of the shortage dialog.
		if(mutatePrice > GameData.userData.GetInt(Api.Key.CoinSum))
		{
			GameObject gameObject = DialogController.Open(this.gameObject, "Gold/GoldShortage", false);
			Util.ChangeLayersRecursively(gameObject.transform, "NGUIPanel");
			var goldShortage = gameObject.transform.Find(DialogBase.childName).GetComponent<GoldShortage>();
			goldShortage.isMutated = true;
			goldShortage.defaultButtonView = true;
			goldShortage.isButtonView = false;
			goldShortage.clickCloseEvent = Refresh;
		}
		else
		{
			OpenConfirmDialog(mutatePrice, ItemType.Kind.GoldBall);
		}

		StartCoroutine("OpenModalChecker");
	}


	/// <summary>
	/// バッグButton
	/// </summary>
	/// <param name="dummy">Dummy.</param>
	public void OnClickConfirmBag(GameObject dummy)
	{
		// No bag price was cached, so the bag option does not exist; return before any label or
		// dialog is touched.
		if(mutatePriceBag == 0)
		{
			return;
		}
		InitializeBag();
		// Same strict comparison as the gold path, but against the bag count returned by GetHP.
		if(mutatePriceBag > GameData.userData.GetHP())
		{
			GameObject gameObject = DialogController.Open(this.gameObject, "Mutate/MutateBagShortage", false);
			Util.ChangeLayersRecursively(gameObject.transform, "NGUIPanel");
			var dialog = gameObject.transform.Find(DialogBase.childName).GetComponent<MutateBagShortage>();
			dialog.clickCloseEvent = Refresh;
		}
		else
		{
			OpenConfirmDialog(mutatePriceBag, ItemType.Kind.Bag);
		}

		StartCoroutine("OpenModalChecker");
	}


	private void OpenConfirmDialog(int price__, ItemType.Kind mutateKind__)
	{
		// The gold and bag paths share this confirm dialog and are told apart only by the price
		// and kind passed to Draw.
		GameObject gameObject = DialogController.Open(this.gameObject, "Mutate/MutateConfirm", false);
		gameObject.name = MutateNeedModalName;
		Util.ChangeLayersRecursively(gameObject.transform, "NGUIPanel");
		var dialog = gameObject.transform.Find(DialogBase.childName).GetComponent<MutateConfirm>();
		dialog.onClickMutateStart = onClickMutateStart;
		// Closing the confirm dialog destroys this whole modal, not only the dialog.
		dialog.onClickMutateClose = OnClickClose;
		dialog.Draw(price__, mutateKind__);
		StartCoroutine("OpenModalChecker");
	}

	/// <summary>
	/// UI Close
	/// </summary>
	public void OnClickClose()
	{
		Destroy (this.gameObject);
	}

	/// <summary>
	/// キャンセルButton
	/// </summary>
	/// <param name="dummy">Dummy.</param>
	public void OnClickCancel(GameObject dummy)
	{
		// The cancel callback runs before the modal is destroyed, so it still runs while this
		// object exists.
		if(onClickMutateCancel != null)
		{
			onClickMutateCancel();
		}
		Destroy (this.gameObject);
	}

	void InitializeParametor()
	{

		// Unlike the properties above, these reads do not check Contains, so both keys must be
		// cached before the modal is created.
		highScore = RefCache.Get<string>("MutateModeController.highScore.ToString").ToLong();
		currentScore = RefCache.Get<string>("MutateModeController.currentScore.ToString").ToLong();
		
		switch(resurrectionType)
		{
			case RunSceneController.ResurrectionType.Distance:
				// Distance values are divided by 10 before they are shown; for example, a cached
				// 12345 becomes 1234.
				highScore = Mathf.FloorToInt(highScore / 10L);
				currentScore = Mathf.FloorToInt(currentScore / 10L);
				break;
			default:
				break;
		}
	}
	void IntializeMutateKind ()
	{

		// A missing key or an empty dictionary leaves mutatePriceBag at 0, which hides the bag
		// option.
		if (RefCache.Contains ("MutateModeController.resurrectionKinds")) {
			var resurrectionKinds = RefCache.Get<Dictionary<string, object>>("MutateModeController.resurrectionKinds");
			if(resurrectionKinds.Count == 0)
			{
				return;
			}
			// Entries are keyed by the numeric value of an item kind written as a string; only the
			// Bag entry is read.
			var key = ((int)ItemType.Kind.Bag).ToString();
			if(resurrectionKinds.ContainsKey(key))
			{
				// int.Parse throws if the stored value is not an integer string.
				mutatePriceBag = int.Parse(resurrectionKinds[key].ToString());
			}
		}

	}

	/// <summary>
	/// 表示物
	/// </summary>
	void IntializeLayout ()
	{

		GameObject cancelButton = transform.FindChild("BG/Inner/ButtonCancel").gameObject;
		GameObject confirmGoldButton = transform.FindChild("BG/Inner/ButtonMutateGold").gameObject;

		GameObject goldAmount = transform.FindChild("BG/Inner/GballAmount").gameObject;
		GameObject goldAmountLabel = transform.FindChild("BG/Inner/GballAmountLabel").gameObject;

		GameObject confirmBagButton = transform.FindChild("BG/Inner/ButtonMutateBag").gameObject;

		GameObject bagAmountLabel = transform.FindChild("BG/Inner/BagAmountLabel").gameObject;
		GameObject bagAmount = transform.FindChild("BG/Inner/BagAmount/Label").gameObject;


		var drawBag = false;
		// With a bag price, three buttons share the bottom row (cancel, bag, gold) and the gold
		// balance and its label sit 20 units higher. Without one, cancel and gold are placed
		// symmetrically at x -170 and 170.
		if(mutatePriceBag > 0)
		{
			drawBag = true;
			cancelButton.transform.localPosition = new Vector3(-280f, -170f, 0f);
			confirmBagButton.transform.localPosition = new Vector3(-35f, -170f, 0f);
			confirmGoldButton.transform.localPosition = new Vector3(250, -170f, 0f);

			goldAmount.transform.localPosition = new Vector3(156f, -30f, 0f);
			goldAmountLabel.transform.localPosition = new Vector3(-260f, -25f, 0f);
		}
		else
		{
			cancelButton.transform.localPosition = new Vector3(-170f, -170f, 0f);
			confirmGoldButton.transform.localPosition = new Vector3(170, -170f, 0f);

			goldAmount.transform.localPosition = new Vector3(156f, -50f, 0f);
			goldAmountLabel.transform.localPosition = new Vector3(-260f, -45f, 0f);
		}

		cancelButton.SetActive(true);
		confirmGoldButton.SetActive(true);

		// The bag button, its label and its count are shown only when the bag price is positive.
		confirmBagButton.SetActive(drawBag);
		bagAmountLabel.SetActive(drawBag);
		bagAmount.SetActive(drawBag);
	}

	/// <summary>
	/// 文字
	/// </summary>
	void InitializeLabel()
	{
		var goldAmountLabel = transform.FindChild("BG/Inner/GballAmountLabel").GetComponent<UILabel>();
		var bagAmountLabel = transform.FindChild("BG/Inner/BagAmountLabel").GetComponent<UILabel>();


		// きんのたま
		goldAmountLabel.text = L10n.Get("きんのたま所持数");
		// バッグ
		bagAmountLabel.text = L10n.Get("バッグ所持数");
	}


	/// <summary>
	/// ハイスコア
	/// </summary>
	void InitializeHiScore()
	{

		// Distance mode fills the SpriteNumber mileage object and every other type fills the
		// AtlasNumber score label; only the chosen object is activated here.
		switch(resurrectionType)
		{
			case RunSceneController.ResurrectionType.Distance:
				InitializeHighDistance ();
				break;
			default:
				InitializeHighPoint ();
				break;
		}
	}


	void InitializeHighPoint ()
	{
		var highScoreLabel = transform.Find("BG/Inner/ScoreHigh/ScoreLabel").GetComponent<AtlasNumber>();
		highScoreLabel.number = highScore;
		highScoreLabel.gameObject.SetActive (true);
	}

	void InitializeHighDistance ()
	{

		var mileageIntegerLabel = transform.Find("BG/Inner/ScoreHigh/MileageInteger").GetComponent<SpriteNumber>();
		mileageIntegerLabel.number = highScore;
		mileageIntegerLabel.gameObject.SetActive (true);

	}

	/// <summary>
	/// 現在スコア
	/// </summary>
	void InitializeCurrentScore()
	{
		
		switch(resurrectionType)
		{
			case RunSceneController.ResurrectionType.Distance:
				InitializeCurrentDistance ();
				break;
			default:
				InitializeCurrentPoint ();
				break;
		}

	}

	void InitializeCurrentPoint ()
	{
		var currentScoreLabel = transform.Find("BG/Inner/ScoreNow/ScoreLabel").GetComponent<AtlasNumber>();
		currentScoreLabel.number = currentScore;
		currentScoreLabel.gameObject.SetActive (true);

	}

	void InitializeCurrentDistance ()
	{

		var mileageIntegerLabel = transform.Find("BG/Inner/ScoreNow/MileageInteger").GetComponent<SpriteNumber>();
		mileageIntegerLabel.number = currentScore;
		mileageIntegerLabel.gameObject.SetActive (true);

	}


	/// <summary>
	/// 金の玉
	/// </summary>
	void InitializeCoin()
	{
		var coinLabel = transform.Find("BG/Inner/GballAmount/Label").GetComponent<UILabel>();

		var coin = GameData.userData.GetInt(Api.Key.CoinSum);
		// The cap applies to the display only, so 12,345,678 coins show as 9,999,999.
		// OnClickConfirm compares the price with the uncapped value from GameData.
		if( coin > 9999999 )
		{
			coin = 9999999;
		}
		// The #,0 format adds the current culture's group separators; for example, 1234567 becomes
		// 1,234,567 with comma grouping.
		coinLabel.text = string.Format("{0:#,0}", coin);

		var priceLabel = transform.Find("BG/Inner/ButtonMutateGold/Background/Amount/Label").GetComponent<UILabel>();
		priceLabel.text = string.Format("{0:#,0}", mutatePrice);
	}

	/// <summary>
	/// バッグ
	/// </summary>
	void InitializeBag()
	{
		if(mutatePriceBag == 0)
		{
			return;
		}
		var bagLabel = transform.Find("BG/Inner/BagAmount/Label").GetComponent<UILabel>();
		
		var bag = GameData.userData.GetHP();
		// The bag count is capped at 999 for display and printed without separators, so 1500 shows
		// as 999.
		if( bag > 999 )
		{
			bag = 999;
		}
		bagLabel.text = bag.ToString();
		
		// バッグ
		var priceLabel = transform.Find("BG/Inner/ButtonMutateBag/Background/Amount/Label").GetComponent<UILabel>();
		priceLabel.text = string.Format("{0:#,0}", mutatePriceBag);

	}


	/// <summary>
	/// Button Evetne登録
	/// </summary>
	void InitializeButton()
	{
		GameObject coinPlusButton = transform.FindChild("BG/Inner/GballAmount/ButtonPlus").gameObject;
		GameObject cancelButton = transform.FindChild("BG/Inner/ButtonCancel").gameObject;
		GameObject confirmGoldButton = transform.FindChild("BG/Inner/ButtonMutateGold").gameObject;
		GameObject confirmBagButton = transform.FindChild("BG/Inner/ButtonMutateBag").gameObject;

		// UIEventListener passes the clicked GameObject to each handler, and every handler here
		// ignores it.
		UIEventListener.Get(coinPlusButton).onClick = OnClickCoinPlus;
		UIEventListener.Get(cancelButton).onClick = OnClickCancel;
		UIEventListener.Get(confirmGoldButton).onClick = OnClickConfirm;
		UIEventListener.Get(confirmBagButton).onClick = OnClickConfirmBag;
	}

	/// <summary>
	/// Close callback for the shop and shortage dialogs; it redraws balances and prices, and
	/// InitializeBag does nothing without a bag price.
	/// </summary>
	private void Refresh()
	{
		InitializeCoin();
		InitializeBag();
	}

	/// <summary>
	/// 一部のActiveとなっているUIにて、balanceセットがPrefabからアサインされていない為
	/// 次段階のUIの利用時にPrefabの名前がローディングされる問題がある為８フレのみUnload対象から外して行う
	/// </summary>
	/// <returns>The unload unused assets.</returns>
	private IEnumerator ResourcesUnloadUnusedAssets()
	{
		// Waits eight frames. If the sweeper is already running, the coroutine ends without
		// waiting or retrying.
		for(var i = 0; i < 8; i++)
		{
			yield return null;
		}
		if(AssetSweeper.isRunning)
		{
			yield break;
		}
		AssetSweeper.UnloadUnusedAssets();
	}

	private IEnumerator OpenModalChecker()
	{
		// Only Distance mode hides anything; in Score mode the coroutine ends at once.
		if(resurrectionType == RunSceneController.ResurrectionType.Distance)
		{
			highDistanceObject.SetActive(false);
			currentDistanceObject.SetActive(false);
			var wait = new WaitForSeconds(0.1f);
			// One frame passes before the first check. After that, the open-dialog state is polled
			// every 0.1 seconds instead of every frame.
			yield return null;
			while(DialogController.isOpened())
			{
				yield return wait;
			}
			highDistanceObject.SetActive(true);
			currentDistanceObject.SetActive(true);
		}
	}


	void OnDestroy()
	{
		// Stopping by name ends every running OpenModalChecker on this behaviour, including the
		// ones started more than once by the gold confirm path.
		StopCoroutine("OpenModalChecker");
	}

	/// <summary>
	/// Set in the inspector; OpenModalChecker toggles both objects in Distance mode, so they must
	/// be assigned for that mode.
	/// </summary>
	public GameObject highDistanceObject;
	public GameObject currentDistanceObject;
	}
