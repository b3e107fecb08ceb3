/*
 * Builds the localized gacha dialog: it labels and lays out buttons, resolves one enabled medal
 * gacha and one enabled coin gacha from master data, and shows single and pack prices. Start
 * zeroes the stored last counts, fills applyGachaDataSet and starts the ApplyGachaData coroutine.
 * Update calls Draw once each time isApplyGachaData is set, and Draw shows the buy buttons and
 * enables clicks. Button handlers check isClick and the gacha period, then open a confirm dialog
 * with the draw count.
 */
using UnityEngine;
//
public class GachaLocalize : GachaDialog
{
	/// <summary>
	/// Chosen in Draw; the buy handlers and the prize list both read them.
	/// </summary>
	private GachaMaster gachaMasterMedal;
	private GachaMaster gachaMasterCoin;
	//
	private int gachaPackMedal = 0;
	private int gachaPackCoin  = 0;
	//
	private bool isClick = false;
	//
	private GameObject buttonNGacha1;
	private GameObject buttonNGacha5;
	private GameObject buttonPGacha1;
	private GameObject buttonPGacha5;
	//
	private UILabel NGacha1Price;
	private UILabel NGacha5Price;
	private UILabel PGacha1Price;
	private UILabel PGacha5Price; 
	//
	
	
	protected override void Awake ()
	{	
		GameObject FreeItemGet = transform.Find ( "BG/ButtonFreeItemGet" ).gameObject;
		GameObject Cosplay = transform.Find ( "BG/ButtonCosplay" ).gameObject;
		
		//メダル系
		UILabel MedalGachaLabel = transform.FindChild ("BG/BGNormal/LabelMedal").GetComponent<UILabel>();
		UILabel CoinGachaLabel = transform.FindChild ("BG/BGNormal/LabelCoin").GetComponent<UILabel>();
		MedalGachaLabel.text = L10n.Get("メダルでガチャる");
		CoinGachaLabel.text = L10n.Get("きんのたまでガチャる");
		//
		FreeItemGet.SetActive(false);
		// The shift is relative, so the button ends 200 units left of wherever the prefab placed
		// it.
		Cosplay.transform.localPosition = Cosplay.transform.localPosition + new Vector3(-200f, 0f, 0f);
	}
	protected override void Start ()
	{
		isClick = false;
		// Last counts are zeroed locally before fresh gacha data is requested.
		GameData.userData.additionalStore[ (string) Api.Key.GachaLastCountMedal] = 0;
		GameData.userData.additionalStore[ (string) Api.Key.GachaLastCountCoin] = 0;
		//
		RefreshGachaMasterL10n ();
		//
		GameObject buttons  = transform.FindChild ("BG").gameObject;
		GameObject cosplay = buttons.transform.FindChild ("ButtonCosplay").gameObject;
		GameObject close  = buttons.transform.FindChild ("ButtonClose").gameObject;
		GameObject prize  = buttons.transform.FindChild ("ButtonGachaList").gameObject;
		UIEventListener.Get (cosplay).onClick = Cosplay;
		UIEventListener.Get (close  ).onClick = OnClickClose;
		UIEventListener.Get (prize  ).onClick = OnClickGachaPrize;
		//
		buttonNGacha1 = buttons.transform.FindChild ("BGNormal/NGacha1").gameObject;
		NGacha1Price = buttonNGacha1.transform.FindChild ("Price").GetComponent<UILabel> ();
		UIEventListener.Get (buttonNGacha1).onClick = NormalGachaOne;
		// Every buy button starts hidden; Draw shows them once master data is resolved.
		buttonNGacha1.SetActive (false);
		//
		buttonPGacha1 = buttons.transform.FindChild ("BGNormal/PGacha1").gameObject;
		PGacha1Price = buttonPGacha1.transform.FindChild ("Price").GetComponent<UILabel> ();
		UIEventListener.Get (buttonPGacha1).onClick = PremiumGachaOne;
		buttonPGacha1.SetActive (false);
		//
		buttonNGacha5 = buttons.transform.FindChild ("BGNormal/NGacha5").gameObject;
		NGacha5Price = buttonNGacha5.transform.FindChild ("Price").GetComponent<UILabel> ();
		UIEventListener.Get (buttonNGacha5).onClick = NormalGachaMany;
		buttonNGacha5.SetActive (false);
		//
		buttonPGacha5 = buttons.transform.FindChild ("BGNormal/PGacha5").gameObject;
		PGacha5Price = buttonPGacha5.transform.FindChild ("Price").GetComponent<UILabel> ();
		UIEventListener.Get (buttonPGacha5).onClick = PremiumGachaMany;
		buttonPGacha5.SetActive (false);
		//
	}
	//
	private void RefreshGachaMasterL10n ()
	{
		// Clearing the flag keeps Update from drawing until it is set again.
		isApplyGachaData = false;
		// Defaults sent when no enabled gacha of a type exists: count "1" and box id "-1".
		applyGachaDataSet[ "gacha_last_count_medal"] = "1";
		applyGachaDataSet[ "gacha_last_count_coin"]  = "1";
		applyGachaDataSet[ "box_gacha_id_coin"] = "-1";
		applyGachaDataSet[ "box_gacha_id_medal"] = "-1";
		//
		var gachaMasterList = GameData.masterData.GetList ("gacha_master");
		// Each enabled master overwrites the id for its type, so the last enabled one in list
		// order is sent.
		foreach (GachaMaster gachaMaster in gachaMasterList)
		{
			if (!gachaMaster.isEnable())
			{//非表示、時間外
				continue;
			}
			switch (gachaMaster.GetEnumGachaType())
			{
				case GachaMaster.GachaType.Coin  : applyGachaDataSet[ "box_gacha_id_coin"] = gachaMaster.id.ToString(); break;
				case GachaMaster.GachaType.Medal : applyGachaDataSet[ "box_gacha_id_medal"] = gachaMaster.id.ToString(); break;
			}
		}
		//
		StartCoroutine( "ApplyGachaData" );
	}
	
