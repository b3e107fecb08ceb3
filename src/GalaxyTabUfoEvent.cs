/*
 * Drives the UFO event tab. RefreshGalaxy stores the GalaxyData, wires the child buttons once,
 * then shows either the running-event panel or the after-event panel. Point gauge clicks alternate
 * between the overall and personal gauge through the shared isUfoPtAll flag, and Refresh calls
 * those handlers itself to draw the first gauge. A detail click is published as a message and
 * comes back through a subscription that opens the tutorial. The event button saves equipment
 * before loading the event scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Kuchen;

public class GalaxyTabUfoEvent : MonoBehaviour
{
	/// <summary>
	/// IsClickEnable is an optional external gate that IsButtonClick calls with true.
	/// EventDisableFunc, if set, runs on every Refresh that finds the event closed.
	/// </summary>
	public System.Func<bool, bool> IsClickEnable;
	public System.Action EventDisableFunc;

	bool isInitialized = false;
	bool isEventEnable = false;
	/// <summary>
	/// When true, the next gauge draw shows the personal gauge; when false, it shows the overall
	/// one. Each draw flips it and nothing resets it, so which gauge Refresh draws depends on
	/// earlier toggles.
	/// </summary>
	bool isUfoPtAll = false;
	/// <summary>
	/// True only while Refresh runs, so the gauge handlers it calls skip the select sound.
	/// </summary>
	bool isNowRefresh = false;

	bool isButtonEnable = false;

	GalaxyData galaxyData;
	GalaxyUfoGauge ufoGauge;
	GalaxyUfoGaugeAfter ufoGaugeAfter;
	GalaxyUfoOtherInfo ufoOtherInfo;

	/// <summary>
	/// Runs once: caches the gauges, binds the four click handlers and subscribes to the detail
	/// result. The guard keeps later refreshes from subscribing a second time.
	/// </summary>
	void Initialize()
	{
		if (isInitialized) return;

		ufoGauge = this.transform.FindChild("Event/UfoGauge").GetComponent<GalaxyUfoGauge>();
		ufoGaugeAfter = this.transform.FindChild("EventAfter/BG/UfoGauge").GetComponent<GalaxyUfoGaugeAfter>();

		ufoOtherInfo = this.transform.FindChild("Event/UfoOtherInfo").GetComponent<GalaxyUfoOtherInfo>();

		GameObject detail = this.transform.FindChild("Event/ButtonDetail").gameObject;
		GameObject ufoPt = this.transform.FindChild("Event/UfoGauge").gameObject;
		GameObject ufoPtAfter = this.transform.FindChild("EventAfter/BG/UfoGauge").gameObject;
		GameObject demon = this.transform.FindChild("Event/ButtonEventUfo").gameObject;

		UIEventListener.Get(detail).onClick     = this.OnClickDetail;
		UIEventListener.Get(ufoPt).onClick      = this.OnClickUfoPt;
		UIEventListener.Get(ufoPtAfter).onClick = this.OnClickUfoPtAfter;
		UIEventListener.Get(demon).onClick      = this.OnClickEvent;

		this.SetSubscribe();

		isButtonEnable = true;
		isInitialized = true;
	}

	public void RefreshGalaxy(GalaxyData data)
	{
		galaxyData = data;

		this.Initialize();
		this.Refresh();
	}

	/// <summary>
	/// Hides both panels, then shows one of them depending on whether the event is open, and draws
	/// its gauge by calling the click handler directly.
	/// </summary>
	void Refresh()
	{
		isNowRefresh = true;

		GameObject eventObj = this.transform.FindChild("Event").gameObject;
		GameObject afterObj = this.transform.FindChild("EventAfter").gameObject;

		eventObj.SetActive(false);
		afterObj.SetActive(false);

		if (galaxyData.IsEventOpen())
		{
			eventObj.SetActive(true);

			// This must be set before OnClickUfoPt, which returns early unless the event is
			// enabled; OnClickUfoPtAfter needs it false.
			isEventEnable = true;

			this.OnClickUfoPt(this.gameObject);

			this.ufoOtherInfo.UpdateLog(galaxyData.eventLogs);
		}
		else
		{
			this.EventAfter();

			afterObj.SetActive(true);

			isEventEnable = false;

			this.OnClickUfoPtAfter(this.gameObject);

			if (EventDisableFunc != null)
			{
				EventDisableFunc();
			}
		}

		isNowRefresh = false;
	}

	void EventAfter()
	{
		UILabel label1 = this.transform.FindChild("EventAfter/BG/Label1").GetComponent<UILabel>();
		UILabel label2 = this.transform.FindChild("EventAfter/BG/Label2").GetComponent<UILabel>();

		if (galaxyData.IsAggregate())
		{
			label1.text = L10n.Get("集計期間");
			label2.text = galaxyData.AggregatePeriod();
		}
		else
		{
			label1.text = L10n.Get("結果発表期間");
			label2.text = galaxyData.ResultPeriod();
		}

		GameObject butReward = this.transform.FindChild("EventAfter/BG/ButtonReward").gameObject;
		UIEventListener.Get(butReward).onClick = this.OpenRewardsAll;
	}

	/// <summary>
	/// Gate for buttons that start actions: the tab's own state plus the optional external
	/// callback. The point toggles use only IsGalaxyButtonClick.
	/// </summary>
	bool IsButtonClick()
	{
		if (!IsGalaxyButtonClick()) return false;

		if (IsClickEnable != null &&
		    !IsClickEnable(true)) return false;

		return true;
	}

	public bool IsGalaxyButtonClick()
	{
		if (!isInitialized) return false;

		if (!isButtonEnable) return false;

		return true;
	}

	/// <summary>
	/// Re-checks the event window at click time. If it has closed, Refresh switches to the
	/// after-event panel and the click is dropped.
	/// </summary>
	bool IsEventOpen()
	{
		if (!galaxyData.IsEventOpen())
		{
			this.Refresh();

			return false;
		}

		return true;
	}

	public void OnClickDetail(GameObject go)
	{
		if (!IsButtonClick()) return;

		if (!IsEventOpen()) return;

		this.Publish("Menu.ClickButton");
	}

	public void OnClickUfoPt(GameObject go)
	{
		if (!IsGalaxyButtonClick()) return;

		if (!IsEventOpen()) return;
		if (!isEventEnable) return;

		if (!isNowRefresh) AudioPlayer.PlaySingleSE("Select");

		if (isUfoPtAll)
		{
			if (galaxyData.isExtraSelf)
			{
				// Extra laps after the normal rewards. On the first lap the bar runs from the last
				// normal threshold to extra threshold 0; with extraClearCountSelf 2 it runs from
				// extra threshold 1 to 2.
				GalaxyAchieveExtraSelf extra = galaxyData.GetAchieveExtraSelf();

				long nowPt;
				long nextPt;

				// 1周目
				if (galaxyData.extraClearCountSelf == 0)
				{
					GalaxyAchieveSelf now = galaxyData.GetAchieveSelfNow();

					nowPt   = now.thresholdPoint;
					nextPt  = extra.GetThresholdPoint(0);
				}
				else
				{
					nowPt  = extra.GetThresholdPoint(galaxyData.extraClearCountSelf - 1);
					nextPt = extra.GetThresholdPoint(galaxyData.extraClearCountSelf);
				}

				ufoGauge.ShowSelf(galaxyData.pointSelf, nowPt, nextPt);
			}
			else
			{
				GalaxyAchieveSelf nextSelf = galaxyData.GetAchieveSelfNext();
				GalaxyAchieveSelf nowSelf  = galaxyData.GetAchieveSelfNow();

				// Missing achievements become 0, and a next threshold of 0 makes the gauge show
				// its completed state.
				ufoGauge.ShowSelf(
					galaxyData.pointSelf,
					nowSelf  != null ? nowSelf.thresholdPoint  : 0L,
					nextSelf != null ? nextSelf.thresholdPoint : 0L);
			}
		}
		else
		{
			GalaxyAchieveAll nextAll = galaxyData.GetAchieveAllNext();
			GalaxyAchieveAll nowAll  = galaxyData.GetAchieveAllNow();

			ufoGauge.ShowAll(
				galaxyData.pointAll,
				nowAll  != null ? nowAll.thresholdPoint  : 0L,
				nextAll != null ? nextAll.thresholdPoint : 0L,
				galaxyData.isLastSpart);
		}

		isUfoPtAll = !isUfoPtAll;
	}

	public void OnClickUfoPtAfter(GameObject go)
	{
		if (!IsGalaxyButtonClick()) return;

		// Works only on the after-event panel, the mirror of OnClickUfoPt's isEventEnable check.
		if (isEventEnable) return;

		if (!isNowRefresh) AudioPlayer.PlaySingleSE("Select");

		if (isUfoPtAll)
		{
			ufoGaugeAfter.ShowSelf(galaxyData.pointSelf);
		}
		else
		{
			ufoGaugeAfter.ShowAll(galaxyData.IsResultOpen(), galaxyData.pointAll);
		}

		isUfoPtAll = !isUfoPtAll;
	}

	public void OnClickEvent(GameObject go)
	{
		if (!IsButtonClick()) return;

		if (!IsEventOpen()) return;

		// Cleared before the coroutine starts, so every gated handler ignores further taps while
		// the save and scene load run. Only Initialize sets it true.
		isButtonEnable = false;
		// Started by name, so the string must match the coroutine method name.
		StartCoroutine("MoveToGalaxy");
	}

	/// <summary>
	/// The button stays disabled whichever way this ends, because both outcomes load another scene.
	/// </summary>
	private IEnumerator MoveToGalaxy()
	{
		GameObject dialogParent = GameObject.Find("PanelMenu");

		// キャラクタセットのために登録してあるキャラクタをセーブする
		RequestController request = RequestController.Create(Api.RequestApi.UserEquipUpdate);
		request.errorDialogParent = dialogParent;
		yield return StartCoroutine(request.SendRequest());

		if (request.error)
		{
			// セーブに失敗した場合、復帰できないので、タイトルに戻るようにする
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}

		AudioUtil.PlayVoice(AudioUtil.Words.SayUfo);
		SceneLoader.LoadLevel("EventUfo", false);
		yield break;
	}

	/// <summary>
	/// Finds the dialog's content through DialogBase.childName and fills it with the current galaxy
	/// data before showing all rewards.
	/// </summary>
	public void OpenRewardsAll(GameObject go)
	{
		if (!IsButtonClick()) return;

		AudioUtil.PlaySingleVoice(AudioUtil.Words.SayGohoubi);

		GameObject parent = GameObject.Find("PanelMenu");
		GameObject dialog = DialogController.Open(parent, "EventUfo/UfoReward", true);

		GalaxyReward reward = dialog.transform.FindChild(DialogBase.childName).GetComponent<GalaxyReward>();

		reward.Initialize(galaxyData);
		reward.ShowAll();
	}

	/// <summary>
	/// Carries the result of the "Menu.ClickButton" message published by OnClickDetail. It is
	/// registered only from the one-time Initialize.
	/// </summary>
	void SetSubscribe()
	{
		this.Subscribe<bool>("Menu.ClickButton.Result", delegate(bool flg)
		{
			this.OpenDetail(flg);
		});
	}

	void OpenDetail(bool isClickOk)
	{
		if (!isClickOk) return;

		AudioUtil.PlaySingleVoice(AudioUtil.Words.SayKuwashiku);
		galaxyData.ViewTutorial();

		StartCoroutine("StartTutorial");
	}

	/// <summary>
	/// Opens the tutorial modal, yields one frame, then sends the help asset bundle name to the
	/// modal's initialize topic.
	/// </summary>
	IEnumerator StartTutorial()
	{
		this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalTutorial.ToString());

		yield return null;

		this.Publish<string>(Modal.ModalTutorial.InitializeTopic, galaxyData.helpAssetBundleName);

		yield break;
	}
}
