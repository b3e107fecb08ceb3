/*
 * Shows recommended cosplays for the marathon. Start requests the MarathonCosplayRecommend temp
 * entry, and a non-empty list in the reply starts a cycle through its ids. Each change builds a
 * player through the factory without blocking, replaces the previous model, places it under the
 * factory and publishes the shown id. A coroutine repeats the change every 15 seconds. On destroy,
 * the cycle stops and pending loads for the listed ids are cancelled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Kuchen;

public class MarathonCosplayRecommend : MonoBehaviour
{
	public PlayerFactory playerFactory;
	public ImageChangerByRare imageChanger;
	public UnityEngine.UI.Text playerName;
	/// <summary>
	/// The model now shown. The load callback replaces it.
	/// </summary>
	public GameObject playerObject { get; private set; }

	protected int cosplayIdListIndex;
	private int currentCosplayId;
	protected List<int> cosplayIdList = new List<int>();

	private void Awake()
	{
		SetSubscribe();
	}

	private void SetSubscribe(){
		this.Subscribe<MarathonData> (GalmeNo.Topic.Temp.MakeTopicResult("MarathonCosplayRecommend"), (MarathonData marathonData) => {
			SetView (marathonData);
		});
	}

	void Start()
	{
		this.Publish ("Topic.Temp.Request", "MarathonCosplayRecommend");
	}

	private void SetView(MarathonData marathonData)
	{
		if (marathonData.recommend.Count > 0){
			cosplayIdList = marathonData.recommend.ConvertAll(ObjectExtensions.ToInt);
			StartCosplayChange();
		}
	}

	private void StartCosplayChange(){
		if (playerObject != null) Destroy (playerObject);

		cosplayIdListIndex = 0;

		if (cosplayIdList.Count == 0) return;

		CosplayChange ();
		StopCoroutine("CosplayChangeAuto");
		StartCoroutine("CosplayChangeAuto");
	}

	private void CosplayChange(){
		
		int cosplayId = cosplayIdList[cosplayIdListIndex];
		// An id equal to the one already shown is skipped without advancing, so a list with one
		// entry loads only once.
		if(cosplayId == currentCosplayId) return;

		playerFactory.CreateGachaAsync(cosplayId, (prefabs)=>{
			if(playerObject != null) Destroy(playerObject);
			playerObject = prefabs;
			playerObject.transform.parent = playerFactory.transform;
			playerObject.transform.localPosition = new Vector3(-30f, -100f, 0f);
			playerObject.transform.localScale = new Vector3(27f, 27f, 0f);
			currentCosplayId = cosplayId;
			// The index advances and wraps only after a successful load; for example, with 3 ids
			// it goes 0, 1, 2, 0. A failed load leaves it unchanged, so the same id is tried again
			// on the next tick.
			if (++cosplayIdListIndex >= cosplayIdList.Count) cosplayIdListIndex = 0;

			this.Publish("Topic.Marathon.SpecialRewardCosplay", cosplayId);
		},
		(errorMessage)=>{
		});
	}

	private IEnumerator CosplayChangeAuto()
	{
		while (true)
		{
			yield return new WaitForSeconds(15f);
			CosplayChange();
		}
	}

	void OnDestroy(){
		StopCoroutine ("CosplayChangeAuto");

		foreach (int cosplayId in cosplayIdList){
			playerFactory.Cancel(cosplayId);
		}
	}
}
