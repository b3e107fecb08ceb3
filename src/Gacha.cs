/*
 * Drives the gacha selection dialog, which offers a medal (normal) draw and a coin (premium) draw.
 * Start resets the rollback purchase counts, wires the button handlers and hides the four draw
 * buttons. The layout itself happens in Draw, which runs once from Update whenever the inherited
 * isApplyGachaData flag is set, or directly through Refresh. Draw picks the first enabled master
 * of each type, fills prices, pack counters and descriptions, refreshes the bargain-point badges
 * and only then sets isClick. Every draw handler checks isClick, then passes the chosen master and
 * draw count to the inherited confirm dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Gacha : GachaDialog {
	/// <summary>
	/// First enabled gacha_master entries of type Medal and Coin found by Draw; if either is null
	/// after the search, the dialog closes.
	/// </summary>
	private GachaMaster gachaMasterMedal;
	private GachaMaster gachaMasterCoin;
	/// <summary>
	/// Multi-draw counts from LastGachaCount with the Many type; a five-draw button is shown only
	/// when packs are enabled and its count exceeds 1.
	/// </summary>
	private int gachaPackMedal;
	private int gachaPackCoin;
	/// <summary>
	/// Click gate: false until Draw completes, so the gated handlers ignore clicks made before the
	/// masters are resolved.
	/// </summary>
	private bool isClick = false;

	GameObject buttonNGacha1;
	GameObject buttonNGacha5;
	GameObject buttonPGacha1;
	GameObject buttonPGacha5;

	UILabel NGacha1Price;
	UILabel NGacha5Price;
	UILabel PGacha1Price;
	UILabel PGacha5Price;

	protected override void Awake() {
		GameObject freeItemGetButton = transform.Find("BG/ButtonFreeItemGet").gameObject;
		GameObject cosplayButton = transform.Find("BG/ButtonCosplay").gameObject;
	}
	protected override void Start() {
		isClick = false;
		//ガシャのロールバック用に購入した数値を初期化する
		GameData.userData.additionalStore[Api.Key.GachaLastCountMedal] = 0;
		GameData.userData.additionalStore[Api.Key.GachaLastCountCoin] = 0;
		RefreshGachaMaster();

		GameObject BG = transform.FindChild("BG").gameObject;
		GameObject cosplayButton = BG.transform.FindChild("ButtonCosplay").gameObject;
		GameObject closeButton = BG.transform.FindChild("ButtonClose").gameObject;
		GameObject gachaPrize = BG.transform.FindChild("ButtonGachaList").gameObject;
		UIEventListener.Get(cosplayButton).onClick = Cosplay;
		UIEventListener.Get(closeButton).onClick = OnClickClose;
		UIEventListener.Get(gachaPrize).onClick = OnClickGachaPrize;

		// Gacha1
		buttonNGacha1 = BG.transform.FindChild("BGNormal/NGacha1").gameObject;
		NGacha1Price = buttonNGacha1.transform.FindChild("Price").GetComponent<UILabel>();
		UIEventListener.Get(buttonNGacha1).onClick = NormalGachaOne;
		// Stays hidden until Draw has filled its price label.
		buttonNGacha1.SetActive(false);
		buttonPGacha1 = BG.transform.FindChild("BGPremium/PGacha1").gameObject;
		PGacha1Price = buttonPGacha1.transform.FindChild("Price").GetComponent<UILabel>();
		UIEventListener.Get(buttonPGacha1).onClick = PremiumGachaOne;
		buttonPGacha1.SetActive(false);

		// Gacha5
		buttonNGacha5 = BG.transform.FindChild("BGNormal/NGacha5").gameObject;
		NGacha5Price = buttonNGacha5.transform.FindChild("Price").GetComponent<UILabel>();
		UIEventListener.Get(buttonNGacha5).onClick = NormalGachaMany;
		buttonNGacha5.SetActive(false);
		buttonPGacha5 = BG.transform.FindChild("BGPremium/PGacha5").gameObject;
		PGacha5Price = buttonPGacha5.transform.FindChild("Price").GetComponent<UILabel>();
		UIEventListener.Get(buttonPGacha5).onClick = PremiumGachaMany;
		buttonPGacha5.SetActive(false);
	}

	protected override void Update() {
		// isApplyGachaData is inherited; clearing it after Draw makes the redraw happen once per
		// application of gacha data rather than every frame.
		if(!isApplyGachaData) {
			return;
		}
		Draw();
		isApplyGachaData = false;
	}

	private void Draw() {
		// Cleared first so that a master disabled since the last draw is not kept; the loop keeps
		// only the first enabled entry of each type.
		gachaMasterMedal = null;
		gachaMasterCoin = null;
		List<Dictionary<string, string>> list = GameData.masterData.GetList("gacha_master");
		foreach(GachaMaster gacha in list) {
			if(!gacha.isEnable()) {
				continue;
			}
			switch(gacha.GetEnumGachaType()) {
				case GachaMaster.GachaType.Coin:
					if(gachaMasterCoin == null) {
						gachaMasterCoin = gacha;
					}
					break;
				case GachaMaster.GachaType.Medal:
					if(gachaMasterMedal == null) {
						gachaMasterMedal = gacha;
					}
					break;
				default:
					break;
			}
		}

		// Without both a medal and a coin gacha the dialog cannot fill its two columns, so it
		// closes instead of drawing.
		if(gachaMasterMedal == null || gachaMasterCoin == null) {
			Close(gameObject);
			return;
		}

		gachaPackMedal = this.LastGachaCount(gachaMasterMedal, GachaDataApply.GachaCountType.Many);
		gachaPackCoin = this.LastGachaCount(gachaMasterCoin, GachaDataApply.GachaCountType.Many);

		if(GameData.userData.GetBool(Api.Key.GachaPackEnable) && gachaPackMedal > 1) {
			// The price is capped by settlement_num: with price 100, settlement_num 10 and a pack
			// count of 11, the label shows 1000, not 1100.
			this.NGacha5Price.text = (gachaMasterMedal.price * Mathf.Min(gachaMasterMedal.settlement_num, gachaPackMedal)).ToString();
			GameObject numberCounter = buttonNGacha5.transform.FindChild("Counter").gameObject;
			// A single-digit count (below 10) has its counter moved to (-45, 26); two-digit counts
			// keep the prefab position.
			if(10 > gachaPackMedal) {
				numberCounter.transform.localPosition = new Vector3(-45f, 26f, 0f);
			}
			numberCounter.GetComponent<AtlasNumber>().number = gachaPackMedal;
			buttonNGacha5.SetActive(true);
			// With the pack button visible, the single-draw button shifts to x = -105 to sit
			// beside it; otherwise it is centered at x = 0.
			buttonNGacha1.transform.localPosition = new Vector3(-105f, buttonNGacha1.transform.localPosition.y, 0f);
		}
		else {
			buttonNGacha5.SetActive(false);
			buttonNGacha1.transform.localPosition = new Vector3(0f, buttonNGacha1.transform.localPosition.y, 0f);
		}
		if(GameData.userData.GetBool(Api.Key.GachaPackEnable) && gachaPackCoin > 1) {
			// The coin pack price is the unit price times the full pack count, e.g. 300 × 5 =
			// 1500.
			this.PGacha5Price.text = (gachaMasterCoin.price * gachaPackCoin).ToString();
			GameObject numberCounter = buttonPGacha5.transform.FindChild("Counter").gameObject;
			if(10 > gachaPackCoin) {
				numberCounter.transform.localPosition = new Vector3(-45f, 26f, 0f);
			}
			numberCounter.GetComponent<AtlasNumber>().number = gachaPackCoin;
			buttonPGacha5.SetActive(true);
			buttonPGacha1.transform.localPosition = new Vector3(-105f, buttonNGacha1.transform.localPosition.y, 0f);
		}
		else {
			buttonPGacha5.SetActive(false);
			buttonPGacha1.transform.localPosition = new Vector3(0f, buttonNGacha1.transform.localPosition.y, 0f);
		}
		this.NGacha1Price.text = gachaMasterMedal.price.ToString();
		buttonNGacha1.SetActive(true);
		this.PGacha1Price.text = gachaMasterCoin.price.ToString();
		buttonPGacha1.SetActive(true);

		// Set when any coin box prize has SSR rarity, which switches the premium description to
		// the guaranteed-rare text.
		bool isAlwaysSRWord = false;
		List<Dictionary<string, string>> lstBoxCoin = gachaMasterCoin.GetListGachaBoxPrize();
		foreach(GachaBoxPrize boxPrize in lstBoxCoin) {
			if(boxPrize.rare == (int)CosplayBase.Rare.SSR) {
				isAlwaysSRWord = true;
				break;
			}
		}
		UILabel statusDescriptionNormal = this.transform.FindChild("BG/BGNormal/Label").GetComponent<UILabel>();

		UILabel statusDescriptionPremium = this.transform.FindChild("BG/BGPremium/Label").GetComponent<UILabel>();

		statusDescriptionNormal.text = L10n.Get("[4d2c03]ノーマル・レアのコスプレが手に入るゾ！[-]");
		if(isAlwaysSRWord) {
			statusDescriptionPremium.text = L10n.Get("[ff1800]必ずレア以上！ちょ～激レアゲットのチャンス！[-]");
		}
		else {
			statusDescriptionPremium.text = L10n.Get("[4d2c03]レア・激レアのコスプレが手に入るゾ！[-]");
		}




		// Runs before isClick is set, so the bargain badges are already in place when the buttons
		// start responding.
		BargainStatusRefresh();
		isClick = true;
	}

	// ガシャデータ再適応時のリフレッシュ処理
	public void Refresh() {
		this.Draw();
	}

	/// <summary>
	/// Hides both Tention badges, then shows each one only while bargains are enabled and today's
	/// total point cap is not reached, and only if the matching bargain_point row allows more
	/// today. A daily_limit of 0 counts as unlimited; otherwise, with daily_limit 3, the badge
	/// shows at a count of 2 and hides at 3. The label shows the larger of min_point and max_point,
	/// so 5 and 10 give "10pt". The GachaNormal row fills objectP and the GachaPremium row fills
	/// objectN.
	/// </summary>
	private void BargainStatusRefresh() {
		GameObject objectP = this.transform.FindChild("BG/BGPremium/Tention").gameObject;
		GameObject objectN = this.transform.FindChild("BG/BGNormal/Tention").gameObject;
		objectP.SetActive(false);
		objectN.SetActive(false);
		BargainStatus bs = new BargainStatus();
		if(bs.IsBargainEnable() && !bs.IsTotalPointDailyMax()) {
			Dictionary<int, int> dict = bs.GetListBargainPointCount();
			List<Dictionary<string, string>> list = GameData.masterData.GetList("bargain_point");

			// ガシャ(NORMAL)（RARE） = 1
			Dictionary<string, string> masterNormal = list.Find(d => d["type"].ToInt() == (int)BargainPoint.PointType.GachaNormal);
			bool displayNormal = false;
			int num = 0;
			if(masterNormal != null) {
				BargainPoint bp = new BargainPoint(masterNormal);
				if(bp.daily_limit == 0) {
					displayNormal = true;
				}
				else {
					// A type missing from the per-type count dictionary counts as zero uses today.
					num = dict.ContainsKey(bp.type) ? dict[bp.type] : 0;
					if(bp.daily_limit > num) {
						displayNormal = true;
					}
				}
				if(displayNormal) {
					UILabel labelBonus2 = objectP.transform.FindChild("Label2").GetComponent<UILabel>();
					UILabel labelBonus3 = objectP.transform.FindChild("Label3").GetComponent<UILabel>();

					labelBonus2.text = string.Format("{0}pt", Mathf.Max(bp.min_point, bp.max_point));
					labelBonus3.text = L10n.Format("ゲット！{0}", bp.DailyLimitText());
					objectP.SetActive(true);
				}
			}

			// ガシャ(PREMIUM)（SSR）= 13
			bool displayPremium = false;
			num = 0;
			Dictionary<string, string> masterPremium = list.Find(d => d["type"].ToInt() == (int)BargainPoint.PointType.GachaPremium);
			if(masterPremium != null) {
				BargainPoint bp = new BargainPoint(masterPremium);
				if(bp.daily_limit == 0) {
					displayPremium = true;
				}
				else {
					num = dict.ContainsKey(bp.type) ? dict[bp.type] : 0;
					if(bp.daily_limit > num) {
						displayPremium = true;
					}
				}
				if(displayPremium) {
					UILabel labelBonus2 = objectN.transform.FindChild("Label2").GetComponent<UILabel>();
					UILabel labelBonus3 = objectN.transform.FindChild("Label3").GetComponent<UILabel>();

					labelBonus2.text = string.Format("{0}pt", Mathf.Max(bp.min_point, bp.max_point));
					labelBonus3.text = L10n.Format("ゲット！{0}", bp.DailyLimitText());
					objectN.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Opens the Cosplay dialog under the PanelMenu object, attaches a Cosplay component to its
	/// childName child, then calls Close with the clicked object.
	/// </summary>
	public void Cosplay(GameObject go) {
		if(!IsClickButton()) {
			return;
		}

		GameObject PanelMenu = GameObject.Find("PanelMenu");
		GameObject cosPlay = DialogController.Open(PanelMenu, "Cosplay");
		cosPlay.transform.FindChild(childName).gameObject.AddComponent<Cosplay>();
		Close(go);
	}

	/// <summary>
	/// This handler does not check isClick, so the dialog can be dismissed even before Draw
	/// completes.
	/// </summary>
	public void OnClickClose(GameObject go) {
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		Close(this.gameObject);
	}

	// ノーマルガシャ（1回）
	private void NormalGachaOne(GameObject go) {
		if(!IsClickButton()) {
			return;
		}
		// CheckGachaTimeOver comes from the base class; a false result stops the draw before the
		// confirm dialog opens.
		if(!CheckGachaTimeOver(gachaMasterMedal, this.gameObject)) {
			return;
		}
		OpenDialogGachaConfirm(this.gameObject, gachaMasterMedal, 1, null);
	}

	// ノーマルガシャ（複数）
	private void NormalGachaMany(GameObject go) {
		if(!IsClickButton()) {
			return;
		}
		if(!CheckGachaTimeOver(gachaMasterMedal, this.gameObject)) {
			return;
		}
		// Only a positive pack count opens the confirm dialog, with that count as the number of
		// draws.
		if(gachaPackMedal > 0) {
			OpenDialogGachaConfirm(this.gameObject, gachaMasterMedal, gachaPackMedal, null);
		}
	}

	// プレミアムガシャ（1回）
	private void PremiumGachaOne(GameObject go) {
		if(!IsClickButton()) {
			return;
		}
		if(!CheckGachaTimeOver(gachaMasterCoin, this.gameObject)) {
			return;
		}
		OpenDialogGachaConfirm(this.gameObject, gachaMasterCoin, 1, null);
	}

	// プレミアムガシャ（複数）
	private void PremiumGachaMany(GameObject go) {
		if(!IsClickButton()) {
			return;
		}
		if(!CheckGachaTimeOver(gachaMasterCoin, this.gameObject)) {
			return;
		}
		if(gachaPackCoin > 0) {
			OpenDialogGachaConfirm(this.gameObject, gachaMasterCoin, gachaPackCoin, null);
		}
	}

	private bool IsClickButton() {
		return isClick;
	}

	public void OnClickFreeItemGet() {
		if(!IsClickButton()) {
			return;
		}
	}

	private void ShowAndroidOfferWall() {
		if(Util.CheckRatioCaReward()) {
			//広告プロバイダーをチャレンジネットにするかメタップスにするか、ここで決定する
			ShowCaRewardWall();
		}
		else {
			ShowMetapsWall();
		}
	}

	private void ShowMetapsWall() {
	}

	private void ShowCaRewardWall() {
	}

	/// <summary>
	/// Assigns both resolved masters to the GachaList before calling its Draw, so the list renders
	/// with them.
	/// </summary>
	public void OnClickGachaPrize(GameObject go) {
		if(!IsClickButton()) {
			return;
		}
		AudioPlayer.PlaySE("Select");
		GameObject gachaList = DialogController.Open(this.gameObject, "Gacha/GachaList");
		GachaList gachaListObject = gachaList.transform.FindChild(childName).GetComponent<GachaList>();
		gachaListObject.gachaMasterCoin = this.gachaMasterCoin;
		gachaListObject.gachaMasterMedal = this.gachaMasterMedal;
		gachaListObject.Draw();
	}

}
