/*
 * Groups string constants that name audio operations: setting mute and volume, playing once,
 * single, looped or delayed, and stopping, each split by sound kind. Each value spells out its
 * nesting with the Set level dropped, so Set.Mute.SE is "Audio.Mute.SE" and Play.Loop.BGM is
 * "Audio.Play.Loop.BGM". Not every combination exists: Single has no BGM, while Loop and Stop have
 * no VOICE.
 */
namespace GalmeNo.Topic.Audio {
	public class Set {
		public class Mute {
			public const string SE = "Audio.Mute.SE";
			public const string BGM = "Audio.Mute.BGM";
			public const string VOICE = "Audio.Mute.VOICE";
		}
		public class Volume {
			public const string SE = "Audio.Volume.SE";
			public const string BGM = "Audio.Volume.BGM";
			public const string VOICE = "Audio.Volume.VOICE";
		}
	}

	public class Play {
		public class OneShot {
			public const string SE = "Audio.Play.OneShot.SE";
			public const string BGM = "Audio.Play.OneShot.BGM";
			public const string VOICE = "Audio.Play.OneShot.VOICE";
		}
		public class Single {
			public const string SE = "Audio.Play.Single.SE";
			public const string VOICE = "Audio.Play.Single.VOICE";
		}
		public class Loop {
			public const string SE = "Audio.Play.Loop.SE";
			public const string BGM = "Audio.Play.Loop.BGM";
		}
		public class Delayed {
			public const string SE = "Audio.Play.Delayed.SE";
			public const string BGM = "Audio.Play.Delayed.BGM";
			public const string VOICE = "Audio.Play.Delayed.VOICE";
		}
	}

	public class Stop {
		public const string SE = "Audio.Stop.SE";
		public const string BGM = "Audio.Stop.BGM";
	}
}
