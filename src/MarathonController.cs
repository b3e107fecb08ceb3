/*
 * Sets up the marathon scene. Start publishes requests for the equipment update (with the
 * nickname), the marathon start data, a package deal and a coin addition. The start response runs
 * SceneStart as a coroutine. SceneStart wraps the response in MarathonData and stores it in
 * Topic.Temp under each key the panels ask for. It then loads the background and creates the title
 * and ranking canvases, and adds the recommend, scene-parts and start-run canvases only while the
 * event is alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

public class MarathonController : MonoBehaviour
{
	public GalmeNo.BackgroundSpriteLoader backgroundSpriteLoader;
	public GameObject canvasSceneParts;
	public GameObject canvasMainTitle;
	public GameObject canvasMainRanking;
	public GameObject canvasCosplayRecommend;
	public GameObject canvasStartRun;

	private void Awake()
	{
		SetSubscribe();
	}

	private void Start()
	{
		this.Publish ("Request.UserEquipUpdate",
			new Dictionary<string, object> () {
				{"nickname", GameData.userData.GetString(Api.Key.Nickname)}
			});
		this.Publish("Request.SceneMarathonStart", new Dictionary<string, object> () {});
		this.Publish("Shop.Api.Request.PackageDeal");
		this.Publish("Shop.Api.Request.CoinAddition");
	}

	private void SetSubscribe()
	{
		// Subscribed in Awake, so the handler is in place before Start sends the request.
		this.SubscribeAndStartCoroutine<Dictionary<string, object>>("Respose.SceneMarathonStart", this.SceneStart);
	}

	IEnumerator SceneStart(Dictionary<string, object> param)
	{
		yield return null;

		MarathonData marathonData = new MarathonData(param);

		this.Publish("Topic.Temp.Set", "MarathonData", marathonData);
		this.Publish("Topic.Temp.Set", "MarathonMainTitle", marathonData);
		this.Publish("Topic.Temp.Set", "MarathonMainRanking", marathonData);
		this.Publish("Topic.Temp.Set", "MarathonCosplayRecommend", marathonData);
		this.Publish("Topic.Temp.Set", "ModalMarathonRanking", marathonData);
		this.Publish("Topic.Temp.Set", "ModalMarathonReward", marathonData);	

		// Yielding a plain object waits one frame, so the background load and each instantiation
		// happen on separate frames.
		yield return marathonData;
		backgroundSpriteLoader.LoadAsync(marathonData.stageNo);

		yield return marathonData;
		Instantiate(canvasMainTitle);

		yield return marathonData;
		Instantiate(canvasMainRanking);

		yield return marathonData;
		if (marathonData.IsEventAlive())
		{
			Instantiate(canvasCosplayRecommend);
			Instantiate(canvasSceneParts);
			Instantiate(canvasStartRun);
		}

		yield break;
	}
}
