/*
 * Runs the title screen as a state machine that advances once per frame. It applies audio mute
 * settings and the title image, then plays a random title call. It waits for login, and shows the
 * terms-update modal when one is pending. Finally it downloads and loads the Menu scene. States
 * change only through SetState calls made from the enter and update handlers below.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Modal;
using Kuchen;

public class TitleSceneController : DownloadBase
{
	private StateMachine<State> stateMachine;
	public GameData gameData;
	private DownloadController downloader;
	public DownloadProgress progress;
	public GameObject uiRoot;

	private enum State
	{
		Construct,
		Initialize,
		AtlasReset,
		WaitLogin,
		Download,
		WaitLoadLevel,
		TermsUpdate
	}
	
	void Awake ()
	{
		// Handlers are passed in enter, update, exit order. The normal path is Construct,
		// Initialize, AtlasReset, WaitLogin, TermsUpdate, then Download or WaitLoadLevel, ending
		// in WaitLoadLevel.
		stateMachine = new StateMachine<State>();
		stateMachine.Add (State.Construct, ConstructEnter, null, null);
		stateMachine.Add (State.Initialize, InitializeEnter, null, null);
		stateMachine.Add (State.AtlasReset, AtlasResetEnter, null, null);
		stateMachine.Add (State.WaitLogin, null, WaitLoginUpdate, null);
		stateMachine.Add (State.TermsUpdate, TermsUpdateEnter, null, TermsUpdateExit);
		stateMachine.Add (State.Download, DownloadEnter, DownloadUpdate, null);
		stateMachine.Add (State.WaitLoadLevel, WaitLoadLevelEnter, null, null);
		stateMachine.SetState (State.Construct);
	}	
	
	void Update ()
	{
		stateMachine.Update ();
	}

	void ConstructEnter()
	{
		Application.targetFrameRate = 60;
		// A stored setting of 0 mutes that channel.
		AudioPlayer.muteBGM		= (0 == GameData.soundSetting);
		AudioPlayer.muteSE		= (0 == GameData.seSetting);
		AudioPlayer.muteVOICE	= (0 == GameData.voiceSetting);

		// Falls back to the scene object named GameData when no reference was assigned.
		if (gameData == null) {
			gameData = GameObject.Find ("GameData").GetComponent<GameData> ();
		}
		
		//言語によってタイトルの画像切り替え
		LoadTitleTexture ();

		if (!Debug.isDebugBuild) {
			Destroy (GameObject.Find ("DebugLink"));	// リリースでは削除する
		}
		
		stateMachine.SetState (State.Initialize);
	}
	
	void InitializeEnter ()
	{
		// The integer overload of Range excludes 5, so each of the five cases 0 to 4 is picked
		// with equal odds.
		switch ( UnityEngine.Random.Range( 0, 5 ) ) {
		case 0:
			AudioUtil.PlayVoice("title_call");
			break;
		case 1:
			AudioUtil.PlayVoice("kamen_titlecall");
			break;
		case 2:
			AudioUtil.PlayVoice("misae_titlecall");
			break;
		case 3:
			AudioUtil.PlayVoice("hiroshi_titlecall");
			break;
		case 4:
			AudioUtil.PlaySingleVoice("titlecall_1");
			// Plays a two-part call: the second clip starts 1.2 seconds after the first.
			AudioUtil.PlayDelayedVoice("titlecall_2", 1.2f);
			break;
		default:
			AudioUtil.PlayVoice("title_call");
			break;
		}

		stateMachine.SetState (State.AtlasReset);
	}

	void AtlasResetEnter ()
	{
		// Started by name; AtlasResetImpl only switches to WaitLogin.
		StartCoroutine ("AtlasResetImpl");
	}

	void WaitLoginUpdate ()
	{
		// Polled every frame until login reports success.
		if (!gameData.loginSuccess) {
			return;
		}

		GameData.userData.additionalStore["firstcheck"] = true;

		stateMachine.SetState (State.TermsUpdate);
	}

	void DownloadEnter ()
	{
		// Loads and instantiates the downloader prefab. DownloadUpdate reads nothing from it until
		// it reports isInitialized.
		progress.gameObject.SetActive(true);
		var _controller = Resources.Load<GameObject>("Prefabs/DownloadController");
		var _go = Instantiate<GameObject>(_controller);
		downloader = _go.GetComponent<DownloadController>();

		downloader.downloadView = uiRoot;
	}

	void DownloadUpdate ()
	{
		if (!downloader.isInitialized) return;
		progress.SetSliderValue( downloader.Progress() );
		if (downloader.IsFinishedDownload()) {
			stateMachine.SetState (State.WaitLoadLevel);
		}
	}

	void WaitLoadLevelEnter ()
	{
		SceneLoader.LoadLevel ("Menu", false);
		// Destroying this object stops the state machine once the Menu load has been requested.
		Destroy (this.gameObject);
	}

	void TermsUpdateEnter ()
	{
		if (gameData.isTermsUpdate) {
			// The choice is deferred until the terms modal reports an update. IsDownload then
			// picks between downloading and going straight to Menu.
			this.Subscribe(ModalTerms.termsUpdated, () => {
				if (IsDownload ())
					stateMachine.SetState (State.Download);
				else
					stateMachine.SetState (State.WaitLoadLevel);
			});
			this.Publish("Modal.Open", ButtonModalOpen.Modal.ModalTermsUpdate.ToString ());
		} else {
			// Without a terms update, the Download state is always entered.
			stateMachine.SetState (State.Download);
		}
	}

	void TermsUpdateExit ()
	{
	}

	IEnumerator AtlasResetImpl ()
	{
		stateMachine.SetState (State.WaitLogin);
		yield break;
	}

	public void OnClickDebug()
	{
		// Only in debug builds, clears the stored debug API URL and reloads Title.
		if (Debug.isDebugBuild) {
			GamePlayerPrefs.Delete(GamePlayerPrefs.DebugApiUrl);
			SceneLoader.LoadLevel("Title", false);
		}
	}

	//言語判定してタイトルの画像切り替え
	void LoadTitleTexture()
	{
		// A missing language key defaults to Ja. Only Es gets its own image; Ja, En and any other
		// value load the En image. For example, Lang.Es loads Top/title_imageEs.
		LanguageSelectBase.Lang lang = (LanguageSelectBase.Lang)((GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language))? GamePlayerPrefs.Get(GamePlayerPrefs.Language).ToInt() : (int)LanguageSelectBase.Lang.Ja);
		string imgName = "title_image{0}";
		switch (lang) {
		case LanguageSelectBase.Lang.Es:
			imgName = string.Format (imgName, "Es");
			break;
		case LanguageSelectBase.Lang.En:
			imgName = string.Format (imgName, "En");
			break;
		default:
			imgName = string.Format (imgName, "En");
			break;
		}

		UITexture texture = uiRoot.transform.FindChild ("Camera/PanelMain/Texture").GetComponent<UITexture> ();
		Texture oldTexture = texture.mainTexture;
		// The previous texture is unloaded after the swap so it is released from memory.
		texture.mainTexture = Resources.Load<Texture2D> (string.Format("Top/{0}", imgName));
		Resources.UnloadAsset (oldTexture);
	}

	UIAtlas LoadUIAtlas (string path)
	{
		var resource = Resources.Load<GameObject> (path);
		// Expects the prefab at path to carry a UIAtlas component.
		return resource.GetComponent<UIAtlas> ();
	}
}
