/*
 * Topic names for a store of temporary parameters kept by key, plus helpers that build a reply
 * topic for one key by appending that key after a dot.
 */
using Kuchen;
using System;

namespace GalmeNo.Topic {
	public class Temp {
		public const string Set = "Topic.Temp.Set"; //Topic.Temp.Set(<string>topic, <object>param);
		public const string Request = "Topic.Temp.Request"; //Topic.Temp.Request(<string>topic);
		public const string Result = "Topic.Temp.Result";
		public const string Remove = "Topic.Temp.Remove"; //Topic.Temp.Remove(<string>topic);
		public const string Contains = "Topic.Temp.Contains"; //Topic.Temp.Contains(<string>topic)

		/// <summary>
		/// For key "score" this gives "Topic.Temp.Result.score", so each requester listens on a
		/// reply topic of its own.
		/// </summary>
		public static string MakeTopicResult(string param) {
			return string.Format("{0}.{1}", Result, param);
		}

		public static string MakeTopicContains(string param) {
			return string.Format("{0}.{1}", Contains, param);
		}
	}
}
