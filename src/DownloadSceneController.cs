/*
 * Drives the download scene. Awake queues stale items except bundles whose type is in the priority
 * table. Each frame it then polls the shared workers, opens an error dialog after too many
 * failures, or, once all work is done, saves the version dictionaries and loads the Menu scene.
 * The slider shows the average of this download's progress and the atlas loader's progress. When
 * no GameData object exists, Awake loads the Title scene instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using GalmeNo;

public class DownloadSceneController : DownloadBase
{
	/// <summary>
	/// ダウンロードビュー用
	/// </summary>
	public GameObject downloadView = null; 

	public int frameRate = 60;

	private bool isDownloadError;

	private List<AssetBundleVersion> loadTypeList { get; set; }

	void Awake(){
		// 未起動の場合は起動する.
		if (GameObject.Find ("GameData") == null) {
			SceneLoader.LoadLevel("Title", false);
			return;
		}
		
		// Collects the bundles whose type is a key of priority. MakeLoader's predicate returns
		// true for these names, which keeps them out of the queue.
		loadTypeList = GameData.masterData.GetList ("asset_bundle_version")
			.ConvertAll ((o) => (AssetBundleVersion)o)
			.Where ((abv) => priority.ContainsKey (abv.type_id))
			.ToList ();
		// 必要分のダウンロードリストを作る
		MakeLoader((bundle_name)=>{
			foreach (var v in loadTypeList) {
				if(v.bundle_name == bundle_name){
					return true;
				}
			}
			return false;
		});
		CleanUp();
	}
	
	void Start()
	{
		// フレームレート設定
		Application.targetFrameRate = frameRate;
		loading = downloadView.GetComponent<Downloading> ();
		AssetLoader.CleanTemporaryFile ();
	}

	Downloading loading;

	void Update ()
	{
        // Nothing advances while the atlas loader runs or after the error dialog opens, nor while
        // this scene's own load is still finishing (LoadLevel would ignore the move to Menu).
        if( AtlasLoaderBase.isRunning || SceneLoader.isLoading )
        {
            return;
        }
        if (isDownloadError) {
			return;
		}
		// Uses the same limit as the base class. The dialog opens once errorCount exceeds
		// downloadErrorLimit, and isDownloadError then stops every later Update.
		int errorCnt = Loader.errorCount;
		if (errorCnt > downloadErrorLimit) {
			Loader.Clear();

			isDownloadError = true;
			GameObject obj = DialogController.Open(downloadView, "Download/DownloadError", false);
			GameObject cont = obj.transform.FindChild (DialogBase.childName).gameObject;
			DownloadError view = cont.GetComponent<DownloadError> ();
			view.errorCount = errorCnt;
			Util.ChangeLayersRecursively(obj.transform, "NGUIPanel");
			return;
		}
		bool loadStatus = false;
		foreach (var l in loaders) {
			loadStatus |= l.Execution();
		}
		// No worker is busy and the queue is empty, so the results are saved and the Menu scene is
		// requested.
		if (!loadStatus) {
			Loader.Clear();

			GamePlayerPrefs.SaveDict(GamePlayerPrefs.AssetBundleDownloadType1, dictDownloaded);
			GamePlayerPrefs.SaveDict(GamePlayerPrefs.AssetBundleDownloadTypeAudio, dictDownloadedAudio);

			SceneLoader.LoadLevel("Menu", false);
			CleanUp();
			enabled = false;
			return;
		}
    }

	void LateUpdate()
	{
		var count = totalDwnloadCount - Loader.Count ();
		var progress = (float)count / (float)totalDwnloadCount;

		var loadSceneProgress = AtlasLoaderBase.progress;
		// Averages the two progress values. For example, 0.8 and 0.4 show 0.6.
		loading.SetSliderValue((progress + loadSceneProgress)/2);
	}

	// レベル別読み込む優先順位
	private static Dictionary<AssetBundleVersion.TYPE, int> priority;

	/// <summary>
	/// The static constructor runs once, before the first use of the class, so priority is filled
	/// before Awake reads it.
	/// </summary>
	static DownloadSceneController()
	{
		var config = new Dictionary<AssetBundleVersion.TYPE, int>();
		config.Add(AssetBundleVersion.TYPE.L10nImage, 0);
		config.Add(AssetBundleVersion.TYPE.L10nLang, 1); 
		config.Add(AssetBundleVersion.TYPE.L10nLang2, 2); 
		config.Add(AssetBundleVersion.TYPE.L10nMenu, 3); 

		config.Add(AssetBundleVersion.TYPE.L10nModal, 4); 
		config.Add(AssetBundleVersion.TYPE.L10nBattleImage, 5); 
		config.Add(AssetBundleVersion.TYPE.L10nEventMissionImage, 6); 
		config.Add(AssetBundleVersion.TYPE.L10nMissionImage, 7); 

		config.Add(AssetBundleVersion.TYPE.L10nRankingImage, 8); 
		config.Add(AssetBundleVersion.TYPE.L10nSessionImage, 9); 
		config.Add(AssetBundleVersion.TYPE.L10nSkillImage, 10); 
		config.Add(AssetBundleVersion.TYPE.L10nYellImage, 11); 

		config.Add(AssetBundleVersion.TYPE.CosplayImage, 12);
		config.Add(AssetBundleVersion.TYPE.AdultHiroshiImage, 13);
		config.Add(AssetBundleVersion.TYPE.AdultMisaeImage, 14);
		config.Add(AssetBundleVersion.TYPE.AdultActionKamenImage, 15);
		config.Add(AssetBundleVersion.TYPE.SupporterImage, 16);

		priority = config;
	}
}
