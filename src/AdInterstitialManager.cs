/*
 * Routes interstitial ad requests for each game zone through a per-zone list of ad network types,
 * of which only GoogleMobileAds maps to an implementation. Callers fill a zone's list with
 * SetAdTypeList and then call AdShow. The nested AdManager then runs a coroutine that tries the
 * listed networks in order until one shows without failing, and reports Finished or Failed back
 * through AdResultCallback to the caller. The show state lives in static fields, so a new AdShow
 * overwrites the previous callback and flags. Close and Cancel push a result into that state to
 * end the coroutine's wait.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Api;
using Conversion;

public class AdInterstitialManager
{
	public enum Zone
	{
		//  1:メニュー 2:ラン 3:対戦
		Menu = 1, 
		Run = 2, 
		Battle = 3
	}

	public enum ShowResult 
	{
		Failed,
		Skipped,
		Finished
	}

	public enum AdType
	{
		None,
		Adfurikun,
		Fox,
		GoogleMobileAds,
		Five,
		AdfurikunMovie,

		Other = 9,
	}

	/// <summary>
	/// Reset to None by AdShow and set by AdResultCallback after the caller's callback runs;
	/// Close(zone), Cancel(zone) and IsClose use it.
	/// </summary>
	private static AdType currentAdType = AdType.None;

	private static Action<ShowResult> showResultCallback = null;

	private static Dictionary<Zone,List<AdType>> adTypes = new Dictionary<Zone, List<AdType>>()
	{
		{Zone.Menu, new List<AdType>()},
		{Zone.Run, new List<AdType>()},
		{Zone.Battle, new List<AdType>()},
	};

	public static void SetAdTypeList(Zone zone,List<object> adList)
	{
		if (adList.Count > 0)
		{
			// Each entry goes through ToInt and is cast, so 4 becomes Five; numbers with no enum
			// member are kept and later skipped, since GetAdClass returns null for them.
			adTypes[zone] = adList.ConvertAll(o => (AdType)o.ToInt());
		}
		else
		{
			adTypes[zone] = new List<AdType>();
		}
	}


	/// <summary>
	/// Only GoogleMobileAds yields an instance; every other type gives null, which each caller
	/// treats as "nothing to do".
	/// </summary>
	private static IAdInterstitial GetAdClass(AdType adType)
	{
		
		switch (adType)
		{
			case AdType.GoogleMobileAds:
				return GoogleMobileAdsInterstitial.getInterstitial();
		}

		return null;
	}


	public static void InitializeAd(AdType adType)
	{
		IAdInterstitial adInterstitial = GetAdClass(adType);

		if (adInterstitial != null)
		{
			adInterstitial.Initialize();
		}
	}
	

	public static void Initialize()
	{
		// Enum.GetValues covers every declared member; None and Other are skipped.
		foreach (AdType adType in Enum.GetValues(typeof(AdType)))
		{
			if (adType == AdType.None ||
			    adType == AdType.Other)
			{
				continue;
			}

			InitializeAd(adType);
		}
	}


	public static void InitializeAdZone(AdType adType,Zone zone)
	{
		IAdInterstitial adInterstitial = GetAdClass(adType);
		if (adInterstitial != null)
		{
			adInterstitial.InitializeZone(zone);
		}
	}


	public static void InitializeZone(Zone zone)
	{

		foreach (AdType adType in adTypes[zone])
		{
			InitializeAdZone(adType,zone);
		}

	}

	public static bool IsAdTypeShow(Zone zone)
	{
		return (adTypes.ContainsKey(zone) && adTypes[zone].Count > 0);
	}


	public static void AdShow(Zone zone, Action<ShowResult> resultCallback)
	{
		currentAdType = AdType.None;
		showResultCallback = resultCallback;
		// The coroutine iterates this list object, so a SetAdTypeList during a show replaces the
		// dictionary entry without changing the running loop.
		AdManager.AdShow(adTypes[zone], zone,AdResultCallback);
	}

	private static void AdResultCallback(AdType adType, ShowResult showResult)
	{
		if (showResultCallback != null)
		{
			showResultCallback(showResult);
		}
		// Set after the callback, so Close(zone) or Cancel(zone) called from inside the callback
		// still see None.
		currentAdType = adType;
	}

	public static void Close(AdType adType, Zone zone)
	{
		IAdInterstitial adInterstitial = GetAdClass(adType);
		if (adInterstitial == null)
		{
			return;
		}
		adInterstitial.Close(zone);
	}

	public static void Close(Zone zone)
	{
		IAdInterstitial adInterstitial = GetAdClass(currentAdType);
		if (adInterstitial != null)
		{
			adInterstitial.Close(zone);
		}
		// The Finished result clears AdManager's open flag, so the show coroutine leaves its wait
		// loop at its next 0.5 s tick.
		AdManager.AdClose(ShowResult.Finished);
	}

	public static void CloseAll(Zone zone)
	{
		foreach(AdType adType in adTypes[zone])
		{
			IAdInterstitial adInterstitial = GetAdClass(adType);
			if (adInterstitial != null)
			{
				adInterstitial.Close(zone);
			}
		}

		AdManager.AdClose(ShowResult.Finished);
	}

	public static bool IsClose(Zone zone)
	{
		IAdInterstitial adInterstitial = GetAdClass(currentAdType);
		if (adInterstitial != null)
		{
			return adInterstitial.IsClose(zone);
		}

		return false;
	}

	public static void Cancel(AdType adType,Zone zone)
	{
		IAdInterstitial adInterstitial = GetAdClass(adType);
		if (adInterstitial == null)
		{
			return;
		}
		adInterstitial.Cancel(zone);
		// Skipped counts as success in AdManager, so a cancelled ad ends the sequence instead of
		// moving on to the next network.
		AdManager.AdClose(ShowResult.Skipped);
	}
	public static void Cancel(Zone zone)
	{
		IAdInterstitial adInterstitial = GetAdClass(currentAdType);
		if (adInterstitial != null)
		{
			adInterstitial.Cancel(zone);
		}
		AdManager.AdClose(ShowResult.Skipped);
	}

	public static bool IsAdOpend()
	{
		return AdManager.IsAdOpend();
	}

	private class AdManager
	{

		private static Zone loadZone = Zone.Menu;
		private static AdType loadAdType = AdType.None;

		private static Action<AdType, ShowResult> showResult = null;
		private static bool isAdOpened = false;
		private static bool isAdSucceed = false;
		private static bool isAdFailed = false;

		public static bool IsAdOpend()
		{
			return isAdOpened;
		}


		public static void AdShow(List<AdType> adTypes, Zone zone, Action<AdType, ShowResult> resultCallback)
		{
			loadAdType = AdType.None;
			loadZone = zone;
			showResult = resultCallback;

			isAdOpened = false;
			isAdSucceed = false;
			isAdFailed = false;

			CoroutineProxy.Execution(AdShowStart(adTypes));
		}

		private static IEnumerator AdShowStart(List<AdType> adTypes)
		{
			// Yields one frame before any network is tried.
			yield return null;

			WaitForSeconds wait = new WaitForSeconds(0.5f);

			foreach (AdType adType in adTypes)
			{
				IAdInterstitial adClass = GetAdClass(adType);
				if (adClass == null)
				{
					continue;
				}

				if (!adClass.IsAvailable(loadZone))
				{
					continue;
				}

				isAdOpened = true;
				isAdSucceed = false;
				isAdFailed = false;


				adClass.Show(loadZone, AdResultCallback);

				// Polls every 0.5 s until AdResultCallback, fired by the network or by AdClose,
				// clears isAdOpened.
				while (isAdOpened)
				{
					yield return wait;
				}

				adClass.Close(loadZone);

				// A failure waits another 0.5 s and tries the next entry; for example, with [Fox,
				// GoogleMobileAds], Fox gets null and is skipped, and if GoogleMobileAds fails the
				// loop ends with loadAdType None and the caller receives Failed.
				if (isAdFailed)
				{
					yield return wait;

					continue;
				}

				loadAdType = adType;
				isAdSucceed = true;
				break;
			}

			// The log is sent whether or not any ad was shown; param2 is then None as 0.
			AdRequestLog();
			AdEnd();
		}

		private static void AdResultCallback(ShowResult showResult)
		{
			switch (showResult)
			{
				case ShowResult.Finished:
					isAdSucceed = true;
					break;
				case ShowResult.Skipped:
					// Skipped is treated as success, so the caller later sees Finished.
					isAdSucceed = true;
					break;
				case ShowResult.Failed:
					isAdFailed = true;
					break;
			}

			isAdOpened = false;
		}

		private static void AdEnd()
		{

			if (showResult != null)
			{
				if (isAdSucceed)
				{
					showResult(loadAdType, ShowResult.Finished);
				}
				else
				{
					// Reached when no network was available or all of them failed.
					showResult(loadAdType, ShowResult.Failed);
				}
			}
		}

		public static void AdClose(ShowResult showResult)
		{
			AdResultCallback(showResult);
		}

		public static void AdRequestLog()
		{
			var dict = new Dictionary<string, string>();
			dict.Add("category", "2");
			dict.Add("param1", ((int)loadZone).ToString());
			dict.Add("param2", ((int)loadAdType).ToString());
			dict.Add("param3", "1");

			RequestController.SendOnly(RequestApi.ResearchLog, dict);
		}
	}
}
