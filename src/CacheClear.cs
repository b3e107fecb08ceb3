/*
 * Asks the player to confirm a cache clear. On confirmation it deletes the downloaded asset cache
 * and its download records, then reloads the Title scene.
 */
using UnityEngine;

public class CacheClear : DialogBase {
	private bool isTrigger;

	protected override void Awake()
	{
		UILabel tmpLabel = transform.Find("BG/Label").GetComponent<UILabel>();
		UILabel tmpLabel2 = transform.Find("BG/Label2").GetComponent<UILabel>();
		tmpLabel.text = L10n.Get("キャッシュをクリアすると\n新しくファイルをダウンロードします。 \nファイルがこわれた場合にお試しください。 \n\nキャッシュクリアしますか？");
		tmpLabel2.text = L10n.Get("※キャッシュクリアでセーブデータはさくじょされません。\n" +
		                          "※\"はい\"を押すと、タイトル画面に戻りダウンロードを開始します。\n" +
		                          "※大容量の通信が発生しますので、Wi-Fiを使うことをおすすめします。");
	}

	public override void Close(GameObject go)
	{
		// isTrigger is shared with OnClickCacheClear, so whichever of close or clear runs first
		// blocks the other and any repeat.
		if(isTrigger) {
			return;
		}
		isTrigger = true;
		
		base.Close (go);
	}

	//1巻ダウンデータの削除
	public void OnClickCacheClear () {
		if(isTrigger) {
			return;
		}
		isTrigger = true;
		
		GalmeNo.AssetLoader.ClearDiskCache();
		GamePlayerPrefs.Delete(GamePlayerPrefs.AssetBundleDownloadType1);
		GamePlayerPrefs.Delete(GamePlayerPrefs.AssetBundleDownloadTypeAudio);
		SceneLoader.LoadLevel("Title", false);
	}
}
