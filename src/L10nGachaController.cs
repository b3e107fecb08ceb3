/*
 * Drives the gacha screen through published and subscribed topics. Awake disables the buttons and
 * subscribes, and Start requests the gacha start data. Each result is stored per gacha type, its
 * gacha ids are saved in player prefs, it is shared through Topic.Temp.Set, and the current gacha
 * is then opened. A changed gacha id, or an enabled gacha whose date check fails, makes the screen
 * open a data-update modal instead, waiting first if another modal is running. Each result also
 * requests video ad data, which starts a poll that runs until the menu ad zone has an ad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

public class L10nGachaController : MonoBehaviour
{
	/// <summary>
	/// These values go into the confirm modal data as ints under the key gachaTypeExec.
	/// </summary>
	public enum GachaTypeExec{
		Purchase = 1,
		Once = 2,
		Many = 3
	}
	
	public GameObject mainImageObject;
	public GameObject canvasGachaNoExexution;

	/// <summary>
	/// The gacha shown when the screen opens. It starts as Coin and switches to Event on the first
	/// applied result if the event gacha is enabled.
	/// </summary>
	private GachaMaster.GachaType currentGachaType = GachaMaster.GachaType.Coin;
	/// <summary>
	/// The last accepted data for each gacha type. Only GachaApiResultApply fills it, and only
	/// while no update is pending.
	/// </summary>
	private Dictionary<GachaMaster.GachaType, GachaUserData> gachaUserData = new Dictionary<GachaMaster.GachaType, GachaUserData>();
	/// <summary>
	/// True until the first gacha start result has been handled. It decides whether the update
	/// modal opens at once or waits for open modals to close.
	/// </summary>
	private bool isGachaStart;
	/// <summary>
	/// Once it becomes true it stays true. After that, later results are ignored and OpenGacha
	/// returns early.
	/// </summary>
	private bool isNeedGachaUpdate;

	private void Awake(){
		// The buttons stay disabled until OpenGacha enables them after data arrives.
		this.Publish("Button.SetEnabled", false);
		// Clears the pending-update entry in the temp store before any new data is checked.
		this.Publish("Topic.Temp.Set", "GachaDataUpdate", false);
		SetSubscribe();
	}

	private void Start(){
		isGachaStart = true;
		isNeedGachaUpdate = false;

		this.Publish("Gacha.Api.UpdateEquip");
		this.Publish("Gacha.Api.Request.GachaStart");
		this.Publish("Shop.Api.Request.CoinAddition");

	}

	private void SetSubscribe(){
		// The result is applied first so that OpenGacha works on fresh data. The video ad request
		// follows every result.
		this.Subscribe<Dictionary<string, object>>("Gacha.Api.Result.GachaStart", (param) => {
			GachaApiResultApply(param);
			OpenGacha(currentGachaType);

			this.Publish("Gacha.Api.Request.VideoRewardStart");
		});

		this.Subscribe<Dictionary<string, object>>("Gacha.Api.Result.VideoRewardStart", (param) => {
			// The flag arrives as a number, and only 1 counts as enabled.
			bool adVideoEnable = param["video_ad_enable"].ToInt() == 1;
			int adVideoLimit = param["video_ad_limit"].ToInt();
			List<object> adVideoList = (List<object>)param["video_ads_list"];
			RefreshAdVideo(adVideoEnable, adVideoLimit, adVideoList);
		});

		this.Subscribe<GachaTypeExec> ("Gacha.OpenModal.GachaConfirmCoin", (gachaTypeExec) => {
			OpenModalCoin(gachaTypeExec);
		});
		this.Subscribe<GachaTypeExec>("Gacha.OpenModal.GachaConfirmMedal", (gachaTypeExec) => {
			OpenModalMedal(gachaTypeExec);
		});
		// When an item event completes, gacha data is requested again, which runs the whole
		// apply-and-open path again.
		this.Subscribe("Item.Event.Result.Complete", ()=>{
			this.Publish("Gacha.Api.Request.GachaStart");
		});
		// After a modal closes, a pending update or an expired gacha starts the wait for the
		// update modal.
		this.Subscribe("Modal.CloseEnd", ()=>{
			if(IsGachaUpdate()) StartCoroutine("NeedGachaUpdate");
		});
		// Answers with the value last set by RefreshAdVideo or AvailavelAdVideo.
		this.Subscribe ("Ad.Video.IsAvailable", () => {
			this.Publish("Ad.Video.Available", IsAvailableAdVideo);
		});
	}

	private void OpenGacha(GachaMaster.GachaType gachaType){
		// While an update is pending, nothing is opened and the buttons stay disabled.
		if (isNeedGachaUpdate) return;

		currentGachaType = gachaType;
		this.Publish("Topic.Temp.Set", "ModalGachaDetail", this.gachaUserData[currentGachaType]);
		this.Publish("Topic.Temp.Set", "GachaDetailListInControllerItemMax", gachaUserData[currentGachaType].gachaPrizeCount);

		// Requests the temp entries for the coin and medal data that GachaApiResultApply stored.
		this.Publish("Topic.Temp.Request", string.Format("GachaUserData{0}", GachaMaster.GachaType.Coin));
		this.Publish("Topic.Temp.Request", string.Format("GachaUserData{0}", GachaMaster.GachaType.Medal));

		// The old loader is destroyed and a new one is added, so each open starts a fresh load of
		// the current gacha's main image.
		GalmeNo.ImageLoader imageLoader = mainImageObject.GetComponent<GalmeNo.ImageLoader> ();
		Destroy(imageLoader);
		imageLoader = mainImageObject.AddComponent<GalmeNo.ImageLoader>();
		imageLoader.LoadAsync (gachaUserData [currentGachaType].assetBundleName, gachaUserData [currentGachaType].textureName, gachaUserData [currentGachaType].spriteName);

		ExecutionCheck();

		this.Publish("Button.SetEnabled", true);
	}

	private void ExecutionCheck(){
		// Only shows the no-execution canvas; this method never hides it.
		if (!gachaUserData [currentGachaType].isGachaExec) {
			canvasGachaNoExexution.SetActive(true);
		}
	}

	private bool IsUpdateGachaUserData(GachaMaster.GachaType gachaType, Dictionary<string, object> newGachaUserData){
		// A gacha needs updating when its id differs from the id held in memory or from the id
		// saved in player prefs. A missing dictionary entry or a missing prefs key counts as no
		// change.
		GachaUserData newGachaUserDataInstance = new GachaUserData (newGachaUserData);
		if (gachaUserData.ContainsKey (gachaType) && gachaUserData [gachaType].gachaId != newGachaUserDataInstance.gachaId) {
			return true;
		}

		if (IsUpdateGachaUserDataByPlayerPrefs (newGachaUserDataInstance)) {
			return true;
		}

		return false;
	}

	private void GachaApiResultApply(Dictionary<string, object> param){

		if (isNeedGachaUpdate) return;

		Dictionary<string, object> gachaUserDataCoin = param [((int)GachaMaster.GachaType.Coin).ToString()] as Dictionary<string, object>;
		Dictionary<string, object> gachaUserDataMedal = param [((int)GachaMaster.GachaType.Medal).ToString()] as Dictionary<string, object>;
		Dictionary<string, object> gachaUserDataEvent = param [((int)GachaMaster.GachaType.Event).ToString()] as Dictionary<string, object>;

		// Each check runs only if no earlier check has flagged an update, so the first mismatch
		// skips the rest.
		isNeedGachaUpdate = isNeedGachaUpdate ? true : IsUpdateGachaUserData (GachaMaster.GachaType.Coin, gachaUserDataCoin);
		isNeedGachaUpdate = isNeedGachaUpdate ? true : IsUpdateGachaUserData (GachaMaster.GachaType.Medal, gachaUserDataMedal);
		isNeedGachaUpdate = isNeedGachaUpdate ? true : IsUpdateGachaUserData (GachaMaster.GachaType.Event, gachaUserDataEvent);

		if (isNeedGachaUpdate) {
			this.Publish ("Topic.Temp.Set", "GachaDataUpdate", true);
			// On the first result the update modal opens at once. Later results wait in
			// NeedGachaUpdate until no modal is running.
			if(isGachaStart){
				DataUpdate ();
				isGachaStart = false;
			}else{
				StartCoroutine ("NeedGachaUpdate");
			}
			return;
		}

		gachaUserData [GachaMaster.GachaType.Coin] = new GachaUserData (gachaUserDataCoin);
		gachaUserData [GachaMaster.GachaType.Medal] = new GachaUserData (gachaUserDataMedal);
		gachaUserData [GachaMaster.GachaType.Event] = new GachaUserData (gachaUserDataEvent);

		// The saved ids let a later session detect a changed gacha even before any data is held in
		// memory.
		GamePlayerPrefs.Save(PlayerPrefsKey(GachaMaster.GachaType.Coin), gachaUserData[GachaMaster.GachaType.Coin].gachaId.ToString());
		GamePlayerPrefs.Save(PlayerPrefsKey(GachaMaster.GachaType.Medal), gachaUserData[GachaMaster.GachaType.Medal].gachaId.ToString());
		GamePlayerPrefs.Save(PlayerPrefsKey(GachaMaster.GachaType.Event), gachaUserData[GachaMaster.GachaType.Event].gachaId.ToString());

		// On the first applied result, the event gacha is preferred when it is enabled.
		if (isGachaStart) {
			if (gachaUserData [GachaMaster.GachaType.Event].isGachaEnable) {
				currentGachaType = GachaMaster.GachaType.Event;
			}
			isGachaStart = false;
		}

		this.Publish("Topic.Temp.Set", string.Format("GachaUserData{0}", GachaMaster.GachaType.Coin), gachaUserData[GachaMaster.GachaType.Coin]);
		this.Publish("Topic.Temp.Set", string.Format("GachaUserData{0}", GachaMaster.GachaType.Medal), gachaUserData[GachaMaster.GachaType.Medal]);
		this.Publish("Topic.Temp.Set", string.Format("GachaUserData{0}", GachaMaster.GachaType.Event), gachaUserData[GachaMaster.GachaType.Event]);
		this.Publish("Topic.Temp.Set", string.Format("GachaLoadMainImage{0}", GachaMaster.GachaType.Coin), gachaUserData[GachaMaster.GachaType.Coin]);
		this.Publish("Topic.Temp.Set", string.Format("GachaLoadMainImage{0}", GachaMaster.GachaType.Event), gachaUserData[GachaMaster.GachaType.Event]);

		// A disabled gacha gets an empty tab name.
		Dictionary<GachaMaster.GachaType, string> gachaTabNames = new Dictionary<GachaMaster.GachaType, string> () {
			{ GachaMaster.GachaType.Event, gachaUserData [GachaMaster.GachaType.Event].isGachaEnable ? gachaUserData [GachaMaster.GachaType.Event].gachaTabName : string.Empty },
			{ GachaMaster.GachaType.Coin, gachaUserData [GachaMaster.GachaType.Coin].isGachaEnable ? gachaUserData [GachaMaster.GachaType.Coin].gachaTabName : string.Empty },
			{ GachaMaster.GachaType.Medal, gachaUserData [GachaMaster.GachaType.Medal].isGachaEnable ? gachaUserData [GachaMaster.GachaType.Medal].gachaTabName : string.Empty }
		};
		this.Publish("Topic.Temp.Set", "GachaTabNames", gachaTabNames);

		this.Publish("Topic.Temp.Set", "ModalGachaDetail", this.gachaUserData[currentGachaType]);
		this.Publish("Topic.Temp.Set", "GachaDetailListInControllerItemMax", gachaUserData[currentGachaType].gachaPrizeCount);
	}

	private bool IsUpdateGachaUserDataByPlayerPrefs(GachaUserData gachaUserData){
		string key = PlayerPrefsKey (gachaUserData.gachaType);
		if (GamePlayerPrefs.KeyExists (key)) {
			if (GamePlayerPrefs.Get (key) != gachaUserData.gachaId.ToString ()) {
				return true;
			}
		}
		return false;
	}

	private void OpenModalCoin(GachaTypeExec gachaTypeExec){
		// An expired or changed gacha opens the update modal instead of the confirm modal.
		if (IsGachaUpdate()){
			DataUpdate();
			return;
		}

		Dictionary<string, object> tidbitResult = new Dictionary<string, object> () {
			{"gachaTypeExec", (int)gachaTypeExec},
			{"gachaUserData", gachaUserData[GachaMaster.GachaType.Coin]}
		};
		this.Publish ("Topic.Temp.Set", "ModalGachaConfirm", tidbitResult);
		this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalGachaConfirmCoin.ToString());
	}

	private void OpenModalMedal(GachaTypeExec gachaTypeExec){
		if (IsGachaUpdate()){
			DataUpdate();
			return;
		}

		Dictionary<string, object> tidbitResult = new Dictionary<string, object> () {
			{"gachaTypeExec", (int)gachaTypeExec},
			{"gachaUserData", gachaUserData[GachaMaster.GachaType.Medal]}
		};
		this.Publish ("Topic.Temp.Set", "ModalGachaConfirm", tidbitResult);
		this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalGachaConfirmMedal.ToString());
	}

	private bool IsGachaUpdate(){
		foreach(KeyValuePair<GachaMaster.GachaType, GachaUserData> data in gachaUserData){
			// Any enabled gacha whose date check fails forces an update.
			if (data.Value.isGachaEnable && !data.Value.IsDateEnable()){
				return true;
			}
		}
		if (isNeedGachaUpdate) return true;
		return false;
	}

	private void DataUpdate(){
		this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalGachaDataUpdate.ToString());
	}

	private IEnumerator NeedGachaUpdate(){
		// Unsubscribing stops later modal closes from starting a second wait.
		this.Unsubscribe("Modal.CloseEnd");

		while(true){
			// Checks once a second until no modal is running, then opens the update modal.
			yield return new WaitForSeconds(1f);
			if(!Modal.ModalController.isRunning){
				DataUpdate();
				break;
			}
		}
	}

	private static string PlayerPrefsKey(GachaMaster.GachaType gachaType){
		// For example, the Coin type gives the key GachaId_Coin.
		return string.Format("GachaId_{0}", gachaType.ToString());
	}

	/// <summary>
	/// With these keys deleted, the next result is compared only with the data held in memory.
	/// </summary>
	public static void ResetPlayerPrefsGachaUserData(){
		GamePlayerPrefs.Delete(L10nGachaController.PlayerPrefsKey(GachaMaster.GachaType.Coin));
		GamePlayerPrefs.Delete(L10nGachaController.PlayerPrefsKey(GachaMaster.GachaType.Medal));
		GamePlayerPrefs.Delete(L10nGachaController.PlayerPrefsKey(GachaMaster.GachaType.Event));
	}

	/// <summary>
	/// Read by the Ad.Video.IsAvailable handler.
	/// </summary>
	private bool IsAvailableAdVideo = false;
	private void RefreshAdVideo(bool adVideoEnable, int adVideoLimit, List<object> adVideoList){

		// Resets availability and stops any earlier poll before deciding whether to start a new
		// one.
		IsAvailableAdVideo = false;
		this.Publish ("Ad.Video.Enable", false);
		StopCoroutine ("AvailavelAdVideo");

		// No poll starts if ads are off, the limit is zero or the ad list is empty.
		if (!adVideoEnable) return;
		if (adVideoLimit == 0) return;
		if (adVideoList.Count == 0) return;

		AdVideoManager.SetAdTypeList(AdVideoManager.Zone.Menu, adVideoList);
		StartCoroutine ("AvailavelAdVideo");
	}

	private IEnumerator AvailavelAdVideo(){
		yield return null;

		this.Publish ("Ad.Video.Enable", false);
		AdVideoManager.InitializeZone (AdVideoManager.Zone.Menu);
		WaitForSeconds wait = new WaitForSeconds (5f);
		// Polls every 5 seconds with one reused wait object until the menu zone reports an ad. The
		// poll has no time limit.
		while (true) {
			yield return wait;
			bool result = AdVideoManager.IsAvailableZone(AdVideoManager.Zone.Menu);
			if(result){
				break;
			}
		}
		IsAvailableAdVideo = true;
		this.Publish ("Ad.Video.Enable", true);
		yield break;
	}
}
