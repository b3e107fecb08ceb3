/*
 * Exposes static read-only properties that fetch the user's identifiers, version, language and
 * push token from GameData, GamePlayerPrefs, Uuid and the push plugin on each read; nothing is
 * cached here.
 */
using System.Collections;
using UnityEngine;
using GalmeNo.Topic.API;
using Hashtable = System.Collections.Hashtable;

namespace GalmeNo
{
    public class User
    {
		public User()
        {

        }

		public static string uuid{
			get{
				return Uuid.Get();
			}
		}

		public static string ralbenorID{
			get{
				return GameData.ralbenorId;
			}
		}

        public static string playerID{
			get{
				return GameData.appPlayerId.ToString();
			}
		}

		public static string startDate{
			get{
				return GameData.appStartDate;
			}
		}

        public static int deviceType{
            get{
                // Always 1; no platform check is made here.
                return 1;
            }
        }

		public static string appliVersion{
			get{
				return GameData.appVersion;
			}
		}

		public static string appliLanguage{
			get{
				// With no stored language key this returns the string "2"; otherwise it returns
				// the stored value as saved.
				return GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language) ? GamePlayerPrefs.Get(GamePlayerPrefs.Language) : 2.ToString();
			}
		}

		/// <summary>
		/// デバイストークン
		/// </summary>
		public static string deviceToken{
			get{
				return GetDeviceToken();
			}
		}

		private static string GetDeviceToken()
		{
			return PushNoticePlugin.getRegistrationId();
		}
	}
}
