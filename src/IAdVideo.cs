using System;

// IAdVideoインターフェイス：広告呼出部分のインターフェース
// 使用する広告SDKによって処理を分けなくていけなくなるので、
// インターフェースにして、実際の広告呼出部分のプログラムは別のスクリプトから呼ぶようにしている。
public interface IAdVideo
{
	// 広告システムの初期化.
	void Initialize();
	
	// 広告データの初期化.
	void InitializeZone(AdVideoManager.Zone zone);
	
	// 広告 表示.
	void Show(AdVideoManager.Zone zone, Action<AdVideoManager.ShowResult> showResultCallback);

	// 広告 表示可能か.
	bool IsAvailable(AdVideoManager.Zone zone);
	
	// 広告処理をキャンセル.
	void Cancel(AdVideoManager.Zone zone);

	// 広告を強制終了させる.
	void Close(AdVideoManager.Zone zone);

	// 広告消滅チェック
	bool IsClose(AdVideoManager.Zone zone);
}
