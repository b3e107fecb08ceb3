/*
 * Loads Google Mobile Ads interstitials and banners and exposes them through static calls backed
 * by one persistent component. When no object with the bind name is found, Initialize creates one,
 * adds this component and keeps it across scene loads. Adding the component runs Awake, which
 * requests the three interstitials and creates the two banner wrappers. Static methods check the
 * shared isInitialize flag, then forward to the instance, which maps a zone or banner type to a
 * nested wrapper. A shown interstitial is requested again only through FinishInterstitial or
 * CancelInterstitial, both of which end in Load.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// GoogleAds
/// </summary>
public class GoogleMobileAdsController : MonoBehaviour
{
	/// <summary>
	/// Each value maps to exactly one banner wrapper in GetBannerAd.
	/// </summary>
	public enum AdTypeBanner
	{
		GamePause,
		GameResult,
	}
	
	/// <summary>
	/// Assigned only when Initialize creates the object, and every static forward dereferences it.
	/// </summary>
	private static GoogleMobileAdsController controller;
	/// <summary>
	/// Once true, later Initialize calls return at once; every static entry point except
	/// CancelInterstitial checks it first.
	/// </summary>
	private static bool isInitialize;
	
	private static string bindObjectName = "GoogleMobileAds__";
	
	/// <summary>
	/// Holds one result callback at a time: each ShowInterstitial call replaces it, and the
	/// overload taking plain actions clears it.
	/// </summary>
	private static Action<AdInterstitialManager.ShowResult> showResultCallback;
	
	/// <summary> 初期化 </summary>
	public static void Initialize()
	{
		if(isInitialize == true){ return; }
		
		// If an object with this name already exists, no component is added and controller keeps
		// its current value.
		GameObject self = GameObject.Find(bindObjectName);
		if(self == null){
			self = new GameObject(bindObjectName);
			
			controller = self.AddComponent<GoogleMobileAdsController>();
			GameObject.DontDestroyOnLoad(self);
		}
		
		isInitialize = true;
	}
	
	#region Interstitial
	public static void ShowInterstitial(AdInterstitialManager.Zone zone, Action<AdInterstitialManager.ShowResult> showResultCallback__)
	{
		showResultCallback = showResultCallback__;
		// The lambdas read the static field when they fire, not the parameter, so if another
		// ShowInterstitial runs before this ad closes, the newer callback gets the result.
		Action AdClosed = ()=>{ if(showResultCallback!=null){ showResultCallback(AdInterstitialManager.ShowResult.Finished); } };
		Action AdFailed = ()=>{ if(showResultCallback!=null){ showResultCallback(AdInterstitialManager.ShowResult.Failed); } };
		
		if(isInitialize == false){
			// Without initialization the caller gets Failed synchronously, before this method
			// returns.
			AdFailed();
			return;
		}
		
		controller.ShowInterstitialAd(zone, AdClosed, AdFailed);
	}
	
	public static void ShowInterstitial(AdInterstitialManager.Zone zone, Action AdClosed, Action AdFailed)
	{
		// Clearing the field means a later CancelInterstitial reports nothing, because these plain
		// actions are not stored here.
		showResultCallback = null;
		
		if(isInitialize == false){
			if(AdFailed != null){ AdFailed(); }
			return;
		}
		
		controller.ShowInterstitialAd(zone, AdClosed, AdFailed);
	}
	
	public static bool IsAvailableInterstitial(AdInterstitialManager.Zone zone)
	{
		if(isInitialize == false){
			return false;
		}
		return controller.IsAvailableInterstitialAd(zone);
	}
	
	public static void FinishInterstitial(AdInterstitialManager.Zone zone)
	{	
		if(isInitialize == false){ return; }
		
		controller.FinishInterstitialAd(zone);
	}
	
	/// <summary>
	/// Reloads the zone's ad, then reports Failed to the stored result callback, if one is set.
	/// </summary>
	public static void CancelInterstitial(AdInterstitialManager.Zone zone)
	{
		controller.FinishInterstitialAd(zone);
		
		if(showResultCallback != null){
			showResultCallback(AdInterstitialManager.ShowResult.Failed);
		}
	}
	#endregion
	
	#region Ad Banner
	
	/// <summary>
	/// AdClosed and AdFailed are handed to the banner wrapper and run from its SDK event handlers.
	/// </summary>
	public static void ShowBanner(AdTypeBanner adType, Action AdClosed = null, Action AdFailed = null)
	{
		if(isInitialize == false){
			if(AdFailed != null){ AdFailed(); }
			return;
		}
		
		controller.ShowBannerAd(adType, AdClosed, AdFailed);
	}
	
	public static void HideBanner(AdTypeBanner adType)
	{
		if(isInitialize == false){ return; }
		
		controller.HideBannerAd(adType);
	}
	
	/// <summary>
	/// Destroys the BannerView and clears isLoaded, so the next ShowBanner builds and requests a
	/// new view.
	/// </summary>
	public static void FinishBanner(AdTypeBanner adType)
	{	
		if(isInitialize == false){ return; }
		
		controller.FinishBannerAd(adType);
	}
	#endregion
	
	
	
	private AInterstitialAd interstitialAdAMenu;
	private AInterstitialAd interstitialAdGameResult;
	private AInterstitialAd interstitialAdBattleResult;
	
	private ABannerAd bannerGamePause;
	private ABannerAd bannerGameResult;

	/// <summary>
	/// AddComponent inside Initialize triggers this, so ad requests start during Initialize.
	/// </summary>
	private void Awake()
	{
		LoadInterstitial();
		LoadBanner();
	}
	
	void LoadInterstitial()
	{
		interstitialAdAMenu = new InterstitialMenu();
		interstitialAdAMenu.Load();

		interstitialAdGameResult = new InterstitialGameResult();
		interstitialAdGameResult.Load();

		interstitialAdBattleResult = new InterstitialBattleResult();
		interstitialAdBattleResult.Load();
	}
	
	private void LoadBanner()
	{
		bannerGamePause = new BannerGamePause();
		
		bannerGameResult = new BannerGameResult();
	}
	
	#region Interstitial
	/// <summary>
	/// Zone.Run maps to the game-result interstitial; a zone not listed returns null, and the
	/// callers then run neither callback and report unavailable.
	/// </summary>
	private AInterstitialAd GetInterstitialAd(AdInterstitialManager.Zone zone)
	{
		AInterstitialAd interstitialAd = null;
		switch(zone){
		case AdInterstitialManager.Zone.Menu:		interstitialAd = interstitialAdAMenu;		break;
		case AdInterstitialManager.Zone.Run:		interstitialAd = interstitialAdGameResult;		break;
		case AdInterstitialManager.Zone.Battle:		interstitialAd = interstitialAdBattleResult;		break;
		}
		return interstitialAd;
	}
	
	public void ShowInterstitialAd(AdInterstitialManager.Zone zone, Action AdClosed, Action AdFailed)
	{
		AInterstitialAd interstitialAd = GetInterstitialAd(zone);
		if(interstitialAd != null){
			interstitialAd.Show(AdClosed, AdFailed);
		}
	}
	
	public bool IsAvailableInterstitialAd(AdInterstitialManager.Zone zone)
	{
		AInterstitialAd interstitialAd = GetInterstitialAd(zone);
		if(interstitialAd != null){
			return interstitialAd.IsLoadAd();
		}
		return false;
	}
	
	/// <summary>
	/// Load destroys the current ad and requests a new one, so IsAvailableInterstitialAd stays
	/// false until the new request finishes.
	/// </summary>
	public void FinishInterstitialAd(AdInterstitialManager.Zone zone)
	{
		AInterstitialAd interstitialAd = GetInterstitialAd(zone);
		if(interstitialAd != null){
			interstitialAd.Load();
		}
	}
	#endregion
	
	#region Banner
	private ABannerAd GetBannerAd(AdTypeBanner adType)
	{
		switch(adType){
		case AdTypeBanner.GamePause:			return bannerGamePause;
		case AdTypeBanner.GameResult:			return bannerGameResult;
		}
		return null;
	}
	
	public void ShowBannerAd(AdTypeBanner adType, Action AdClosed, Action AdFailed)
	{
		ABannerAd bannerAd = GetBannerAd(adType);
		if(bannerAd != null){
			bannerAd.Show(AdClosed, AdFailed);
		}
	}
	
	public void HideBannerAd(AdTypeBanner adType)
	{
		ABannerAd bannerAd = GetBannerAd(adType);
		if(bannerAd != null){
			bannerAd.Hide();
		}
	}
	
	public void FinishBannerAd(AdTypeBanner adType)
	{
		ABannerAd bannerAd = GetBannerAd(adType);
		if(bannerAd != null){
			bannerAd.Destroy();
		}
	}
	#endregion
	
	private class InterstitialMenu : AInterstitialAd
	{
		public override string GetInterstitialID() { return GoogleAdMobID.adMenuInterId; }
	}
	
	private class InterstitialGameResult : AInterstitialAd
	{
		public override string GetInterstitialID() { return GoogleAdMobID.adAloneInterId; }
	}
	private class InterstitialBattleResult : AInterstitialAd
	{
		public override string GetInterstitialID() { return GoogleAdMobID.adBattleInterId; }
	}
	
	private abstract class AInterstitialAd
	{
		public abstract string GetInterstitialID();
		
		private InterstitialAd interstitialAd;
		
		Action AdClosed;
		Action AdFailed;
		
		/// <summary>
		/// Destroy runs first so the previous native ad is released and stale callbacks are cleared
		/// before the new request.
		/// </summary>
		public void Load()
		{
			this.Destroy();
			
			this.LoadAd();
		}
		
		public void Show(Action AdClosed__, Action AdFailed__)
		{
			// An ad that is not loaded fails synchronously, and the actions are not stored.
			if(this.IsLoadAd() == false){
				if(AdFailed__ != null){ AdFailed__(); }
				return;
			}
			
			this.AdClosed = AdClosed__;
			this.AdFailed = AdFailed__;
			
			// Handlers are added on every Show to the current InterstitialAd; Load replaces that
			// object, so a reload starts with none attached.
			this.interstitialAd.OnAdClosed    += OnAdClosed;
			this.interstitialAd.OnAdFailedToLoad += OnAdFailed;
			
			this.interstitialAd.Show();
		}
		
		/// <summary>
		/// Returns false before the first Load and while a request is still pending.
		/// </summary>
		public bool IsLoadAd()
		{
			if(this.interstitialAd == null){ return false; }
			
			return this.interstitialAd.IsLoaded();
		}
		
		private void LoadAd()
		{
			this.interstitialAd = new InterstitialAd(this.GetInterstitialID());
			AdRequest request = new AdRequest.Builder().Build();
			this.interstitialAd.LoadAd(request);
		}
		
		private void Destroy()
		{
			this.AdClosed = null;
			this.AdFailed = null;
			
			if( this.interstitialAd != null){
				this.interstitialAd.Destroy();
				this.interstitialAd = null;
			}
		}
		
		/// <summary>
		/// The subclass hook runs before the caller's action.
		/// </summary>
		void OnAdClosed(object sender, EventArgs args)
		{
			this.PostOnAdClosed();
			
			if(this.AdClosed != null){
				this.AdClosed();
			}
		}
		
		protected virtual void PostOnAdClosed()
		{
		}
		
		void OnAdFailed(object sender, AdFailedToLoadEventArgs args)
		{
			this.PostOnAdFailed();
			
			if(this.AdFailed != null){
				this.AdFailed();
			}
		}
		
		protected virtual void PostOnAdFailed()
		{
		}
	}
	
	private class BannerGamePause : ABannerAd
	{
		/// <summary>
		/// Both hooks are empty, so only the caller's actions run on these events.
		/// </summary>
		public override string GetBannerID() { return GoogleAdMobID.adPauseBannerId; }
		
		protected override void PostOnAdClosed()
		{
		}
		
		protected override void PostOnAdFailed()
		{
		}
	}
	private class BannerGameResult : ABannerAd
	{
		public override string GetBannerID() { return GoogleAdMobID.adResultBannerId; }
		protected override void PostOnAdClosed()
		{
		}
		protected override void PostOnAdFailed()
		{
		}
	}
	
	private abstract class ABannerAd
	{
		public abstract string GetBannerID();
		
		private BannerView bannerAd;
		
		Action AdClosed;
		Action AdFailed;
		
		/// <summary>
		/// Set as soon as LoadAd issues the request, not when the SDK reports a loaded banner;
		/// Destroy resets it.
		/// </summary>
		private bool isLoaded;
		
		/// <summary>
		/// Subclasses may override size and position; both banners here keep the standard size at
		/// the bottom.
		/// </summary>
		protected virtual AdSize GetAdSize() { return AdSize.Banner; }
		protected virtual AdPosition GetAdPosition() { return AdPosition.Bottom; }

		
		/// <summary>
		/// The first call creates and requests the BannerView; later calls re-show the existing
		/// view. The actions are replaced on every call.
		/// </summary>
		public void Show(Action AdClosed__, Action AdFailed__)
		{
			this.AdClosed = AdClosed__;
			this.AdFailed = AdFailed__;
			
			if(this.isLoaded == true){
				this.bannerAd.Show();
			}else{
				LoadAd();
			}
		}
		
		/// <summary>
		/// Hiding keeps the view, so a later Show reuses it without a new request.
		/// </summary>
		public void Hide()
		{
			if(this.bannerAd != null){
				this.bannerAd.Hide();
			}
		}
		
		public void Destroy()
		{
			this.AdClosed = null;
			this.AdFailed = null;
			
			if(this.bannerAd != null){
				this.bannerAd.Destroy();
				this.bannerAd = null;
			}
			
			this.isLoaded = false;
		}
		
		private void LoadAd()
		{
			// Handlers attach once per created view, and Destroy drops the view along with them.
			this.bannerAd = new BannerView(this.GetBannerID(), this.GetAdSize(), this.GetAdPosition());
			this.bannerAd.OnAdClosed       += OnAdClosed;
			this.bannerAd.OnAdFailedToLoad += OnAdFailed;
			AdRequest request = new AdRequest.Builder().Build();
			this.bannerAd.LoadAd(request);
			this.isLoaded = true;
		}
		
		
		void OnAdClosed(object sender, EventArgs args)
		{
			this.PostOnAdClosed();
			
			if(this.AdClosed != null){
				this.AdClosed();
			}
		}
		
		protected virtual void PostOnAdClosed()
		{
		}
		
		/// <summary>
		/// Runs the subclass hook, then the action given to the most recent Show.
		/// </summary>
		void OnAdFailed(object sender, AdFailedToLoadEventArgs args)
		{
			this.PostOnAdFailed();
			
			if(this.AdFailed != null){
				this.AdFailed();
			}
		}
		
		protected virtual void PostOnAdFailed()
		{
		}
	}	
}
