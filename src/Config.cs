/*
 * Holds the game's environment settings as string tables of section and key, and hands out server
 * addresses, file paths and numeric settings through static accessors. A private singleton picks
 * one table set on first use: the Dev set for debug builds and the ProdL10n set otherwise. Get
 * treats a few Url keys specially, building values from the CDN base or from the current language,
 * and passes every other request straight to the chosen table. An environment variable, when set,
 * replaces both the API and CDN bases. In debug builds a number saved in player prefs selects
 * which development hosts the Dev set points at.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Config.
/// </summary>
public class Config
{
	//--------------------------------------------------------------------------
	// Config base.
	//--------------------------------------------------------------------------
	private abstract class ConfigBase
	{
		// Dictionary.
		protected Dictionary<string, Dictionary<string, string>> dict{ get; set; }

		//----------------------------------------------------------------------
		//dict::[Url]
		//----------------------------------------------------------------------
		// Get api url.
		public abstract string GetApiUrl();

		// Get cdn url.
		public abstract string GetCdnUrl();

		// Get inquiry url.
		public abstract string GetInquiryUrl();

		// Get FacebookPostImage path.
		public abstract string GetFacebookPostImagePath();

		//----------------------------------------------------------------------
		//dev only
		//----------------------------------------------------------------------
		// Get key and parameter.
		public string ConfigGet(string dictionaryName, string paramName)
		{
			// Plain two-level indexer lookup with no fallback: an unknown section or key throws
			// KeyNotFoundException, and a null name throws ArgumentNullException, so every
			// caller's names must match the table exactly, case included.
			return dict[dictionaryName][paramName];
		}

		// Get devNo.
		public virtual string GetDevNo()
		{
			// Non-debug sets keep this empty result; only Dev returns the number stored in player
			// prefs.
			return string.Empty;
		}
	}

	//--------------------------------------------------------------------------
	// Prod.
	//--------------------------------------------------------------------------
	private class Prod : ConfigBase
	{
		//----------------------------------------------------------------------
		// Constructor.
		//----------------------------------------------------------------------
		public Prod()
		{
			// Fills the shared table once per instance. Every value is a string, so numbers such
			// as the screen size are parsed later by GetInt. The FilePath values are read from
			// Unity when this constructor runs, which happens on the first use of the singleton.
			// Entries holding string.Empty can be read without error through Get, but GetInt on
			// them throws.
			dict = new Dictionary<string, Dictionary<string, string>>()
			{
				{
					"Url", new Dictionary<string, string>
					{
						{ "Api", "https://solvonor-run.game.example/" },
						{ "CDN", "https://solvonor-run-cdn.game.example/" },
						{ "AssetBundlePath", "unity55x/assetbundle" },
						{ "Official", "https://solvonor.game.example/" },
						{ "AppStore", "https://itunes.apple.com/us/app/kureyonsolvonor-lanwo-hubu/id849035061?l=ja&ls=1&mt=8" },
						{ "GooglePlay", "https://play.google.com/store/apps/details?id=com.bribetor.DalreZo" },
						{ "FacebookPostImagePath", "img/facebook/post_image.png" },
						{ "Inquiry", "https://solvonor.game.example/contact/"}
					}
				},
				{
					"Application", new Dictionary<string, string>
					{
						{ "Version", "2.5.6" },
						{ "BattleEnable", "true" },
					}
				},
				{
					"Screen", new Dictionary<string, string>
					{
						{ "FixedWidth", "1136" },
						{ "FixedHeight", "640" },
					}
				},
				{
					"AES", new Dictionary<string, string>
					{
						{ "Iv", "StandInAesIv__0123456789abcdefgh" },
						{ "Key", "StandInAesKey_0123456789abcdefgh" },
					}
				},
				{
					"FilePath", new Dictionary<string, string>
					{
						{ "Persistent", UnityEngine.Application.persistentDataPath },
						{ "Temp", UnityEngine.Application.temporaryCachePath }
					}
				},
				{
					"Adfurikun", new Dictionary<string, string>
					{
						{ "iPhoneAppId", "YOUR_ADFURIKUN_IPHONE_APP_ID" },
						{ "androidAppId", "YOUR_ADFURIKUN_ANDROID_APP_ID" },
						{ "iPhoneAppIdPause", "YOUR_ADFURIKUN_IPHONE_PAUSE_APP_ID" },
						{ "androidAppIdPause", "YOUR_ADFURIKUN_ANDROID_PAUSE_APP_ID" },
						{ "adSizeWidth", "320" },
						{ "adSizeHeight", "75" }
					}
				},
				{
					"AdfurikunMovie", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "AdIdAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" },
						{ "ZoneIdMenuiOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "ZoneIdRuniOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "ZoneIdMenuAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" },
						{ "ZoneIdRunAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" }
					}
				},
				{
					"AdfurikunMovieInterstitial", new Dictionary<string, string>
					{
						{ "ZoneIdMenuiOS",      "YOUR_ADFURIKUN_INTERSTITIAL_IOS_ID" },
						{ "ZoneIdRuniOS",       "YOUR_ADFURIKUN_INTERSTITIAL_IOS_ID" },
						{ "ZoneIdBattleiOS",    "YOUR_ADFURIKUN_INTERSTITIAL_IOS_ID" },
						{ "ZoneIdMenuAndroid",  "YOUR_ADFURIKUN_INTERSTITIAL_ANDROID_ID" },
						{ "ZoneIdRunAndroid",   "YOUR_ADFURIKUN_INTERSTITIAL_ANDROID_ID" },
						{ "ZoneIdBattleAndroid","YOUR_ADFURIKUN_INTERSTITIAL_ANDROID_ID" }
					}
				},
				{
					"CaReward", new Dictionary<string, string>
					{
						{ "publicAppKey", "YOUR_CAREWARD_PUBLIC_APP_KEY" },
						{ "m_ownerID", "YOUR_CAREWARD_OWNER_ID" },
						{ "apiKey_iOS", "YOUR_CAREWARD_API_KEY_IOS" },
						{ "apiKey_Android", "YOUR_CAREWARD_API_KEY_ANDROID" },
						{ "mId_iOS", "YOUR_CAREWARD_MEDIA_ID_IOS" },
						{ "mId_Android", "YOUR_CAREWARD_MEDIA_ID_ANDROID" },
						{ "affiliateID", "YOUR_CAREWARD_AFFILIATE_ID" }
					}
				},
				{
					"VideoAds", new Dictionary<string, string>
					{
						{ "TestMode", "false" }
					}
				},
				{
					"AdColony", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_ADCOLONY_APP_ID_IOS" },
						{ "AdIdAndroid", "YOUR_ADCOLONY_APP_ID_ANDROID" },
						{ "ZoneIdMenuiOS", "YOUR_ADCOLONY_MENU_ZONE_ID_IOS" },
						{ "ZoneIdRuniOS", "YOUR_ADCOLONY_RUN_ZONE_ID_IOS" },
						{ "ZoneIdMenuAndroid", "YOUR_ADCOLONY_MENU_ZONE_ID_ANDROID" },
						{ "ZoneIdRunAndroid", "YOUR_ADCOLONY_RUN_ZONE_ID_ANDROID" },
					}
				},
				{
					"UnityAds", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_UNITYADS_GAME_ID_IOS" },
						{ "AdIdAndroid", "YOUR_UNITYADS_GAME_ID_ANDROID" },
						{ "ZoneIdMenuiOS", string.Empty },
						{ "ZoneIdRuniOS", "resultIos" },
						{ "ZoneIdMenuAndroid", string.Empty },
						{ "ZoneIdRunAndroid", "resultAndroid" },
					}
				},
				{
					"FOX", new Dictionary<string, string>
					{
						{ "PlacementIDiOS", "YOUR_FOX_PLACEMENT_ID_IOS" },
						{ "PlacementIDAndroid", "YOUR_FOX_PLACEMENT_ID_ANDROID" },
						{ "PlacementIDBanneriOS", "YOUR_FOX_BANNER_PLACEMENT_ID_IOS" },
						{ "PlacementIDBannerAndroid", "YOUR_FOX_BANNER_PLACEMENT_ID_ANDROID" }
					}
				},
				{
					"FIVE", new Dictionary<string, string>
					{
						{ "AppIDiOS", "YOUR_FIVE_APP_ID_IOS" },
						{ "SlotIDiOS", "YOUR_FIVE_SLOT_ID_IOS" },
						{ "SlotIDInFeediOS", "YOUR_FIVE_INFEED_SLOT_ID_IOS" },
						{ "SlotIDW320H180iOS", "YOUR_FIVE_W320H180_SLOT_ID_IOS" },
						{ "AppIDAndroid", "YOUR_FIVE_APP_ID_ANDROID" },
						{ "SlotIDAndroid", "YOUR_FIVE_SLOT_ID_ANDROID" },
						{ "SlotIDInFeedAndroid", "YOUR_FIVE_INFEED_SLOT_ID_ANDROID" },
						{ "SlotIDW320H180Android", "YOUR_FIVE_W320H180_SLOT_ID_ANDROID" },
					}
				},
				{
					"GoogleMobileAds", new Dictionary<string, string>
					{
						{ "UnitIdMenuAndroid", string.Empty },
						{ "UnitIdRunAndroid", string.Empty },
						{ "UnitIdMenuiOS", string.Empty },
						{ "UnitIdRuniOS", string.Empty }
					}
				},
				{
					"TapjoyOfferWall", new Dictionary<string, string>
					{
						{ "PlacementsMenu", string.Empty },
						{ "AdIdAndroid",    string.Empty },
						{ "AdIdiOS",        string.Empty }
					}
				}
			};
		}

		//----------------------------------------------------------------------
		//dict::[Url]
		//----------------------------------------------------------------------
		// Get api url.
		public override string GetApiUrl()
		{
			// Returned unchanged. The value ends in a slash, and Get's callers rely on that when
			// they append relative paths to the CDN base.
			return ConfigGet("Url", "Api");
		}

		// Get cdn url.
		public override string GetCdnUrl()
		{
			// Like the API base, this ends in a slash so that Get can append relative paths such
			// as the asset bundle folder with a single separator.
			return ConfigGet("Url", "CDN");
		}

		// Get inquiry url.
		public override string GetInquiryUrl()
		{
			// No query string is added here, unlike the localized sets, which append player and
			// device data.
			return ConfigGet("Url", "Inquiry");
		}

		// Get FacebookPostImage path.
		public override string GetFacebookPostImagePath()
		{
			// A relative path. Get prepends the CDN base to it.
			return ConfigGet("Url", "FacebookPostImagePath");
		}
	}

	//--------------------------------------------------------------------------
	// ProdL10n.
	//--------------------------------------------------------------------------
	private class ProdL10n : ConfigBase
	{
		//----------------------------------------------------------------------
		// Constructor.
		//----------------------------------------------------------------------
		public ProdL10n()
		{
			// Same shape as Prod, but with different hosts, store entries, version and ad
			// identifiers. This table has no AdfurikunMovieInterstitial section, so looking that
			// section up while this set is active throws KeyNotFoundException.
			dict = new Dictionary<string, Dictionary<string, string>>()
			{
				{
					"Url", new Dictionary<string, string>
					{
						{ "Api", "https://solvonor-run-l10n.game.example/" },
						{ "CDN", "https://solvonor-run-l10n-cdn.game.example/" },
						{ "AssetBundlePath", "unity55x/assetbundle" },
						{ "Official", "https://solvonor.game.example/" },
						{ "AppStore", "https://itunes.apple.com/us/app/dalrezo-storm-called!/id1023315217?l=ja&ls=1&mt=8" },
						{ "GooglePlay", "https://play.google.com/store/apps/details?id=com.bribetor.DalreZo.global" },
						{ "FacebookPostImagePath", "img/facebook/post_image.png" },
						{ "Inquiry", "https://solvonor.game.example/contact/"}
					}
				},
				{
					"Application", new Dictionary<string, string>
					{
						{ "Version", "1.1.2" },
						{ "BattleEnable", "true" },
					}
				},
				{
					"Screen", new Dictionary<string, string>
					{
						{ "FixedWidth", "1136" },
						{ "FixedHeight", "640" },
					}
				},
				{
					"AES", new Dictionary<string, string>
					{
						{ "Iv", "StandInAesIv__0123456789abcdefgh" },
						{ "Key", "StandInAesKey_0123456789abcdefgh" },
					}
				},
				{
					"FilePath", new Dictionary<string, string>
					{
						{ "Persistent", UnityEngine.Application.persistentDataPath },
						{ "Temp", UnityEngine.Application.temporaryCachePath }
					}
				},
				{
					"Adfurikun", new Dictionary<string, string>
					{
						{ "iPhoneAppId", "YOUR_ADFURIKUN_IPHONE_APP_ID" },
						{ "androidAppId", "YOUR_ADFURIKUN_ANDROID_APP_ID" },
						{ "iPhoneAppIdPause", "YOUR_ADFURIKUN_IPHONE_PAUSE_APP_ID" },
						{ "androidAppIdPause", "YOUR_ADFURIKUN_ANDROID_PAUSE_APP_ID" },
						{ "adSizeWidth", "320" },
						{ "adSizeHeight", "75" }
					}
				},
				{
					"AdfurikunMovie", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "AdIdAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" },
						{ "ZoneIdMenuiOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "ZoneIdRuniOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "ZoneIdMenuAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" },
						{ "ZoneIdRunAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" }
					}
				},
				{
					"CaReward", new Dictionary<string, string>
					{
						{ "publicAppKey", "YOUR_CAREWARD_PUBLIC_APP_KEY" },
						{ "m_ownerID", "YOUR_CAREWARD_OWNER_ID" },
						{ "apiKey_iOS", "YOUR_CAREWARD_API_KEY_IOS" },
						{ "apiKey_Android", "YOUR_CAREWARD_API_KEY_ANDROID" },
						{ "mId_iOS", "YOUR_CAREWARD_MEDIA_ID_IOS" },
						{ "mId_Android", "YOUR_CAREWARD_MEDIA_ID_ANDROID" },
						{ "affiliateID", "YOUR_CAREWARD_AFFILIATE_ID" }
					}
				},
				{
					"VideoAds", new Dictionary<string, string>
					{
						{ "TestMode", "false" }
					}
				},
				{
					"AdColony", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_ADCOLONY_L10N_APP_ID_IOS" },
						{ "AdIdAndroid", "YOUR_ADCOLONY_L10N_APP_ID_ANDROID" },
						{ "ZoneIdMenuiOS", "YOUR_ADCOLONY_L10N_MENU_ZONE_ID_IOS" },
						{ "ZoneIdRuniOS", "YOUR_ADCOLONY_L10N_RUN_ZONE_ID_IOS" },
						{ "ZoneIdMenuAndroid", "YOUR_ADCOLONY_L10N_MENU_ZONE_ID_ANDROID" },
						{ "ZoneIdRunAndroid", "YOUR_ADCOLONY_L10N_RUN_ZONE_ID_ANDROID" },
					}
				},
				{
					"UnityAds", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_UNITYADS_L10N_GAME_ID_IOS" },
						{ "AdIdAndroid", "YOUR_UNITYADS_L10N_GAME_ID_ANDROID" },
						{ "ZoneIdMenuiOS", string.Empty },
						{ "ZoneIdRuniOS", "resultIos" },
						{ "ZoneIdMenuAndroid", string.Empty },
						{ "ZoneIdRunAndroid", "resultAndroid" },
					}
				},
				{
					"FOX", new Dictionary<string, string>
					{
						{ "PlacementIDiOS", "YOUR_FOX_PLACEMENT_ID_IOS" },
						{ "PlacementIDAndroid", "YOUR_FOX_PLACEMENT_ID_ANDROID" },
						{ "PlacementIDBanneriOS", "YOUR_FOX_BANNER_PLACEMENT_ID_IOS" },
						{ "PlacementIDBannerAndroid", "YOUR_FOX_BANNER_PLACEMENT_ID_ANDROID" }
					}
				},
				{
					"FIVE", new Dictionary<string, string>
					{
						{ "AppIDiOS", "YOUR_FIVE_APP_ID_IOS" },
						{ "SlotIDiOS", "YOUR_FIVE_SLOT_ID_IOS" },
						{ "SlotIDInFeediOS", "YOUR_FIVE_INFEED_SLOT_ID_IOS" },
						{ "SlotIDW320H180iOS", "YOUR_FIVE_W320H180_SLOT_ID_IOS" },
						{ "AppIDAndroid", "YOUR_FIVE_APP_ID_ANDROID" },
						{ "SlotIDAndroid", "YOUR_FIVE_SLOT_ID_ANDROID" },
						{ "SlotIDInFeedAndroid", "YOUR_FIVE_INFEED_SLOT_ID_ANDROID" },
						{ "SlotIDW320H180Android", "YOUR_FIVE_W320H180_SLOT_ID_ANDROID" },
					}
				},
				{
					"GoogleMobileAds", new Dictionary<string, string>
					{
						{ "UnitIdMenuAndroid", "YOUR_ADMOB_MENU_UNIT_ID_ANDROID" },
						{ "UnitIdRunAndroid", "YOUR_ADMOB_RUN_UNIT_ID_ANDROID" },
						{ "UnitIdMenuiOS", "YOUR_ADMOB_MENU_UNIT_ID_IOS" },
						{ "UnitIdRuniOS", "YOUR_ADMOB_RUN_UNIT_ID_IOS" }
					}
				},
				{
					"TapjoyOfferWall", new Dictionary<string, string>
					{
						{ "PlacementsMenu", "DALREZO_OfferWall" },
						{ "AdIdAndroid",    "YOUR_TAPJOY_SDK_KEY_ANDROID" },
						{ "AdIdiOS",        "YOUR_TAPJOY_SDK_KEY_IOS" }
					}
				}
			};
		}

		//----------------------------------------------------------------------
		//dict::[Url]
		//----------------------------------------------------------------------
		// Get api url.
		public override string GetApiUrl()
		{
			// Same plain lookup as Prod; the devNo substitution exists only in Dev.
			return ConfigGet("Url", "Api");
		}

		// Get cdn url.
		public override string GetCdnUrl()
		{
			// Returned as stored, trailing slash included.
			return ConfigGet("Url", "CDN");
		}

		// Get inquiry url.
		public override string GetInquiryUrl()
		{
			// Starts empty and is always replaced by one of the three switch branches before use.
			var inquiryUrl = string.Empty;

			// The base contact page depends on the language code from Util.L10nLangCode, read on
			// each call, so a language change takes effect on the next request.
			switch (Util.L10nLangCode())
			{
				// Only Japanese uses the table entry; Spanish has its own fixed page, and every
				// other language falls to the English page in the default branch.
				case LanguageSelectBase.Lang.Ja:
				{
					inquiryUrl = ConfigGet("Url", "Inquiry");
					break;
				}
				case LanguageSelectBase.Lang.Es:
				{
					inquiryUrl = "https://solvonor.game.example/contact-es";
					break;
				}
				default:
				{
					inquiryUrl = "https://solvonor.game.example/contact-en";
					break;
				}
			}

			// Builds the query in a fixed key order. The develop key carries GameData.appVersion,
			// and the device name is first passed through DeviceInfo.GetDeviceName with Unity's
			// raw device model.
			var dataParam = string.Format("player-id={0}&device={1}&os={2}&develop={3}",
			                              GameData.appPlayerId,
			                              DeviceInfo.GetDeviceName(UnityEngine.SystemInfo.deviceModel),
			                              UnityEngine.SystemInfo.operatingSystem,
			                              GameData.appVersion);
			// The base pages carry no query of their own, so a single '?' joins them. For Spanish
			// the result is the Spanish contact page followed by
			// ?player-id=…&device=…&os=…&develop=….
			return string.Format("{0}?{1}", inquiryUrl, dataParam);
		}

		// Get FacebookPostImage path.
		public override string GetFacebookPostImagePath()
		{
			// Chooses a language-specific relative image path. Japanese reads the table entry,
			// Spanish uses the img_es folder, and every other language uses img_en.
			switch (Util.L10nLangCode())
			{
				case LanguageSelectBase.Lang.Ja:
				{
					return ConfigGet("Url", "FacebookPostImagePath");
				}
				case LanguageSelectBase.Lang.Es:
				{
					return "img_es/facebook/post_image.png";
				}
				default:
				{
					return "img_en/facebook/post_image.png";
				}
			}
		}
	}

	//--------------------------------------------------------------------------
	// Dev.
	//--------------------------------------------------------------------------
	private class Dev : ConfigBase
	{
		/// <summary>
		/// Maps a devNo string to the host label placed in the Api template. Key "1" must exist
		/// because it is the fallback for unknown numbers.
		/// </summary>
		private Dictionary<string, string> apiDomains;
		/// <summary>
		/// Kept apart from apiDomains so that the CDN host for a number can differ from its API
		/// host. Key "1" is again required as the fallback.
		/// </summary>
		private Dictionary<string, string> cdnDomains;

		//----------------------------------------------------------------------
		// Property.
		//----------------------------------------------------------------------
		private string devNo
		{
			// Read from player prefs on every access with no caching, so a value saved through
			// ApiUrlSet applies on the next URL request.
			get
			{
				if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.DebugApiUrl))
				{
					return GamePlayerPrefs.Get(GamePlayerPrefs.DebugApiUrl);
				}
				// With nothing saved the number is "0", the first entry in both domain tables.
				return "0";
			}
		}

		//----------------------------------------------------------------------
		// MethodEach devNo.
		//----------------------------------------------------------------------
		private string GetApiDomain()
		{
			// The number is looked up twice per call. A saved value missing from the map falls
			// back to "1", not "0": a saved "42" gives the "1" label, while no saved value at all
			// gives the "0" label.
			return apiDomains.ContainsKey(devNo) ? apiDomains[devNo] : apiDomains["1"];
		}

		/// <summary>
		/// Same rules as GetApiDomain, but against cdnDomains, so the two results can differ for
		/// the same number.
		/// </summary>
		private string GetCDNDomain()
		{
			return cdnDomains.ContainsKey(devNo) ? cdnDomains[devNo] : cdnDomains["1"];
		}

		//----------------------------------------------------------------------
		// Constructor.
		//----------------------------------------------------------------------
		public Dev()
		{
			// Keys are the strings "0" to "9", compared exactly, so a saved " 3" or "03" does not
			// match and falls back to "1".
			apiDomains = new Dictionary<string, string>
			{
				{ "0", "solvonor-l10n-stg" },
				{ "1", "solvonor-l10n-dev1" },
				{ "2", "solvonor-l10n-dev2" },
				{ "3", "solvonor-l10n-dev3" },
				{ "4", "solvonor-l10n-dev4" },
				{ "5", "solvonor-l10n-dev5" },
				{ "6", "solvonor-l10n-dev6" },   // 承諾テスター
				{ "7", "solvonor-l10n-dev7" },
				{ "8", "solvonor-l10n-dev8" },
				{ "9", "solvonor-l10n-dev29" },
			};
			// Kept the same size and keys as apiDomains, so every number accepted for the API also
			// resolves for the CDN.
			cdnDomains = new Dictionary<string, string>
			{
				{ "0", "solvonor-l10n-stg" },
				{ "1", "solvonor-l10n-dev1" },
				{ "2", "solvonor-l10n-dev2" },
				{ "3", "solvonor-l10n-dev3" },
				{ "4", "solvonor-l10n-dev4" },
				{ "5", "solvonor-l10n-dev5" },
				{ "6", "solvonor-l10n-dev6" },   // 承諾テスター
				{ "7", "solvonor-l10n-dev7" },
				{ "8", "solvonor-l10n-dev8" },
				{ "9", "solvonor-l10n-dev9" },
			};

			// The Api and CDN entries are composite format templates whose {0} receives a domain
			// label. They are only valid through GetApiUrl and GetCdnUrl, because Get passes them
			// through string.Format. Reading them raw with ConfigGet returns the unfilled
			// template.
			dict = new Dictionary<string, Dictionary<string, string>>()
			{
				{
					"Url", new Dictionary<string, string>
					{
						{ "Api", "https://{0}.dev.example/" },
						{ "CDN", "https://{0}-cdn.dev.example/" },
						{ "AppStore", "https://itunes.apple.com/us/app/dalrezo-storm-called!/id1023315217?l=ja&ls=1&mt=8" },
						{ "GooglePlay", "https://play.google.com/store/apps/details?id=com.bribetor.DalreZo.global" },
						{ "AssetBundlePath", "unity55x/assetbundle" },
						{ "Official", "https://solvonor.game.example/" },
						{ "FacebookPostImagePath", "img/facebook/post_image.png" },
						{ "Inquiry", "https://solvonor.game.example/contact/"}
					}
				},
				{
					"Application", new Dictionary<string, string>
					{
						{ "Version", "1.1.2" },
						{ "BattleEnable", "true" },
					}
				},
				{
					"Screen", new Dictionary<string, string>
					{
						{ "FixedWidth", "1136" },
						{ "FixedHeight", "640" },
					}
				},
				{
					"AES", new Dictionary<string, string>
					{
						{ "Iv", "StandInAesIv__0123456789abcdefgh" },
						{ "Key", "StandInAesKey_0123456789abcdefgh" },
					}
				},
				{
					"FilePath", new Dictionary<string, string>
					{
						{ "Persistent", UnityEngine.Application.persistentDataPath },
						{ "Temp", UnityEngine.Application.temporaryCachePath }
					}
				},
				{
					"Adfurikun", new Dictionary<string, string>
					{
						{ "iPhoneAppId", "YOUR_ADFURIKUN_IPHONE_APP_ID" },
						{ "androidAppId", "YOUR_ADFURIKUN_ANDROID_APP_ID" },
						{ "iPhoneAppIdPause", "YOUR_ADFURIKUN_IPHONE_PAUSE_APP_ID" },
						{ "androidAppIdPause", "YOUR_ADFURIKUN_ANDROID_PAUSE_APP_ID" },
						{ "adSizeWidth", "320" },
						{ "adSizeHeight", "75" }
					}
				},
				{
					"AdfurikunMovie", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "AdIdAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" },
						{ "ZoneIdMenuiOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "ZoneIdRuniOS", "YOUR_ADFURIKUN_MOVIE_IOS_ID" },
						{ "ZoneIdMenuAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" },
						{ "ZoneIdRunAndroid", "YOUR_ADFURIKUN_MOVIE_ANDROID_ID" }
					}
				},
				{
					"AdfurikunMovieInterstitial", new Dictionary<string, string>
					{
						{ "ZoneIdMenuiOS",      "YOUR_ADFURIKUN_INTERSTITIAL_IOS_ID" },
						{ "ZoneIdRuniOS",       "YOUR_ADFURIKUN_INTERSTITIAL_IOS_ID" },
						{ "ZoneIdBattleiOS",    "YOUR_ADFURIKUN_INTERSTITIAL_IOS_ID" },
						{ "ZoneIdMenuAndroid",  "YOUR_ADFURIKUN_INTERSTITIAL_ANDROID_ID" },
						{ "ZoneIdRunAndroid",   "YOUR_ADFURIKUN_INTERSTITIAL_ANDROID_ID" },
						{ "ZoneIdBattleAndroid","YOUR_ADFURIKUN_INTERSTITIAL_ANDROID_ID" }
					}
				},
				{
					"CaReward", new Dictionary<string, string>
					{
						{ "publicAppKey", "YOUR_CAREWARD_PUBLIC_APP_KEY" },
						{ "m_ownerID", "YOUR_CAREWARD_OWNER_ID" },
						{ "apiKey_iOS", "YOUR_CAREWARD_API_KEY_IOS" },
						{ "apiKey_Android", "YOUR_CAREWARD_API_KEY_ANDROID" },
						{ "mId_iOS", "YOUR_CAREWARD_MEDIA_ID_IOS" },
						{ "mId_Android", "YOUR_CAREWARD_MEDIA_ID_ANDROID" },
						{ "affiliateID", "YOUR_CAREWARD_AFFILIATE_ID" }
					}
				},
				{
					"VideoAds", new Dictionary<string, string>
					{
						{ "TestMode", "false" }
					}
				},
				{
					"AdColony", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_ADCOLONY_L10N_APP_ID_IOS" },
						{ "AdIdAndroid", "YOUR_ADCOLONY_L10N_APP_ID_ANDROID" },
						{ "ZoneIdMenuiOS", "YOUR_ADCOLONY_L10N_MENU_ZONE_ID_IOS" },
						{ "ZoneIdRuniOS", "YOUR_ADCOLONY_L10N_RUN_ZONE_ID_IOS" },
						{ "ZoneIdMenuAndroid", "YOUR_ADCOLONY_L10N_MENU_ZONE_ID_ANDROID" },
						{ "ZoneIdRunAndroid", "YOUR_ADCOLONY_L10N_RUN_ZONE_ID_ANDROID" },
					}
				},
				{
					"UnityAds", new Dictionary<string, string>
					{
						{ "AdIdiOS", "YOUR_UNITYADS_L10N_GAME_ID_IOS" },
						{ "AdIdAndroid", "YOUR_UNITYADS_L10N_GAME_ID_ANDROID" },
						{ "ZoneIdMenuiOS", "resultIos" },
						{ "ZoneIdRuniOS", "resultIos" },
						{ "ZoneIdMenuAndroid", "resultAndroid" },
						{ "ZoneIdRunAndroid", "resultAndroid" },
					}
				},
				{
					"FOX", new Dictionary<string, string>
					{
						{ "PlacementIDiOS", "YOUR_FOX_PLACEMENT_ID_IOS" },
						{ "PlacementIDAndroid", "YOUR_FOX_PLACEMENT_ID_ANDROID" },
						{ "PlacementIDBanneriOS", "YOUR_FOX_BANNER_PLACEMENT_ID_IOS" },
						{ "PlacementIDBannerAndroid", "YOUR_FOX_BANNER_PLACEMENT_ID_ANDROID" }
					}
				},
				{
					"FIVE", new Dictionary<string, string>
					{
						{ "AppIDiOS", "YOUR_FIVE_APP_ID_IOS" },
						{ "SlotIDiOS", "YOUR_FIVE_SLOT_ID_IOS" },
						{ "SlotIDInFeediOS", "YOUR_FIVE_INFEED_SLOT_ID_IOS" },
						{ "SlotIDW320H180iOS", "YOUR_FIVE_W320H180_SLOT_ID_IOS" },
						{ "AppIDAndroid", "YOUR_FIVE_APP_ID_ANDROID" },
						{ "SlotIDAndroid", "YOUR_FIVE_SLOT_ID_ANDROID" },
						{ "SlotIDInFeedAndroid", "YOUR_FIVE_INFEED_SLOT_ID_ANDROID" },
						{ "SlotIDW320H180Android", "YOUR_FIVE_W320H180_SLOT_ID_ANDROID" },
					}
				},
				{
					"GoogleMobileAds", new Dictionary<string, string>
					{
						{ "UnitIdMenuAndroid", "YOUR_ADMOB_MENU_UNIT_ID_ANDROID" },
						{ "UnitIdRunAndroid", "YOUR_ADMOB_RUN_UNIT_ID_ANDROID" },
						{ "UnitIdMenuiOS", "YOUR_ADMOB_MENU_UNIT_ID_IOS" },
						{ "UnitIdRuniOS", "YOUR_ADMOB_RUN_UNIT_ID_IOS" }
					}
				},
				{
					"TapjoyOfferWall", new Dictionary<string, string>
					{
						{ "PlacementsMenu", "TEST_SOLVONOR" },
						{ "AdIdAndroid", "YOUR_TAPJOY_TEST_SDK_KEY_ANDROID" },
						{ "AdIdiOS",    "YOUR_TAPJOY_TEST_SDK_KEY_IOS" }
					}
				}
			};
		}

		//----------------------------------------------------------------------
		//dict::[Url]
		//----------------------------------------------------------------------
		// Get api url.
		public override string GetApiUrl()
		{
			// Fills the template on each call. With devNo "3", the "3" label from apiDomains
			// replaces {0}, and the result keeps the template's trailing slash.
			return string.Format(ConfigGet("Url", "Api"), GetApiDomain());
		}

		// Get cdn url.
		public override string GetCdnUrl()
		{
			// The CDN label comes from cdnDomains, so with the same devNo the API and CDN hosts
			// can differ.
			return string.Format(ConfigGet("Url", "CDN"), GetCDNDomain());
		}

		// Get inquiry url.
		public override string GetInquiryUrl()
		{
			// Same language selection and query building as ProdL10n, so a change to either copy
			// has to be made in both.
			var inquiryUrl = string.Empty;

			switch (Util.L10nLangCode())
			{
				case LanguageSelectBase.Lang.Ja:
				{
					inquiryUrl = ConfigGet("Url", "Inquiry");
					break;
				}
				case LanguageSelectBase.Lang.Es:
				{
					inquiryUrl = "https://solvonor.game.example/contact-es";
					break;
				}
				default:
				{
					inquiryUrl = "https://solvonor.game.example/contact-en";
					break;
				}
			}

			// The query parameters and their order match the ProdL10n version.
			var dataParam = string.Format("player-id={0}&device={1}&os={2}&develop={3}",
			                              GameData.appPlayerId,
			                              DeviceInfo.GetDeviceName(UnityEngine.SystemInfo.deviceModel),
			                              UnityEngine.SystemInfo.operatingSystem,
			                              GameData.appVersion);
			return string.Format("{0}?{1}", inquiryUrl, dataParam);
		}

		// Get FacebookPostImage path.
		public override string GetFacebookPostImagePath()
		{
			// Same per-language choice as ProdL10n; the result is relative and gets the CDN base
			// in Get.
			switch (Util.L10nLangCode())
			{
				case LanguageSelectBase.Lang.Ja:
				{
					return ConfigGet("Url", "FacebookPostImagePath");
				}
				case LanguageSelectBase.Lang.Es:
				{
					return "img_es/facebook/post_image.png";
				}
				default:
				{
					return "img_en/facebook/post_image.png";
				}
			}
		}

		// Get devNo.
		public override string GetDevNo()
		{
			// Exposes the private prefs-backed number to Config.GetDevNo.
			return devNo;
		}
	}

	//--------------------------------------------------------------------------
	// Instance.
	//--------------------------------------------------------------------------
	static readonly object syncRoot__ = new object();
	/// <summary>
	/// The one table set chosen in the constructor. It is never replaced afterwards, so the build
	/// type is judged only once per process.
	/// </summary>
	ConfigBase config_;
	/// <summary>
	/// Marked volatile so that a thread taking the unlocked fast path in instance sees the
	/// reference only after it has been written.
	/// </summary>
	static volatile Config instance__;

	/// <summary>
	/// Private, so instances are created only through the instance property. Debug.isDebugBuild
	/// selects the Dev set, with its template hosts and prefs-selected numbers; any other build
	/// gets ProdL10n.
	/// </summary>
	Config()
	{
		if (Debug.isDebugBuild)
		{
			config_ = new Dev();
		}
		else
		{
			config_ = new ProdL10n();
		}
	}

	/// <summary>
	/// Lazily creates the single Config the first time any static accessor other than ServerUrl
	/// needs the table.
	/// </summary>
	static Config instance
	{
		get
		{
			// Fast path: once created, the instance is returned without taking the lock.
			if (instance__ != null)
			{
				return instance__;
			}

			//スレッディングを回避するためのロック
			lock (syncRoot__)
			{
				// Checks again inside the lock, so when two threads both miss the first check only
				// the first one to enter constructs a Config and the second returns that instance.
				return instance__ ?? (instance__ = new Config());
			}
		}
	}

	//--------------------------------------------------------------------------
	//	method
	//--------------------------------------------------------------------------
	// Get string param.
	public static string Get(string dictionaryName, string paramName)
	{
		// Names are compared with ordinal, case-sensitive Equals, and a null dictionaryName throws
		// NullReferenceException. Url keys not handled below, such as AppStore, GooglePlay and
		// AssetBundlePath, fall through to the raw lookup.
		if (dictionaryName.Equals("Url"))
		{
			if (paramName.Equals("Api"))
			{
				// Goes through ApiUrl, so the environment override and, in debug builds, the devNo
				// host both apply.
				return ApiUrl();
			}
			else if (paramName.Equals("CDN"))
			{
				return CdnUrl();
			}
			else if (paramName.Equals("AssetBundle"))
			{
				// "AssetBundle" is not a table key; it is built from the CDN base plus the stored
				// relative path. With GAME_SERVER_URL set, the result is the server base, then
				// "cdn/", then that path.
				return string.Format("{0}{1}", CdnUrl(), instance.config_.ConfigGet(dictionaryName, "AssetBundlePath"));
			}
			else if (paramName.Equals("FacebookPostImagePath"))
			{
				// The CDN base followed by the language-specific relative path from the active
				// set. In Japanese under ProdL10n that is the CDN base plus the img/facebook path.
				return string.Format("{0}{1}", CdnUrl(), instance.config_.GetFacebookPostImagePath());
			}
			else if (paramName.Equals("Inquiry"))
			{
				// Returned without the CDN prefix, since inquiry addresses are full pages that
				// already carry their query string.
				return instance.config_.GetInquiryUrl();
			}
			else if (paramName.Equals("Official"))
			{
				// Returns this fixed value and ignores the table's Official entry.
				return "https://goo.gl/a0nSNd";
			}
		}

		// Everything not handled above is a raw lookup, so a Dev Url template read this way keeps
		// its {0}, and unknown names throw KeyNotFoundException.
		return instance.config_.ConfigGet(dictionaryName, paramName);
	}

	// Get int param.
	public static int GetInt(string dictionaryName, string paramName)
	{
		// Parses with int.Parse under the current culture. "640" gives 640, an empty entry throws
		// FormatException, and a number beyond Int32 throws OverflowException.
		return int.Parse(instance.config_.ConfigGet(dictionaryName, paramName));
	}

	/// <summary>
	/// Stores the devNo string that Dev reads on its next URL request. The value is not checked
	/// against the domain tables, so an unknown number later resolves to the "1" hosts.
	/// </summary>
	public static void ApiUrlSet(string value)
	{
		// Release builds ignore the call and save nothing.
		if (Debug.isDebugBuild)
		{
			GamePlayerPrefs.Save(GamePlayerPrefs.DebugApiUrl, value);
		}
	}

	public static string GetDevNo()
	{
		// In release builds this returns empty without touching instance, so calling it there
		// never creates the singleton.
		return Debug.isDebugBuild ? instance.config_.GetDevNo() : string.Empty;
	}

	// The environment variable GAME_SERVER_URL (e.g. "http://127.0.0.1:8080/") points the game at
	// another server: the API at that base and the CDN at "<base>cdn/". Unset, the config's hosts apply.
	static string ServerUrl()
	{
		// Read on every call with no caching, so the override is checked afresh each time a URL is
		// built.
		var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		// An empty or missing variable yields null, which tells callers to use the config's hosts.
		// TrimEnd removes every trailing slash before one is added, so "abc///" becomes "abc/".
		return string.IsNullOrEmpty(url) ? null : url.TrimEnd('/') + "/";
	}

	static string ApiUrl()
	{
		// The override, when present, wins over both the table host and, in debug builds, the
		// devNo host.
		return ServerUrl() ?? instance.config_.GetApiUrl();
	}

	static string CdnUrl()
	{
		var url = ServerUrl();
		// Under the override the CDN lives in a "cdn/" folder of that server, and the base already
		// ends in a slash, so no separator is doubled.
		return url != null ? url + "cdn/" : instance.config_.GetCdnUrl();
	}
}
