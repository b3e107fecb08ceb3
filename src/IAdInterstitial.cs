/*
 * Declares the interstitial ad operations a backend must supply per AdInterstitialManager.Zone:
 * setup, showing, availability, cancelling and forced closing.
 */
using System;

// IInterstitialインターフェイス：実際に呼び出されるインターステイシャル広告の処理
// 対象プロジェクトかどうかによって処理を分けなくてはならないので、
// インターフェイスにしておく。
public interface IAdInterstitial
{
	void Initialize();
	void InitializeZone(AdInterstitialManager.Zone zone);
	void Show(AdInterstitialManager.Zone zone);
	/// <summary>
	/// Unlike the overload above, reports the outcome to the caller as an
	/// AdInterstitialManager.ShowResult.
	/// </summary>
	void Show(AdInterstitialManager.Zone zone, Action<AdInterstitialManager.ShowResult> showResultCallback);
	bool IsAvailable(AdInterstitialManager.Zone zone);
	void Cancel(AdInterstitialManager.Zone zone);
	void Close(AdInterstitialManager.Zone zone);
	bool IsClose(AdInterstitialManager.Zone zone);
}
