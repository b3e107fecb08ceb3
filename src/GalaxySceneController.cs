/*
 * Starts the galaxy scene. It first loads the galaxy master tables and then the player's galaxy
 * data, in that order, and passes the data to GalaxyPanelMain. If the GameData object is missing,
 * or either request fails, the scene goes back to Title. RefreshPanelMain lets other objects ask
 * the panel to redraw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GalaxySceneController : MonoBehaviour
{
	private GalaxyPanelMain galaxyPanelMain;
	public GalaxyData galaxyData{ get; private set;}

	void Awake()
	{
		// Without the GameData object the master data is unavailable, so the scene returns to
		// Title.
		if (GameObject.Find ("GameData") == null) {
			SceneLoader.LoadLevel("Title", false);
			return;
		}

		this.galaxyPanelMain = GameObject.Find("PanelMain").GetComponent<GalaxyPanelMain>();
	}
	
	void Start()
	{
		gameObject.AddComponent<AtlasSettings>();
		this.StartCoroutine("GalaxyDataChecker");
	}
	
	IEnumerator GalaxyDataChecker()
	{
		yield return this.StartCoroutine("RefreshGalaxyData");
	}
	
	IEnumerator RefreshGalaxyData()
	{
		this.galaxyPanelMain.StartRefreshGalaxyData();
		
		var req = RequestController.Create(Api.RequestApi.GalaxyMasters);
		req.errorDialogParent = gameObject;
		yield return this.StartCoroutine(req.SendRequest());
		if(req.error)
		{
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}
		
		// The four achievement and reward tables are stored in GameData.masterData before the
		// galaxy data request is sent.
		GameData.masterData.UpdateMasterData ("galaxy_achieve_all", req.apiResult["galaxy_achieve_all"]);
		GameData.masterData.UpdateMasterData ("galaxy_achieve_self", req.apiResult["galaxy_achieve_self"]);
		GameData.masterData.UpdateMasterData ("galaxy_achieve_rewards_all", req.apiResult["galaxy_achieve_rewards_all"]);
		GameData.masterData.UpdateMasterData ("galaxy_achieve_rewards_self", req.apiResult["galaxy_achieve_rewards_self"]);
		// The response is cleared once its tables have been copied.
		req.apiResult.Clear();

		req = RequestController.Create(Api.RequestApi.GalaxyData);
		req.errorDialogParent = gameObject;
		yield return this.StartCoroutine(req.SendRequest());
		if(req.error)
		{
			SceneLoader.LoadLevel("Title", false);
			yield break;
		}
		// galaxyData is set only after both requests succeed; until then it is null.
		this.galaxyData = new GalaxyData(req.apiResult);
		
		this.galaxyPanelMain.RefreshGalaxyData(this.galaxyData);
		req.apiResult.Clear();
	}
	
	public void RefreshPanelMain()
	{
		this.galaxyPanelMain.RefreshPanelMain();
	}
}
