/*
 * Adapts the Google Mobile Ads interstitial controller to IAdInterstitial as a single shared
 * instance and forwards show, availability and finish calls by zone. Cancel and Close both end the
 * ad through FinishInterstitial.
 */
using UnityEngine;

using System;

public class GoogleMobileAdsInterstitial : IAdInterstitial
{
	private static IAdInterstitial inters__ = null;
	/// <summary>
	/// Created on the first call and reused after that, so every GetAdClass lookup receives the
	/// same object.
	/// </summary>
	public static IAdInterstitial getInterstitial()
	{
		if (inters__ == null)
		{
			inters__ = new GoogleMobileAdsInterstitial();
		}

		return inters__;
	}

	void IAdInterstitial.Initialize()
	{
		GoogleMobileAdsController.Initialize();
	}

	/// <summary>
	/// Has no zone setup, so AdInterstitialManager.InitializeZone has no effect for this network.
	/// </summary>
	void IAdInterstitial.InitializeZone(AdInterstitialManager.Zone zone)
	{

	}

	void IAdInterstitial.Show(AdInterstitialManager.Zone zone)
	{
		GoogleMobileAdsController.ShowInterstitial(zone,null);
	}

	void IAdInterstitial.Show(AdInterstitialManager.Zone zone, Action<AdInterstitialManager.ShowResult> showResultCallback)
	{
		GoogleMobileAdsController.ShowInterstitial(zone, showResultCallback);
	}

	bool IAdInterstitial.IsAvailable(AdInterstitialManager.Zone zone)
	{
		return GoogleMobileAdsController.IsAvailableInterstitial(zone);
	}

	void IAdInterstitial.Cancel(AdInterstitialManager.Zone zone)
	{
		GoogleMobileAdsController.FinishInterstitial(zone);
	}

	void IAdInterstitial.Close(AdInterstitialManager.Zone zone)
	{
		GoogleMobileAdsController.FinishInterstitial(zone);
	}

	bool IAdInterstitial.IsClose(AdInterstitialManager.Zone zone)
	{
		// AdInterstitialManager.IsClose therefore reports false while this network is current.
		return false;
	}
}