	protected override void Update ()
	{
		// Draw runs once per true flag, after which the flag is cleared.
		if (!isApplyGachaData)
		{
			return;
		}
		Draw();
		//
		isApplyGachaData = false;
	}
	//
	private void Draw ()
	{
		//
		gachaMasterMedal = null;
		gachaMasterCoin = null;
		//
		var gachaMasterList = GameData.masterData.GetList ("gacha_master");
		// Here the first enabled master of each type is kept.
		foreach (GachaMaster gachaMaster in gachaMasterList)
		{
			if (!gachaMaster.isEnable())
			{//非表示、時間外
				continue;
			}
			switch (gachaMaster.GetEnumGachaType())
			{
				case GachaMaster.GachaType.Coin  : if( gachaMasterCoin  == null ) { gachaMasterCoin  = gachaMaster; } break;
				case GachaMaster.GachaType.Medal : if( gachaMasterMedal == null ) { gachaMasterMedal = gachaMaster; } break;
			}
		}
		// Both types are required; if either has no enabled master the dialog closes without
		// showing buttons.
		if (gachaMasterMedal == null || gachaMasterCoin == null)
		{
			Close (gameObject);
			return;
		}
		//
		gachaPackMedal = LastGachaCount( gachaMasterMedal, GachaDataApply.GachaCountType.Many );
		gachaPackCoin  = LastGachaCount( gachaMasterCoin,  GachaDataApply.GachaCountType.Many );
		//お得
		if (GameData.userData.GetBool(Api.Key.GachaPackEnable) && gachaPackMedal > 1)
		{
			// The medal pack price is capped by settlement_num: price 100, settlement_num 5 and
			// pack 10 show 500. The coin pack below multiplies by the full pack, so price 100 and
			// pack 10 show 1000.
			NGacha5Price.text = ( gachaMasterMedal.price * Mathf.Min( gachaMasterMedal.settlement_num, gachaPackMedal ) ).ToString();
			GameObject counter = buttonNGacha5.transform.FindChild("Counter").gameObject;
			// A single-digit counter is moved to (-45, 26).
			if ( 10 > gachaPackMedal ) { counter.transform.localPosition = new Vector3(-45, 26, 0); }
			counter.GetComponent<AtlasNumber>().number = gachaPackMedal;
			buttonNGacha5.SetActive (true);
			// With the pack button shown, the single button sits at x 120; otherwise it sits at
			// 220.
			buttonNGacha1.transform.localPosition = new Vector3( 120, buttonNGacha1.transform.localPosition.y, 0 );
		}
		else
		{
			buttonNGacha5.SetActive (false);
			buttonNGacha1.transform.localPosition = new Vector3( 220, buttonNGacha1.transform.localPosition.y, 0 );
		}
		if (GameData.userData.GetBool(Api.Key.GachaPackEnable) && gachaPackCoin > 1)
		{
			PGacha5Price.text = ( gachaMasterCoin.price  * gachaPackCoin ).ToString();
			GameObject counter = buttonPGacha5.transform.FindChild("Counter").gameObject;
			if ( 10 > gachaPackCoin ) { counter.transform.localPosition = new Vector3(-45, 26, 0); }
			counter.GetComponent<AtlasNumber>().number = gachaPackCoin;
			buttonPGacha5.SetActive (true);
			buttonPGacha1.transform.localPosition = new Vector3( 120, buttonPGacha1.transform.localPosition.y, 0 );
		}
		else
		{
			buttonPGacha5.SetActive (false);
			buttonPGacha1.transform.localPosition = new Vector3( 220, buttonPGacha1.transform.localPosition.y, 0 );
		}
		//ガチャ１回
		NGacha1Price.text = gachaMasterMedal.price.ToString ();
		buttonNGacha1.SetActive (true);
		PGacha1Price.text = gachaMasterCoin.price.ToString();
		buttonPGacha1.SetActive (true);
		//
		var prizelist = gachaMasterCoin.GetListGachaBoxPrize();
		foreach (GachaBoxPrize prize in prizelist)
		{
			if (prize.rare == 4){
				break;
			}
		}
		//
		BargainStatusRefresh();
		//
		isClick = true;
	}
	//他からの更新
	public void Refresh ()
	{
		// Redraws from the current master data without requesting new data.
		Draw ();
	}
	//
	private void BargainStatusRefresh ()
	{
	}
	
	
	
