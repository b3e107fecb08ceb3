using UnityEngine;
using System;
using GoogleMobileAds.Api;


/// <summary>
/// Wraps the SDK's shared rewarded video object behind static calls; a single hidden GameObject
/// hosts the instance and survives scene loads.
/// </summary>
public class GoogleMobileAdsRewardController : MonoBehaviour
{
	private static GoogleMobileAdsRewardController controller;
	private static bool isInitialize = false;

	private RewardBasedVideoAd rewardBasedVideo;
	private Action adClose = null;
	private Action adFailed = null;

	private static string bindObjectName = "GoogleMobileAdsReward__";

	public static void Initialize()
	{
		// Repeat calls are no-ops once a controller exists.
		if (isInitialize)
		{
			return;
		}	 
	
		GameObject rootWindowObj = GameObject.Find(bindObjectName);
		// If an object with this name already exists, no controller is assigned here, so the flag
		// stays false and every static call stays a no-op.
		if (rootWindowObj == null)
		{
			rootWindowObj = new GameObject(bindObjectName);
			controller = rootWindowObj.AddComponent<GoogleMobileAdsRewardController>();
			UnityEngine.Object.DontDestroyOnLoad(rootWindowObj);
		}

		if (controller != null)
		{
			isInitialize = true;
		}
	}

	public static bool IsAvailable()
	{
		if (!isInitialize)
		{
			return false;
		}

		// Only reached after Initialize set a controller, so controller is not null here.
		return controller.IsLoadedAd();
	}

	public static void ShowAds()
	{
		GoogleMobileAdsRewardController.ShowAds(null, null);
	}

	public static void ShowAds(Action adClose, Action adFailed)
	{
		if (!isInitialize)
		{
			return;
		}

		controller.Show(adClose,adFailed);
	}


	private string adUnitId
	{
		get
		{
			return "{XXXXX}";
		}
	}

	void Awake()
	{
		// Loading starts as soon as the component is added, so an ad can be ready before the first
		// ShowAds call.
		RequestRewardBasedVideo();
	}

	private void RequestRewardBasedVideo()
	{
		// Guards against subscribing the handlers twice, which would fire each callback twice.
		if (this.rewardBasedVideo != null)
		{
			return;
		}

		this.rewardBasedVideo = RewardBasedVideoAd.Instance;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the rewarded video ad with the request.
		this.rewardBasedVideo.LoadAd(request, this.adUnitId);

		// Called when an ad request has successfully loaded.
		this.rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		this.rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		this.rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
		// Called when the ad starts to play.
		this.rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
		// Called when the user should be rewarded for watching a video.
		this.rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		this.rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
		// Called when the ad click caused the user to leave the application.
		this.rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
	}

	private bool IsLoadedAd()
	{
		if (this.rewardBasedVideo == null)
		{
			return false;
		}

		return this.rewardBasedVideo.IsLoaded();
	}

	private void Show()
	{
		if (this.rewardBasedVideo == null)
		{
			return;
		}

		if (this.rewardBasedVideo.IsLoaded())
		{
			this.rewardBasedVideo.Show();
		}
	}

	/// <summary>
	/// Callbacks are stored only when an ad is actually shown; if nothing is loaded, neither
	/// callback ever runs.
	/// </summary>
	private void Show(Action adClose__,Action adFailed__)
	{
		if (this.rewardBasedVideo == null)
		{
			return;
		}

		if (this.rewardBasedVideo.IsLoaded())
		{
			this.adClose = adClose__;
			this.adFailed = adFailed__;

			this.rewardBasedVideo.Show();
		}
	}

	private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
	}

	private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		// The stored failure callback stays set after a show, so a later load failure also invokes
		// it.
		if(adFailed!=null)
		{
			adFailed();
		}
	}

	private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
	}

	private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
	}

	private void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
	}

	private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		if(adClose!=null)
		{
			adClose();
		}
	}

	private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
	}

	/// <summary>
	/// Unsubscribes because the SDK instance is shared and would otherwise keep calling a destroyed
	/// component.
	/// </summary>
	void OnDestroy()
	{
		if (this.rewardBasedVideo == null)
		{
			return;
		}

		// Called when an ad request has successfully loaded.
		this.rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
		// Called when an ad request failed to load.
		this.rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
		// Called when an ad is shown.
		this.rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
		// Called when the ad starts to play.
		this.rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
		// Called when the user should be rewarded for watching a video.
		this.rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		this.rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
		// Called when the ad click caused the user to leave the application.
		this.rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
	}
}
