/*
 * Plays the toy-box and card reveal animation for a gacha result, then opens the result dialog.
 * The caller fills gachaResult, parentObject, gachaMaster and the callbacks, then calls
 * SetGachaResult. That call records each result's rare value in card_array, loads the animation
 * and localized atlases and picks the background. Update does nothing until both gachaResult and
 * that step are done. CardFlyOut lays out the cards through Grade and starts a timer that later
 * reveals either the rare effect or the normal one. ShowCard opens a single-result or multi-result
 * dialog, unloads the loaded textures and closes this dialog.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class GachaAni : DialogBase {
	public enum Type {
		Normal_Gacha,
		Premium_Gacha
	}
	/// <summary>
	/// Seconds accumulated by Timer while start_timer is set; compared against waiting_time.
	/// </summary>
	private float timer = 0;
	private bool start_timer = false;
	/// <summary>
	/// Set at the end of SetGachaResultImpl; Update runs Timer only after this.
	/// </summary>
	private bool setGachaResult = false;

	// 複数回ガチャアニメーション用
	public List<Dictionary<string, object>> gachaResult = null;
	// ガチャ完了後表示用
	public GameObject parentObject = null;
	// ガチャアニメーション用
	public GachaMaster gachaMaster;
	public int gachaNum;
	public ClickCloseGachaResult clickCloseGachaResult;
	public ViewGachaRetry viewGachaRetry;
	public bool isPremiumGacha;

	public bool isMutateGacha;


	/// <summary>
	/// Sprite names indexed by rare value; Grade applies the mapping.
	/// </summary>
	public string[] card_grade =   {"card_n", "card_n", "card_r", "card_sr", "card_ur"};
	/// <summary>
	/// Card slot paths under BG; Grade uses slot i for the i-th result.
	/// </summary>
	private string[] card_sheet = {"Cards/Card1", "Cards/Card2", "Cards/Card3", "Cards/Card4", "Cards/Card5", "Cards/Card6", "Cards/Card7", "Cards/Card8", "Cards/Card9", "Cards/Card10", "Cards/Card11"};
	public float waiting_time = 0;

    private GameObject toys_out;
    private GameObject toys;
    private GameObject cards;
    private GameObject bgObj;
    private bool grade_check;

	private Texture2D gachaAnimationTexture;
	private Texture2D gachaLanguageTexture;
	private UIAtlas gachaAnimationTextureAtlas;
	private UIAtlas gachaLanguageTextureAtlas;

	/// <summary>
	/// Rare value of each result, in gachaResult order, built in SetGachaResultImpl.
	/// </summary>
	private int[] card_array = null;

	protected override void Awake() {
		isInvalidEscapeKey = true;
	}

	protected override void Start() {
		int depth = transform.parent.GetComponent<UIPanel>().depth;
        bgObj = transform.FindChild("BG").gameObject;
		// Places the BG panel three depth steps above the parent panel, so the animation draws on
		// top of it.
		bgObj.GetComponent<UIPanel>().depth = depth + 3;
	}

	protected override void Update() {
		if(gachaResult == null) {
			return;
		}
		if(!setGachaResult) {
			return;
		}
		this.Timer();
	}
	
	private void Timer()
	{
		// Fires once per start: when timer exceeds waiting_time, start_timer is cleared and the
		// reveal runs.
		if (!start_timer) return;
		timer += Time.deltaTime;
		if (timer <= waiting_time) return;
		
		start_timer = false;
		
		// grade_check is set by Grade when any card has a rare value above 2. It selects the rare
		// animation, the voice and Whith_sur instead of Whith_n.
		if(grade_check) {
			
			bgObj.transform.Find("Rare_animation").gameObject.SetActive(true);
			
			bgObj.transform.Find("Rare_animation").GetComponent<Animator> ().enabled = true;
			AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.SayGachaGrare);
			bgObj.transform.Find("Whith_sur").gameObject.SetActive(true);
		} else {
			bgObj.transform.Find("Whith_n").gameObject.SetActive(true);
		}
	}

	public void BoxJumpAniStart()
	{
		// Swaps the shaking box for the jumping one and hides TouchButton.
		bgObj.transform.FindChild("ToyBox_jump").gameObject.SetActive(true);
		bgObj.transform.FindChild("Shadow").GetComponent<Animator>().enabled = true;
		bgObj.transform.FindChild("TouchButton").gameObject.SetActive(false);
        bgObj.transform.FindChild("ToyBox_shake").gameObject.SetActive(false);
	}

	public void CardFlyOut () {

		bgObj.transform.FindChild("Toys_out").gameObject.SetActive(true);
		Grade();
		start_timer = true;
	}

	public void ShowCard () {
		bgObj.transform.FindChild("Toys_out/Toys").gameObject.SetActive(false);
		bgObj.transform.FindChild("Cards").gameObject.SetActive(false);

		// A single result uses GachaResult; any other count uses GachaManyResult, with duplicate
		// items merged.
		if(gachaResult.Count == 1) {
			GameObject gachaResultDialog = DialogController.Open(parentObject, "Gacha/GachaResult");
			Transform gachaResultObject = gachaResultDialog.transform.FindChild(childName);
			GachaResult compGachaResult = gachaResultObject.GetComponent<GachaResult>();
			
			compGachaResult.gachaResult = gachaResult;
			compGachaResult.parentObject = parentObject;
			compGachaResult.gachaMaster = gachaMaster;
			compGachaResult.gachaNum = gachaNum;
			compGachaResult.totalGachaResult = gachaResult;
			// For a mutate gacha, the close and retry callbacks come from the InfoMutate component
			// on parentObject instead of this dialog's fields.
			if(isMutateGacha) {
				InfoMutate infomutate = parentObject.GetComponent<InfoMutate>();
				compGachaResult.clickCloseGachaResult = infomutate.OnClickCloseMutate;
				compGachaResult.viewGachaRetry = infomutate.ViewGachaRetry;
			} else {
				compGachaResult.clickCloseGachaResult = clickCloseGachaResult;
				compGachaResult.viewGachaRetry = viewGachaRetry;
				gachaResultDialog.SetActive(true);
			}
		}
		else {
			GameObject gachaResultDialog = DialogController.Open(parentObject, "Gacha/GachaManyResult");
			Transform gachaResultObject = gachaResultDialog.transform.FindChild(childName);
			GachaManyResult compGachaResult = gachaResultObject.GetComponent<GachaManyResult>();
			
			compGachaResult.parentObject = parentObject;
			compGachaResult.gachaMaster = gachaMaster;
			compGachaResult.gachaNum = gachaNum;
			compGachaResult.clickCloseGachaResult = clickCloseGachaResult;
			compGachaResult.viewGachaRetry = viewGachaRetry;

			int number = 1;
			List<Dictionary<string, object>> gachaResultTemp = new List<Dictionary<string, object>>();
			List<Dictionary<string, object>> totalGachaResultTemp = new List<Dictionary<string, object>>();
			List<int> newItems = new List<int>();
			// These shallow copies let the merge change item_num and after in the totals without
			// altering the dictionaries in gachaResult.
			foreach(Dictionary<string, object> dict in gachaResult) {
				gachaResultTemp.Add(new Dictionary<string,object>(dict));
			}
			bool found = false;
			// Merges by item_id: two entries for item 7, each with item_num 1 and with after
			// values 3 and 4, become one entry with item_num 2 and after 4. An item counts as new
			// when its before value is missing or 0.
			foreach(Dictionary<string, object> dict in gachaResultTemp) {
				found = false;
				foreach(Dictionary<string, object> dictTotal in totalGachaResultTemp) {
					if(dictTotal["item_id"].ToInt() == dict["item_id"].ToInt()) {
						int itemNum = dict["item_num"].ToInt() + dictTotal["item_num"].ToInt();
						dictTotal["item_num"] = itemNum;
						dictTotal["after"] = Mathf.Max(dict["after"].ToInt(), dictTotal["after"].ToInt());
						found = true;
						break;
					}
				}
				if(!found) {
					totalGachaResultTemp.Add(dict);
				}
				if(!dict.ContainsKey("before") || dict["before"].ToInt() == 0) {
					newItems.Add(dict["item_id"].ToInt());
				}
			}

			bool isNew = false;
			// Builds one prefab per original result, in draw order, numbered from 1; entries
			// without kind are skipped and take no number.
			foreach(Dictionary<string, object> dict in gachaResult) {
				if(!dict.ContainsKey("kind")) {
					continue;
				}
				isNew = false;
				int itemid = dict["item_id"].ToInt();
				foreach(int id in newItems) {
					if(id != itemid) {
						continue;
					}
					isNew = true;
				}
				RewardView rewardView = new RewardView(dict["item_id"].ToInt(),dict["kind"].ToInt(),dict["item_num"].ToInt());
				compGachaResult.makePrefab(
					number,
					getRank((int)dict["rare"].ToInt()),
					(int)rewardView.rewardKind,
					rewardView.rewardItemId,
					dict["rare"].ToInt(),
					dict.ContainsKey("after") ? dict["after"].ToInt() : 0,
					dict.ContainsKey("before") ? dict["before"].ToInt() : 0,
					getRecommend(rewardView),
					isNew
				);
				number++;
			}

			compGachaResult.initWithPosition();
			gachaResultDialog.SetActive(true);
			compGachaResult.startPlay();
			// totalGachaResult receives the merged list, while the prefabs show each draw
			// separately.
			compGachaResult.totalGachaResult = totalGachaResultTemp;
		}

		// Both atlases loaded in SetGachaResultImpl are released here, after the result dialog has
		// been opened.
		UnloadGachaTexture(ref gachaAnimationTextureAtlas, ref gachaAnimationTexture);
		UnloadGachaTexture(ref gachaLanguageTextureAtlas, ref gachaLanguageTexture);
		// A full garbage collection follows only when Util.TrueOrFalse(0.5f) returns true.
		if(Util.TrueOrFalse(0.5f)) {
			System.GC.Collect();
		}

		Close(this.gameObject);
	}
	
	/// <summary>
	/// Rare values map to card_grade: 0 and 1 both give card_n, 2 card_r, 3 card_sr, 4 card_ur;
	/// values above 4 (such as SP) use the highest grade.
	/// </summary>
	public void Grade () {
		//ここでカードを配置する
		int a=0;
		// Each result enables its card slot and picks a sprite by its clamped rare value; any rare
		// above 2 sets grade_check for Timer.
		for(; a<card_array.Length;a++) {
                bgObj.transform.Find(card_sheet[a]).gameObject.SetActive(true);
                bgObj.transform.Find(card_sheet[a]).GetComponent<UISprite>().spriteName = card_grade[Mathf.Clamp(card_array[a], 0, card_grade.Length - 1)];
			if(card_array[a]>2)
			{
                grade_check = true;
			}
		}
		// Once the cards are placed, the Cards animator starts, and start_timer arms the reveal
		// delay.
		if(a==card_array.Length)
		{
            bgObj.transform.Find("Cards").GetComponent<Animator>().enabled = true;
		}
		start_timer=true;
	}
	// ガチャ結果及び背景のAtlasを配置
	public void SetGachaResult() {
		SetGachaResultImpl();
	}

	private UIAtlas LoadUIAtlas(string path) {
		GameObject obj = Resources.Load<GameObject>(path);
		return obj.GetComponent<UIAtlas>();
	}

	private Texture2D LoadTexture(string path) {
		return Resources.Load<Texture2D>(path);
	}

	/// <summary>
	/// Loads a prefab and a texture from the same path, binds the texture to the atlas material and
	/// marks the atlas changed so that sprites using it refresh.
	/// </summary>
	private void LoadGachaTexture(string path, out UIAtlas atlas, out Texture2D texture) {
		GameObject obj = Resources.Load<GameObject>(path);
		texture = Resources.Load<Texture2D>(path);
		atlas = obj.GetComponent<UIAtlas>();
		atlas.spriteMaterial.mainTexture = texture;
		atlas.MarkAsChanged();
	}

	private void LoadGachaTextureL10N(string path, out UIAtlas atlas, out Texture2D texture) {
		GameObject obj = Resources.Load<GameObject>(path);
		texture = Resources.Load<Texture2D>(path);
		atlas = obj.GetComponent<UIAtlas>();
		atlas.spriteMaterial.mainTexture = texture;
		atlas.MarkAsChanged();
	}

	/// <summary>
	/// The ref parameters let this clear the caller's fields, so the atlas and texture fields are
	/// null after unloading.
	/// </summary>
	private void UnloadGachaTexture(ref UIAtlas atlas, ref Texture2D texture) {
		atlas.spriteMaterial.mainTexture = null;
		Resources.UnloadAsset(texture);
		atlas = null;
		texture = null;
	}

	private string GetBackgroundSpriteName() {
		// Coin gachas use the premium background; every other type uses the normal one.
		return gachaMaster.GetEnumGachaType() == GachaMaster.GachaType.Coin ? "back_premium_set" : "back_normal_set";
	}

	private void SetGachaResultImpl() {
        // One rare value per result, read from the rare key of each entry.
        card_array = new int[gachaResult.Count];
		for(int i = 0; i < gachaResult.Count; i++) {
			card_array[i] = gachaResult[i]["rare"].ToInt();
		}


		LoadGachaTexture("Atlas/Gacha/GachaAnimation",out gachaAnimationTextureAtlas, out gachaAnimationTexture);
		// The language atlas prefab has a fixed path, while its texture name comes from L10n.Get,
		// so the displayed text follows the current language.
		gachaLanguageTextureAtlas = LoadUIAtlas("Atlas/L10n/Gacha/GachaAnimation_jp");
		gachaLanguageTexture = LoadTexture(String.Format("L10nAtlas/{0}", L10n.Get("GachaAnimation_jp")));
		gachaLanguageTextureAtlas.spriteMaterial.mainTexture = gachaLanguageTexture;
		gachaLanguageTextureAtlas.MarkAsChanged();

		transform.FindChild("BG").GetComponent<UISprite>().spriteName = GetBackgroundSpriteName();
		setGachaResult = true;
	}

	/// <summary>
	/// Maps rarity to a rank in which a smaller number is rarer: N is 3, R is 2, SR, SSR and SP are
	/// 1, and any other value is 4.
	/// </summary>
	protected int getRank (int rare) {
		int rank = 0;
		switch ((CosplayBase.Rare) rare)
		{
		case CosplayBase.Rare.N:
			rank = 3;
			break;
		case CosplayBase.Rare.R:
			rank = 2;
			break;
		case CosplayBase.Rare.SR:
		case CosplayBase.Rare.SSR:
		case CosplayBase.Rare.SP:
			rank = 1;
			break;
		default:
			rank = 4;
			break;
		}

		return rank;
	}

	/// <summary>
	/// Cosplay items give their two names on separate lines, Adult items give their item name, and
	/// other kinds give an empty string.
	/// </summary>
	protected string getRecommend (RewardView rewardView) {
		switch (rewardView.rewardKind) {
			case ItemType.Kind.Cosplay:
				CosplayBase itemCosplayBase = rewardView.GetMasterCosplayBase();
				return string.Format("{0}\n{1}", itemCosplayBase.name1, itemCosplayBase.name2);
			case ItemType.Kind.Adult:
				AdultEffect itemAdultEffect = rewardView.GetMasterAdultEffect();
				return itemAdultEffect.item_name;
			default:
				return string.Empty;
		}
	}
}
