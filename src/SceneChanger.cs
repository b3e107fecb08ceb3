/*
 * A button that changes scene. A click, skipped while a load is running unless isLoadLevelForce is
 * set, publishes TopicSetEnabled(false) and then SceneChange with nextScene. Every SceneChanger
 * subscribed to SceneChange loads the published scene using its own force flag. On destroy, it
 * unloads the loaded assets and clears the audio cache.
 */
using UnityEngine;
using Kuchen;
using GalmeNo.Topic;

public class SceneChanger : ButtonBase {
	public enum Scene {
		Dummy,
		Title,
		UserRegist,
		Menu,
		Game,
		Tutorial,
		Session,
		Battle,
		Download,
		BattleResult,
		PreBattle,
		EventUfo,
		Gacha,
	}

	public bool isLoadLevelForce = false;
	public Scene nextScene = Scene.Menu;

	protected override string onClickTopic {
		get { return "SceneChange"; }
	}

	void Start() {
		// The lambda parameter hides the nextScene field, so the published scene is the one
		// loaded.
		this.Subscribe<Scene>(onClickTopic, nextScene => {
			SceneChange(nextScene);
		});
	}

	protected override void OnClick() {
		if (!isLoadLevelForce) {
			// 通常ならスキップ、isLoadLevelForce=trueならスキップしない。
			if (SceneLoader.isLoading) {
				return;
			}
		}

		this.Publish(TopicSetEnabled, false);
		this.Publish(onClickTopic, nextScene);
	}


	void SceneChange(Scene scene) {
		if (isLoadLevelForce) {
			SceneLoader.LoadLevelForce(scene.ToString());
		} else {
			SceneLoader.LoadLevel(scene.ToString());
		}
	}

	void OnDestroy() {
		GalmeNo.AssetLoader.UnloadAll();

		// AudioBufferのキャッシュクリア
		AudioPlayer.ClearCache();
	}

}
