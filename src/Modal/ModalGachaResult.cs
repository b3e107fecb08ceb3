/*
 * Shows the results of a gacha draw in a modal and offers OK, repeat and detail buttons. On awake
 * it blocks closing by the escape key, hides the buttons and both result panels, and subscribes to
 * its topics; Start then requests the stored parameters, and the reply reaches SetParam. SetParam
 * picks the single or multi panel. On a first showing it also merges results per cosplay id,
 * records the highest rarity, and stores the parameters marked "isView" plus the merged detail
 * list back to temp topics, so a later reopening skips animation and sound. When the panel
 * finishes, a coroutine lays out the buttons, plays the result sound and allows escape again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kuchen;
using GalmeNo;

namespace Modal
{
	public class ModalGachaResult : ModalBase
	{
		public GameObject resultOnce;
		public GameObject resultMany;
		public GameObject buttonOk;
		public GameObject buttonRepeat;
		public GameObject buttonDetail;

		/// <summary>
		/// True only on a first showing, that is when the parameters carry no "isView" key.
		/// </summary>
		bool isAnimation;
		GachaUserData gachaUserData;
		GachaMaster.GachaType gachaType;
		GachaController.GachaTypeExec gachaTypeExec;
		bool isResultMany;
		/// <summary>
		/// Highest rarity among the merged results, compared by enum value and starting at N; it is
		/// raised only on a first showing.
		/// </summary>
		CosplayBase.Rare mostRareVoiceRate = CosplayBase.Rare.N;

		protected override void OnAwake()
		{
			//表示後、モーダルが閉じられないように設定『〇〇中でも飛んでしまいます』
			this.Publish("Modal.OnClickEscapeKey", false);
			// Escape closing is switched back on at the end of ViewResultCompleted.
			buttonRepeat.GetComponent<Button>().onClick.AddListener(ClickButtonRepeat);
			buttonOk.SetActive(false);
			buttonRepeat.SetActive(false);
			buttonDetail.SetActive(false);
			resultOnce.SetActive(false);
			resultMany.SetActive(false);
			
			// The listeners are registered here, before Start publishes its request, so the reply
			// topic already has a subscriber.
			SetSubscribe ();
		}

		void Start()
		{
			this.Publish("Topic.Temp.Request", "GachaTypeResult");
			

		}

		void SetSubscribe (){
		
			// Once() means only the first reply is handled, so later replies on this topic do not
			// rebuild the view.
			this.Subscribe<Dictionary<string, object>>("Topic.Temp.Result.GachaTypeResult", (param) =>
				{
					SetParam(param);
				}).Once();

			// Fired by ViewResultCompleted. A multi draw plays rank phrases, while a single draw
			// plays the phrase for its exact rarity; both are chosen from mostRareVoiceRate.
			this.Subscribe("Gacha.ResultVoice", () =>
				{
					if (isResultMany)
					{
						switch (mostRareVoiceRate)
						{
						case CosplayBase.Rare.SSR: PlayAudioSE ("GachaSR"); PlayAudioVoice(AudioUtil.Words.GaraponRank1); break;
						case CosplayBase.Rare.SR: PlayAudioSE("GachaSR"); PlayAudioVoice(AudioUtil.Words.GaraponRank1); break;
						case CosplayBase.Rare.R: PlayAudioSE("GachaN"); PlayAudioVoice(AudioUtil.Words.GaraponRank2); break;
						case CosplayBase.Rare.N: PlayAudioSE("GachaR"); PlayAudioVoice(AudioUtil.Words.SayHitNormal); break;
						}
					}
					else
					{
						switch (mostRareVoiceRate)
						{
						case CosplayBase.Rare.SSR: PlayAudioSE("GachaSR"); PlayAudioVoice(AudioUtil.Words.SSRare); break;
						case CosplayBase.Rare.SR: PlayAudioSE("GachaSR"); PlayAudioVoice(AudioUtil.Words.SRare); break;
						case CosplayBase.Rare.R: PlayAudioSE("GachaN"); PlayAudioVoice(AudioUtil.Words.Rare); break;
						case CosplayBase.Rare.N: PlayAudioSE("GachaR"); PlayAudioVoice(AudioUtil.Words.Normal); break;
						}
					}
				}).Once();

		}

		void PlayAudioSE(string fileName) {
			// An empty or null name publishes nothing.
			if (string.IsNullOrEmpty (fileName))
				return;
			this.Publish<string> ("Audio.Play.OneShot.SE", fileName);
		}

		void PlayAudioVoice(AudioUtil.Words word){
		}

		void SetParam(Dictionary<string, object> param)
		{
			// SetParam reads the keys gachaUserData, gachaType, gachaTypeExec and gachaResult; a
			// missing key throws KeyNotFoundException.
			gachaUserData = new GachaUserData(param["gachaUserData"] as Dictionary<string, object>);
			gachaType = (GachaMaster.GachaType)(param["gachaType"].ToInt());
			gachaTypeExec = (GachaController.GachaTypeExec)(param["gachaTypeExec"].ToInt());
			//無料ガチャ1回目を引いた場合対策
			if (gachaTypeExec == GachaController.GachaTypeExec.Many && !gachaUserData.isGachaManyPriceExec && gachaUserData.isGachaPriceExec )
			{
				// A Many draw becomes Once when only the single price can be run, so the repeat
				// logic treats it as a single draw.
				gachaTypeExec = GachaController.GachaTypeExec.Once;
			}
			List<GachaResultData> gachaResultData = ((List<Dictionary<string, object>>)param["gachaResult"]).
				        ConvertAll(o => new GachaResultData(o));

			isAnimation = !param.ContainsKey("isView");
			Parts.PartsGachaResultBase resultManager;
			// More than one result uses the multi panel; zero or one result uses the single panel.
			if (gachaResultData.Count > 1)
			{
				resultManager = resultMany.GetComponent<Parts.PartsGachaResultBase>();
				isResultMany = true;
			}
			else
			{
				resultManager = resultOnce.GetComponent<Parts.PartsGachaResultBase>();
				isResultMany = false;
			}
			if (param.ContainsKey("isView"))
			{
				//サウンド再生を停止
				this.Unsubscribe("Gacha.ResultVoice");
			}
			//直接コールで来てたらこっち
			else {
				
				// This writes into the same dictionary that is then stored, so the next reopening
				// sees "isView" and skips the animation.
				param ["isView"] = 1;
				List<GachaResultData> detailData = new List<GachaResultData> ();
				// Duplicate draws of one id merge into one entry. For example, results 1→2 and 2→3
				// give level 1 and levelAfter 3. isNew becomes "true" if any draw is new;
				// otherwise it keeps the first draw's value.
				var groupData = gachaResultData.GroupBy (o => o.cosplayId);
				foreach (var moveData in groupData) {
					Dictionary<string, object> dic = new Dictionary<string, object> ();
					foreach (var o in moveData) {
						if (dic.Count == 0) {
							dic ["cosplayId"] = o.cosplayId;
							dic ["level"] = o.level;
							dic ["levelAfter"] = o.levelAfter;
							dic ["isNew"] = o.isNew;
							continue;
						}
						dic ["level"] = Mathf.Min (dic ["level"].ToInt(), o.level);
						dic ["levelAfter"] = Mathf.Max (dic ["levelAfter"].ToInt(), o.levelAfter);
						dic ["isNew"] = o.isNew ? "true" : dic ["isNew"];
					}
					GachaResultData mergeData = new GachaResultData (dic);
					detailData.Add (mergeData);
					mostRareVoiceRate = mergeData.rare > mostRareVoiceRate ? mergeData.rare : mostRareVoiceRate;

				}
				this.Publish<string, Dictionary<string, object>>("Topic.Temp.Set", "ModalGachaResult", param);
				this.Publish<string, List<GachaResultData>>("Topic.Temp.Set", "ModalGachaResultDetail", detailData);
				this.Publish<string, int>("Topic.Temp.Set", "GachaResultDetailListInControllerItemMax", detailData.Count);
			}

			resultManager.gameObject.SetActive(true);
			// ResultCompleted is called back when the panel has finished showing.
			resultManager.ViewStart(gachaResultData, isAnimation, ResultCompleted);
		}

		/// <summary>
		/// Repeat is refused for Purchase, when gachaLastCount is 0, or for Many when the multi
		/// price cannot be run.
		/// </summary>
		bool IsGachaRepeat()
		{
			//購入の場合はしない
			if (gachaTypeExec == GachaController.GachaTypeExec.Purchase)
			{
				return false;
			}
			//無料ガチャが0回ならしない
			if (gachaUserData.gachaLastCount == 0)
			{
				return false;
			}
			if (gachaTypeExec == GachaController.GachaTypeExec.Many && !gachaUserData.isGachaManyPriceExec)
			{
				return false;
			}
			return true;
		}

		void ResultCompleted()
		{
			// The coroutine is started by its name, so the string must match the method name.
			this.StartCoroutine("ViewResultCompleted");
		}
		IEnumerator ViewResultCompleted()
		{
			// Waits one frame before the buttons appear.
			yield return null;
			bool isGachaRepeat = IsGachaRepeat();

			if (!IsGachaRepeat())
			{
				// Without a repeat button, detail and OK move to x -170 and 200 and keep their y.
				buttonDetail.transform.localPosition = new Vector2(-170, buttonDetail.transform.localPosition.y);
				buttonOk.transform.localPosition = new Vector2(200, buttonOk.transform.localPosition.y);
			}
			buttonOk.SetActive(true);

			buttonRepeat.SetActive(isGachaRepeat);

			buttonDetail.SetActive(true);

			this.Publish("Gacha.ResultVoice");


			//表示後、モーダルが閉じられないように設定から変更『〇〇中でも飛んでしまいます』
			this.Publish("Modal.OnClickEscapeKey", true);
			yield break;
		}
		void ClickButtonRepeat()
		{
			//データの期限切れ確認
			if (!IsValidate(gachaUserData)) return;
			// gachaTypeExec is stored as an int, and gachaUserData is the object itself, not its
			// dictionary form.
			Dictionary<string, object> param = new Dictionary<string, object>() { { "gachaTypeExec", (int)gachaTypeExec }, { "gachaUserData", gachaUserData } };
			this.Publish<string, Dictionary<string, object>>("Topic.Temp.Set", "ModalGachaConfirm", param);
			// All modals are closed first, then a confirmation opens. Coin and Event use the coin
			// confirmation and Medal uses the medal one; only Once and Many open anything.
			this.Publish("Modal.CloseAll");
			if (gachaType == GachaMaster.GachaType.Coin || gachaType == GachaMaster.GachaType.Event)
			{
				switch (gachaTypeExec)
				{
				case GachaController.GachaTypeExec.Once:
				case GachaController.GachaTypeExec.Many:
					this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaConfirmCoin.ToString());
					break;

				}
			}
			else if (gachaType == GachaMaster.GachaType.Medal)
			{
				switch (gachaTypeExec)
				{
				case GachaController.GachaTypeExec.Once:
				case GachaController.GachaTypeExec.Many:
					this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaConfirmMedal.ToString());
					break;

				}
			}
		}

	//ガチャデータの期限が切れたら表示
		bool IsValidate(GachaUserData gachaUserData)
		{
			if (!gachaUserData.IsDateEnable()) {
				// Expired data opens the data update modal instead, and the false result stops the
				// repeat.
				DataUpdate();
				return false;
			}
			return true;
		}

		//データを更新する
		void DataUpdate()
		{
			this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaDataUpdate.ToString());
		}
	}
}