	public void Cosplay (GameObject go)
	{
		if ( !IsClickButton() ) { return; }
		//
		var menu = GameObject.Find ("PanelMenu");
		// The cosplay dialog opens under PanelMenu before this dialog closes.
		var dialog = DialogController.Open (menu, "Cosplay", false);
		dialog.transform.FindChild (DialogBase.childName).gameObject.AddComponent<Cosplay> ();

		Close (go);
	}
	//
	public void OnClickClose (GameObject go)
	{
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		Close (gameObject);
	}
	//
	private void NormalGachaOne (GameObject go)
	{
		if ( !IsClickButton() ) { return; }
		//
		if ( !IsGachaTimeOver( gachaMasterMedal ) ) { return; }
		//
		OpenDialogGachaConfirm (gameObject, gachaMasterMedal, 1, null, false);
	}
	//
	private void NormalGachaMany (GameObject go)
	{
		if ( !IsClickButton() ) { return; }
		//
		if ( !IsGachaTimeOver( gachaMasterMedal ) ) { return; }
		//
		if (gachaPackMedal > 0)
		{
			OpenDialogGachaConfirm (gameObject, gachaMasterMedal, gachaPackMedal, null, false);
		}
	}
	//
	private void PremiumGachaOne (GameObject go)
	{
		if ( !IsClickButton() ) { return; }
		//
		if ( !IsGachaTimeOver( gachaMasterCoin ) ) { return; }
		//
		OpenDialogGachaConfirm (gameObject, gachaMasterCoin, 1, null, false);
	}
	//
	private void PremiumGachaMany (GameObject go)
	{
		if ( !IsClickButton() ) { return; }
		//
		if ( !IsGachaTimeOver( gachaMasterCoin ) ) { return; }
		//
		if (gachaPackCoin > 0)
		{
			OpenDialogGachaConfirm (gameObject, gachaMasterCoin, gachaPackCoin, null, false);
		}
	}
	//
	private bool IsGachaTimeOver (GachaMaster gachaMaster)
	{
		// True means the gacha is within its period, whatever the method name suggests.
		if (gachaMaster.isEnable ())
		{//開催期間OK
			return true;
		}
		//開催期間外
		var dialog = DialogController.Open (gameObject, "Gacha/GachaTimeOver", false);
		var dc = dialog.transform.FindChild (DialogBase.childName).GetComponent<GachaTimeOver> ();
		// The time-over dialog gets RefreshGachaMasterL10n as its callback so it can make this
		// dialog request fresh data.
		dc.gachaRefresh = RefreshGachaMasterL10n;
		//
		dc.Draw ();
		//
		return false;
	}
	//
	private bool IsClickButton ()
	{
		// isClick is set only at the end of a successful Draw.
		return isClick;
	}
	
	public void OnClickFreeItemGet ()
	{
		if ( !IsClickButton() ) { return; }
	}
	
	//
	private void ShowAndroidOfferWall ()
	{
		if( Util.CheckRatioCaReward() ) { ShowCaRewardWall(); }	//ca_reward
		else                            { ShowMetapsWall();   }	//metaps
	}
	//
	private void ShowMetapsWall ()
	{
	}
	//
	private void ShowCaRewardWall ()
	{
	}
	//
	public void OnClickGachaPrize (GameObject go)
	{
		if ( !IsClickButton() ) { return; }
		AudioPlayer.PlaySE("Select");
		GameObject gachalistdialog = DialogController.Open (gameObject, "Gacha/LocalizeGachaList", false);
		GachaListLocalize gachalist = gachalistdialog.transform.FindChild(DialogBase.childName).GetComponent<GachaListLocalize>();
		// Passes the masters chosen in Draw; isClick keeps this from running before Draw has
		// resolved them.
		gachalist.gachaMasterCoin = gachaMasterCoin;
		gachalist.gachaMasterMedal = gachaMasterMedal;
		gachalist.Draw();
	}
	
}
