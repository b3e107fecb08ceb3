/*
 * Runs a garapon draw from server request to result display. Start reads the prize descriptions
 * from the first enabled garapon_master entry. GaraponStart runs a coroutine that requests master
 * data, then the Garapon API, and records level-up and ad settings from the reply. If the reply's
 * draw count exceeds the coupons held, it asks for more; otherwise StartAnimation creates one
 * result panel per prize set and init caches components and starts the stamp animation. Later,
 * tamaOut launches one ball per draw, tamaEndCheak marks the end, and Update fades the wheel out
 * before handing over to GaraponResultScript.startPlay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using static Api;

public class GaraponScript : MonoBehaviour
{
	//ガラポンの回数数
	private int counter;
	//ガラポンの景品リスト
	private string listPrize1;
	private string listPrize2;
	private string listPrize3;
	private string listPrize4;
	//出現するメダー資料
	private TamaScript tamaSc;
	//たまを出し終わったかどうか
	private bool outBool;
	private bool endBool;
	private UISprite garaponMainSp;
	private Animator garaponMainAni;
	private UISprite garaponTitleText;
	private Animator garaponTitleAni;
	private UISprite listPrizeSp;
	private float alphaCount=1;
	
	private GaraponPrizeFirstScript prizeFirstSc;
	private GaraponCameraScript cameraSc;
	private GaraponResultScript resultSc;
	//ガチャポンコントローラー
	private GaraponController garaponController;
	// 結果受取
	private int countTama = 1;
	private Dictionary<string, object> apiResult;
	void Start ()
	{
		//ガラポンコントローラー受取
		garaponController = GameObject.Find("GaraponController").GetComponent<GaraponController>();

		//ガラポンリスト受取
		GaraponMaster targetMaster = null;
		// The first enabled master wins. If none is enabled, the four prize strings stay null.
		foreach(GaraponMaster master in GameData.masterData.GetList("garapon_master")) {
			if(master.isEnable()) {
				targetMaster = master;
				break;
			}
		}
		if(targetMaster != null) {
			listPrize1 = targetMaster.rank1_desc;
			listPrize2 = targetMaster.rank2_desc;
			listPrize3 = targetMaster.rank3_desc;
			listPrize4 = targetMaster.rank4_desc;
		}
	}

	//ガラポンはじめる
	public void GaraponStart (){
		AudioPlayer.PlayBGM("Menu");
		StartCoroutine("GaraponExe");
	}

	// ガラポンルーチン
	private IEnumerator GaraponExe(){
		//マスターデータ取得
		RequestController masterReq = RequestController.Create(RequestApi.MasterServer);
		yield return StartCoroutine(masterReq.SendRequest());
		// If master data fails, a SessionDisconnect dialog is placed under UI Root and the routine
		// stops.
		if (masterReq.error) {
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Dialog/Battle/Error/SessionDisconnect"));
			obj.transform.parent = GameObject.Find ("UI Root").gameObject.transform;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			yield break;
		}
		// リクエストデータセット
		var dataSet = new Dictionary<string, string>();
		//エラーダイアログ設定
		var parent = this.gameObject.transform.parent.gameObject.transform.parent.gameObject;
		//get API情報
		masterReq = RequestController.Create(RequestApi.Garapon, dataSet);
		masterReq.errorDialogParent = parent;
		// Automatic dialog opening is off, so errors are handled below. An ApiFailed error opens
		// the dialog and restores the garapon button; any other error reloads the Menu scene.
		masterReq.openErrorDialogApi = false;
		yield return StartCoroutine(masterReq.SendRequest());
		if (masterReq.error){
			if (masterReq.errorType == RequestError.Type.ApiFailed){
				masterReq.OpenErrorDailog();
				garaponController.ShowGaraponButton();
				yield break;
			}else{
				SceneLoader.LoadLevel("Menu", false);
				yield break;
			}
		}
		//タマ、ランク取得
		apiResult = masterReq.apiResult;
		// On level-up the controller receives the new level. Bonus rate and medal amount come from
		// the user_rank row whose "no" matches the level, or 0 when no row is found.
		if (apiResult["is_level_up"].ToString() == "1") {
			UserRank userRankData = (UserRank)GameData.masterData.GetList ("user_rank").Find (s => s["no"] == apiResult["level"].ToString());
			garaponController.isLevelUp = true;
			garaponController.rank = int.Parse(apiResult["level"].ToString());
			garaponController.rankBonusRate = userRankData == null?0:(int)userRankData.score_bonus;
			garaponController.medalAmount = userRankData == null?0:userRankData.rankup_bonus;
		}
		// 広告タイプリストをセットする
		List<object> adsTypeList = new List<object>();
		// Without battle_ads_list, an empty list is still set, so the Battle zone is initialized
		// either way.
		if (apiResult.ContainsKey("battle_ads_list")) {
			adsTypeList = (List<object>) apiResult["battle_ads_list"];
		}
		AdInterstitialManager.SetAdTypeList(AdInterstitialManager.Zone.Battle, adsTypeList);
		AdInterstitialManager.InitializeZone(AdInterstitialManager.Zone.Battle);
		// Example: num 5 with 3 coupons asks for 2 more and does not start the animation in this
		// call.
		if (int.Parse(apiResult["num"].ToString()) > garaponController.garaponCoupon) {
			garaponController.ShowGaraponMore(int.Parse(apiResult["num"].ToString()) - garaponController.garaponCoupon);
		} else {
			StartAnimation();
		}
		yield break;
	}

	// アニメーション再生
	public void StartAnimation() {
		AudioUtil.PlaySingleVoice("garapon_start");
		GameObject resultParent = this.gameObject.transform.Find("GaraponResultPanel").gameObject;
		resultSc = resultParent.GetComponent<GaraponResultScript>();
		// "prize" holds one set per rank; each set's "prize_set" lists its entries.
		List<Dictionary<string, object>> prizeSet = CastArrObjToDictionary ((List<object>)apiResult ["prize"]);
		counter = int.Parse(apiResult["num"].ToString());
		//結果個数配置
		int countResult=1;
		foreach(Dictionary<string, object> setTemp in prizeSet){
			int prizeRank = int.Parse(setTemp["rank"].ToString());
			List<Dictionary<string, object>> prizeKindTemp = CastArrObjToDictionary ((List<object>)setTemp["prize_set"]);
			//ランク一緒の個数判断毎
			// 配置する個数が決めてるので、MAXを超えたら処理やめる（重複SEとか防ぐため）
			foreach (Dictionary<string, object> prizeOne in prizeKindTemp) {
				int prizeKind = int.Parse(prizeOne["prize_kind"].ToString());
				int prizeId = int.Parse(prizeOne["prize_id"].ToString());
				int prizeId2 = int.Parse(prizeOne["prize_id2"].ToString());
				int prizeRare =0,prize_add_id =0;
				string prizeName="";
				// 報酬表示見せのオブジェクト取得
				RewardView rewView = new RewardViewForGarapon(prizeId, prizeId2, prizeKind, prizeOne["quantity"].ToInt());
				switch(rewView.rewardKind) {
					// カード報酬
					case ItemType.Kind.Cosplay:
						CosplayBase cos = rewView.GetMasterCosplayBase();
						prizeRare = cos.rare;
						prizeName =cos.name1+"\n"+cos.name2;
						Dictionary<string,object> cardObject  = new Dictionary<string,object> (3);
						cardObject.Add("id",prizeOne["prize_id"]);
						cardObject.Add("lv",prizeOne["after"]);
						cardObject.Add("num",1);
						// Stores the card in user data matched on "id", with level from "after"
						// and a count of 1.
						GameData.userData.SetListValue(Key.Card, cardObject, "id");
						break;
					// 精霊・魂報酬
					case ItemType.Kind.Adult:
						AdultEffect adult = rewView.GetMasterAdultEffect();
						prizeRare = adult.rare;
						prizeName = adult.item_name;
						Dictionary<string,object> adultObject  = UserAdultData.GetDefaultAdultCharacterData();
						adultObject["adult_id"] = prizeId;
						adultObject["item_id"] = prizeId2;
						adultObject["lv"] = prizeOne["after"];
						adultObject["num"] = prizeOne["after"];
						// Both lv and num take "after". The entry is matched on the adult_id and
						// item_id pair.
						GameData.userData.SetListValue(Key.AdultCharacter, adultObject, "adult_id", "item_id");
						break;
					// 経験値報酬
					case ItemType.Kind.Exp:
						return;
					// 上記以外（消費アイテム系の報酬）
					default:
						ItemType itemData = rewView.GetMasterItemType();
						prizeName =L10n.Format ("number/unit{0}{1}",prizeOne["quantity"].ToString(),itemData.unit).Substring(11) ;
						break;
				}
				//ランク外れは配置しない
				if (prizeRank != 9) {
					//配置、個数MAXにしかならない
					resultSc.makePrefab(countResult,prizeRank,prizeKind,prizeId,prizeId2,prizeRare,prizeName);
					countResult++;
					// Each rank set yields at most one result: its first entry. Sets of rank 9
					// yield none.
					break;
				}
			}
		}
		//個数配置位置が揃う
		resultSc.initWithPosition();
		//初期化
		init();
	}

	/// <summary>
	/// Must run before StartGarapon, tamaOut, tamaEndCheak or Update's fade, because those use the
	/// components cached here.
	/// </summary>
	public void init(){
		//ガラポンリスト文字入力
		GameObject gameLab1 = this.gameObject.transform.Find("ListPrize/Label1prize").gameObject;
		UILabel gameLabel = gameLab1.GetComponent<UILabel>();
		gameLabel.text = listPrize1;
		gameLab1 =  this.gameObject.transform.Find("ListPrize/Label2prize").gameObject;
		gameLabel = gameLab1.GetComponent<UILabel>();
		gameLabel.text = listPrize2;
		gameLab1 =  this.gameObject.transform.Find("ListPrize/Label3prize").gameObject;
		gameLabel = gameLab1.GetComponent<UILabel>();
		gameLabel.text = listPrize3;
		gameLab1 =  this.gameObject.transform.Find("ListPrize/Label4prize").gameObject;
		gameLabel = gameLab1.GetComponent<UILabel>();
		gameLabel.text = listPrize4;

		GameObject garaponComp;
		garaponComp = this.gameObject.transform.Find("tama").gameObject ;
		tamaSc = garaponComp.GetComponent<TamaScript>();
		garaponComp = this.gameObject.transform.Find("GaraponMain").gameObject ;
		garaponMainAni = garaponComp.GetComponent<Animator>();
		garaponMainSp = garaponComp.GetComponent<UISprite>();
		// Both animators are frozen at speed 0 until StartGarapon sets them to 1.
		garaponMainAni.speed=0;
		garaponComp = this.gameObject.transform.Find("GaraponTitle").gameObject ;
		garaponTitleText = garaponComp.transform.Find("TtlSpriteJp").gameObject.GetComponent<UISprite>();
		garaponTitleAni = garaponComp.GetComponent<Animator>();
		garaponTitleAni.speed=0;

		garaponComp =  this.gameObject.transform.Find("ListPrize").gameObject;
		listPrizeSp = garaponComp.GetComponent<UISprite>();
		garaponComp =  this.gameObject.transform.Find("prizeFirst").gameObject;
		prizeFirstSc = garaponComp.GetComponent<GaraponPrizeFirstScript>();
		garaponComp =  this.gameObject.transform.parent.gameObject;
		cameraSc = garaponComp.GetComponent<GaraponCameraScript>();
		this.gameObject.transform.localPosition = new Vector3(0,0,0);
		garaponComp = this.gameObject.transform.Find("garapon_stamp_bg/LabelNum").gameObject;
		gameLabel = garaponComp.GetComponent<UILabel>();
		// counter is the draw count "num" from the API reply.
		gameLabel.text = L10n.Format ("{0}回まわせるよ！", counter.ToString());

		garaponComp =  this.gameObject.transform.Find("garapon_stamp_bg").gameObject;
		GaraponStampScript stampSc = garaponComp.GetComponent<GaraponStampScript>();
		// When the stamp animation ends, it calls back into StartGarapon.
		stampSc.startPlay();
	}


	void Update () {
		//たま終わったら、背景透明化カウント開始
		if(endBool){
			// Alpha falls from 1 by 0.04 per frame, so the fade takes roughly 25 frames.
			alphaCount = alphaCount-0.04f;
			garaponMainSp.alpha = alphaCount;
			listPrizeSp.alpha = alphaCount;
			if (alphaCount < 0 ){
				//タイトル、景品リスト透明になったら表示検証
				garaponMainSp.enabled=false;
				listPrizeSp.enabled=false;
				garaponTitleAni.SetBool("resultBool",true);
				garaponTitleText.spriteName = "garapon_result_ttl";
				// Clearing endBool makes the title switch and resultSc.startPlay happen only once.
				endBool = false;
				//根性証貼る
				resultSc.startPlay();
			}
		}
	}

	//ガラポン演出始まり
	public void StartGarapon(){
		garaponMainAni.speed=1;
		garaponTitleAni.speed=1;
		AudioPlayer.PlaySE("GaraponWheel");
	}

	//たま出すStateMachine
	public void tamaOut(){
		AudioPlayer.PlaySE("GaraponFall");
		AudioUtil.PlaySingleVoice("garapon_putout");
		string gOut = string.Format("GaraponResultPanel/GaraponResult{0}",countTama);
		GameObject garaponComp = this.gameObject.transform.Find(gOut).gameObject ;
		GaraponResultProperty resultPro = garaponComp.GetComponent<GaraponResultProperty>();
		// Each call launches one ball, showing that result's rank, while countTama is within
		// counter. Example with counter 3: calls 1 to 3 launch balls, and after the third
		// countTama is 4, so outBool is set.
		if (counter >= countTama && !outBool){
			tamaSc.startPlay(resultPro.prize_rank);
			countTama ++;
			if (counter<countTama){
				outBool = true;

			}
		}
	}
	//全てたま出し終わった判断
	public void tamaEndCheak(){
		// Acts only after every ball is out, and only once because it sets endBool. It stops the
		// wheel, hides the ball and lets Update start the fade.
		if (outBool && !endBool){
			endBool = true;
			garaponMainAni.speed=0;
			GameObject thisBall = this.gameObject.transform.Find("tama").gameObject;
			thisBall.SetActive(false);
		}
	}
	//喜ぶ、ランク低い
	public void speedDown(float sp,float rank){
		garaponMainAni.speed=sp;
		garaponTitleAni.speed=sp;
		// Ranks 1 and 2 also trigger the camera effect.
		if (rank==1 || rank==2){
			cameraSc.startPlay();
		}
	}
	//喜ぶ、ランク高い
	public void speedUp(float rank){
		garaponMainAni.speed=1;
		garaponTitleAni.speed=1;
		// Rank 1 also plays the first-prize effect and Garapon_L.
		if (rank==1){
			prizeFirstSc.startPlay();
			AudioPlayer.PlaySE("Garapon_L");
		}
	}

	protected List<Dictionary<string, object>> CastArrObjToDictionary( List<object> obj )
	{
		// The as cast turns any element that is not a dictionary into null.
		return obj.ConvertAll(new Converter<object, Dictionary<string, object>>(o=>o as Dictionary<string, object>));
	}
}
