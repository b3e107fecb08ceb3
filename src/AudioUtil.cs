/*
 * Routes UI and gameplay voice events to playback or to clip-name lookup, through two separate
 * tables. The Play and RandomPlay overloads that take a Words value resolve it with
 * GetPlayL10NSeName. That method turns each listed member into the fixed name "Select" and every
 * other member into an empty string. The overloads hand the name to AudioPlayer only when it is
 * non-empty. GetRandomAudioName(Words) instead reads wordsMap, a static per-member list of clip
 * names, and picks one entry uniformly at random. The two paths share no state, so one member can
 * get a clip name from one path and silence from the other.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AudioUtil : MonoBehaviour {

	/// <summary>
	/// 単語のリスト
	/// </summary>
	/// <remarks>
	/// 10000番台はシステムごとに使用するのであけること
	/// </remarks>
	public enum Words {

		/// <summary>
		/// None has no wordsMap entry and falls to the default case of GetPlayL10NSeName, so the
		/// Play methods stay silent for it and GetRandomAudioName(Words.None) throws
		/// KeyNotFoundException.
		/// </summary>
		None = 0,

		//共通使用できるもの
		SolvonorSayBack = 1,            //しんちゃんの「あ、もどる」（モードから戻ってきた時）
		SaySelectCosplay = 2,           //しんちゃんの「さあ、えらんしゅー」（キャラ選択開始時、しんちゃんはえらんしゅーとしか言わないので、ふたりも揃えます）
        SayMission = 3,                 //しんちゃんの「あたらしい　ミッションが　できました」（ミッションが何かしら更新された時）
		SelectRocket = 4,               //しんちゃんの「あ、ロケットを　もってきた」（ロケットアイコンをタッチされて所定の画面になった時）
		SelectBarrier = 5,
		Normal = 6,                     //ふつうのカードを引いた時のしんちゃんの「ぶっぶっ」
		Rare = 7,                       //レアのカードを引いた時のしんちゃんの「う〜〜ん」
		SRare = 8,                      //とくべつのカードを引いた時のしんちゃんの「やった」
		SSRare = 9,                     //スーパーレアのカードを引いた時のしんちゃんの「すげー」
		Special = 10,

		/// <summary>
		/// Values are explicit, so declaring SayUfo (12) before MisaeMakeruka (11) changes nothing;
		/// both lookups key on the enum value, not on declaration order.
		/// </summary>
		SayUfo = 12,                    //しんちゃんのあ、ミカ「ポ☆」
		MisaeMakeruka = 11,             //みさえ「まけるかな」
		SayDetail = 13,                 //しんちゃんの「ゆめが　ひろがりんぐ」（カードの詳細を見る時）
		SayGohoubi = 14,                //しんちゃんの「うれしいな　うれしいな」（ご褒美が出た時）

		SayJumpA = 15,                  //しんちゃんの「よいしょ」
		SayJumpB = 16,                  //しんちゃんの「えーい」
		SayJumpC = 17,                  //しんちゃんの「うりゃ〜」
		SayDoubleJump = 18,             //しんちゃんの「グー」（ダブルジャンプを選んでいた）
		SayDead = 19,                   //しんちゃんの「うわあ」（ダメージ受けた時の上と右）
		SayDeadBottom = 20,             //しんちゃんの「いってえー！！」（ダメージ受けた時の下）
		SayDeadLeft = 21,               //しんちゃんの「いやーん」（ダメージ受けた時の左）
		SayDamage = 22,                 //しんちゃんの「ざまみろかいだん」（ダメージを与えた時）

		//走行中の3カウント
		SolvonorCount3 = 23,
		/// <summary>
		/// The countdown members 23 to 34 and BananaComing through TimeLimitB appear in neither
		/// wordsMap nor the switch, so the Play methods ignore them and GetRandomAudioName throws
		/// for them.
		/// </summary>
		HiroshiCount3 = 24,
		MisaeCount3 = 25,
		KamenCount3 = 26,
		SolvonorCount2 = 27,
		HiroshiCount2 = 28,
		MisaeCount2 = 29,
		KamenCount2 = 30,
		SolvonorCount1 = 31,
		HiroshiCount1 = 32,
		MisaeCount1 = 33,
		KamenCount1 = 34,
		BananaComing = 35,
		BananaTouch = 36,
		TimeLimitA = 37,
		TimeLimitB = 38,

		FriendSessionStart = 39,		//しんちゃんの「アイツCCチャレンジャーだそ。」

		//タップアニメ
		Close = 40,
		/// <summary>
		/// Every member from Close (40) through KamenRun (93) has a wordsMap entry, so
		/// GetRandomAudioName(Words) works for exactly this range. Only some of them, such as Back
		/// but not Tap or RankingResult, also have a case label in GetPlayL10NSeName.
		/// </summary>
		Back = 41,
		GoldBall = 42,
		Medal = 43,
		Bag = 44,
		Present = 45,
		Copy = 46,
		Notice = 47,
		Option = 48,
		BuyInformation = 49,
		Help = 50,
		Tutorial = 51,
		Ralbenor = 52,
		RankingResult = 53,
		ReceiveBox = 54,
		Cosplay = 55,
		Supporter = 56,
		Ranking = 57,
		Tap = 58,
		AloneRun = 59,
		BattleRun = 60,
		LoginBonus = 61,
		AloneRunStart = 62,
		SendBag1 = 63,
		SendBag2 = 64,
		InsertNotice = 65,
		CosplayChange = 66,
		Bargain = 67,
		EntryRival = 68,
		GachaCall = 69,
		SayGachaGrare = 70,
		NormalGacha = 71,
		PremiumGacha = 72,
		Friend = 73,
		FriendApply = 74,
		FriendSearchResult = 75,
		FriendRequest = 76,
		BattleTotalResult = 77,

		/// <summary>
		/// The wordsMap lists for these members mix prefix-less names with two names per character
		/// prefix, and the random pick weighs all of them alike: ResultHiScore has 7 entries, so
		/// "say_new_record" comes up 1 time in 7.
		/// </summary>
		ResultHiScore = 78,
		ResultNormalScore = 79,
		RunPause = 80,
		RankUp = 81,

		HiroshiWindowOpen = 82,
		MisaeWindowOpen = 83,
		KamenWindowOpen = 84,

		HiroshiSetSeat = 85,
		MisaeSetSeat = 86,
		KamenSetSeat = 87,

		HiroshiSelectSkill = 88,
		MisaeSelectSkill = 89,
		KamenSelectSkill = 90,

		HiroshiRun = 91,
		MisaeRun = 92,
		KamenRun = 93,

		/// <summary>
		/// These 100000-range members have no wordsMap entry. SayMove, SayEvent, SayUhohoi and
		/// SayKuwashiku are case labels in GetPlayL10NSeName and resolve to "Select", while
		/// GaraponRank1, GaraponRank2 and SayHitNormal resolve to an empty string.
		/// </summary>
		SayMove = 103001,
		SayEvent = 103002,
		SayUhohoi = 103003,
		SayKuwashiku = 103004,
		GaraponRank1 = 109001,
		GaraponRank2 = 109002,
		SayHitNormal = 112001,
	}

	/// <summary>
	/// 音の辞書
	/// </summary>
	private static Dictionary<Words, string[]> wordsMap = new Dictionary<Words, string[]>() {
		{ Words.Close, new string[] {
				"say_close",
				"hiroshi_close",
				"misae_close",
				"kamen_close"} },

		{ Words.Back, new string[] {
				"say_back",
				"hiroshi_back",
				"misae_back",
				"kamen_back"} },

		{ Words.GoldBall, new string[] {
				"say_goldball",
				"hiroshi_goldball",
				"misae_goldball",
				"kamen_goldball"} },

		{ Words.Medal, new string[] {
				"say_medal",
				"hiroshi_medal",
				"misae_medal",
				"kamen_medal"} },

		{ Words.Bag, new string[] {
				"say_bag",
				"hiroshi_bag",
				"misae_bag",
				"kamen_bag"} },

		{ Words.Present, new string[] {
				"say_present",
				"hiroshi_present",
				"misae_present",
				"kamen_present"} },

		{ Words.Copy, new string[] {
				"say_copy",
				"hiroshi_copy",
				"misae_copy",
				"kamen_copy"} },

		{ Words.Notice, new string[] {
				"say_notice_a",
				"hiroshi_notice",
				"misae_notice",
				"kamen_notice"} },

		{ Words.Option, new string[] {
				"say_option",
				"hiroshi_option",
				"misae_option",
				"kamen_option"} },

		{ Words.BuyInformation, new string[] {
				"say_buy_information",
				"hiroshi_buy_information",
				"misae_buy_information",
				"kamen_buy_information"} },

		{ Words.Help, new string[] {
				"say_help",
				"hiroshi_help",
				"misae_help",
				"kamen_help"} },

		{ Words.Tutorial, new string[] {
				"say_tutorial",
				"hiroshi_tutorial",
				"misae_tutorial",
				"kamen_tutorial"} },

		{ Words.Ralbenor, new string[] {
				"say_ralbenor",
				"hiroshi_ralbenor",
				"misae_ralbenor",
				"kamen_ralbenor"} },

		{ Words.RankingResult, new string[] {
				"say_ranking_result",
				"hiroshi_ranking_result",
				"misae_ranking_result",
				"kamen_ranking_result"} },

		{ Words.ReceiveBox, new string[] {
				"say_receive_box",
				"hiroshi_receive_box",
				"misae_receive_box",
				"kamen_receive_box"} },

		{ Words.Cosplay, new string[] {
				"say_cosplay",
				"hiroshi_cosplay",
				"misae_cosplay",
				"kamen_cosplay"} },

		{ Words.Supporter, new string[] {
				"say_otomo",
				"hiroshi_otomo",
				"misae_otomo",
				"kamen_otomo"} },

		{ Words.Ranking, new string[] {
				"say_ranking",
				"hiroshi_ranking",
				"misae_ranking",
				"kamen_ranking"} },

		{ Words.Tap, new string[] {
				"firstcall",
				"hiroshi_tap",
				"misae_tap",
				"kamen_tap"} },

		{ Words.AloneRun, new string[] {
				"alone_run_btn",
				"hiroshi_alone_run",
				"misae_alone_run",
				"kamen_alone_run" } },

		{ Words.BattleRun, new string[] {
				"friend_run_btn",
				"hiroshi_friend_run",
				"misae_friend_run",
				"kamen_friend_run" } },

		{ Words.LoginBonus, new string[] {
				"say_login_bonus",
				"say_login_bonus_b",
				"hiroshi_loginbouns",
				"misae_loginbouns",
				"kamen_loginbouns"} },

		{ Words.AloneRunStart, new string[] {
				"startcall",
				"hiroshi_start_1",
				"hiroshi_start_2",
				"hiroshi_start_3",
				"misae_start_1",
				"misae_start_2",
				"misae_start_3",
				"kamen_start_1",
				"kamen_start_2",
				"kamen_start_3"} },

		{ Words.SendBag1, new string[] {
				"say_send_bag",
				"say_submit_bag_1" } },

		{ Words.SendBag2, new string[] {
				"say_submit_bag_2",
				"say_submit_bag_3" } },

		{ Words.InsertNotice, new string[] {
				"say_notice_a",
				"say_notice_b",
				"say_notice_c"} },

		{ Words.CosplayChange, new string[] {
				"say_change_cosplay_a",
				"say_change_cosplay_b",
				"say_change_cosplay_c"} },

		{ Words.Bargain, new string[] {
				"say_kasukabe_bargain",
				"hiroshi_kasukabe_bargain",
				"misae_kasukabe_bargain",
				"kamen_kasukabe_bargain"} },

		{ Words.EntryRival, new string[] {
				"say_entry_rival",
				"hiroshi_entry_rival",
				"misae_entry_rival",
				"kamen_entry_rival"} },

		{ Words.GachaCall, new string[] {
				"say_gachacall",
				"hiroshi_turn",
				"misae_turn",
				"kamen_turn"} },

		{ Words.SayGachaGrare, new string[] {
				"say_gacha_grare_1",
				"say_gacha_grare_2"} },

		{ Words.NormalGacha, new string[] {
				"say_normal_gacha",
				"hiroshi_normal_gacha",
				"misae_normal_gacha",
				"kamen_normal_gacha"} },

		{ Words.PremiumGacha, new string[] {
				"say_premium_gacha",
				"hiroshi_premium_gacha",
				"misae_premium_gacha",
				"kamen_premium_gacha"} },

		{ Words.Friend, new string[] {
				"say_friend",
				"hiroshi_friend",
				"misae_friend",
				"kamen_friend"} },

		{ Words.FriendApply, new string[] {
				"say_be_friend_1",
				"hiroshi_be_friend_1",
				"misae_be_friend_1",
				"kamen_be_friend_1"} },

		{ Words.FriendSearchResult, new string[] {
				"say_search_result",
				"hiroshi_search_result",
				"misae_search_result",
				"kamen_search_result"} },

		{ Words.FriendRequest, new string[] {
				"say_request_friend",
				"hiroshi_friend_request",
				"misae_friend_request",
				"kamen_friend_request"} },

		{ Words.BattleTotalResult, new string[] {
				"battle_total_result",
				"hiroshi_battle_total_result",
				"misae_battle_total_result",
				"kamen_battle_total_result"} },

		{ Words.ResultHiScore, new string[] {
				"say_new_record",
				"hiroshi_hi_score_1",
				"hiroshi_hi_score_2",
				"misae_hi_score_1",
				"misae_hi_score_2",
				"kamen_hi_score_1",
				"kamen_hi_score_2"} },

		{ Words.ResultNormalScore, new string[] {
				"say_result_a",
				"say_result_b",
				"say_run_finish_intro",
				"hiroshi_score_1",
				"hiroshi_score_2",
				"misae_score_1",
				"misae_score_2",
				"kamen_score_1",
				"kamen_score_2"} },

		{ Words.RunPause, new string[] {
				"say_pause_a",
				"say_pause_b",
				"hiroshi_pause_1",
				"hiroshi_pause_2",
				"misae_pause_1",
				"misae_pause_2",
				"kamen_pause_1",
				"kamen_pause_2"} },

		{ Words.RankUp, new string[] {
				"say_rankup_a",
				"say_rankup_b",
				"hiroshi_rank_up_1",
				"hiroshi_rank_up_2",
				"misae_rank_up_1",
				"misae_rank_up_2",
				"kamen_rank_up_1",
				"kamen_rank_up_2"} },

		{ Words.HiroshiWindowOpen, new string[] {
				"hiroshi_window_open_1",
				"hiroshi_window_open_2",
				"hiroshi_window_open_3" } },
		{ Words.MisaeWindowOpen, new string[] {
				"misae_window_open_1",
				"misae_window_open_2",
				"misae_window_open_3" } },
		{ Words.KamenWindowOpen, new string[] {
				"kamen_window_open_1",
				"kamen_window_open_2",
				"kamen_window_open_3" } },

		{ Words.HiroshiSetSeat, new string[] {
				"hiroshi_set_seat_1",
				"hiroshi_set_seat_2",
				"hiroshi_set_seat_3"} },
		{ Words.MisaeSetSeat, new string[] {
				"misae_set_seat_1",
				"misae_set_seat_2",
				"misae_set_seat_3"} },
		{ Words.KamenSetSeat, new string[] {
				"kamen_set_seat_1",
				"kamen_set_seat_2",
				"kamen_set_seat_3"} },

		{ Words.HiroshiSelectSkill, new string[] {
				"hiroshi_select_skill_1",
				"hiroshi_select_skill_2",
				"hiroshi_select_skill_3"} },
		{ Words.MisaeSelectSkill, new string[] {
				"misae_select_skill_1",
				"misae_select_skill_2",
				"misae_select_skill_3"} },
		{ Words.KamenSelectSkill, new string[] {
				"kamen_select_skill_1",
				"kamen_select_skill_2",
				"kamen_select_skill_3"} },

		{ Words.HiroshiRun, new string[] {
				"hiroshi_run_1",
				"hiroshi_run_2",
				"hiroshi_run_3",
				"hiroshi_run_4",
				"hiroshi_run_5",
				"hiroshi_run_6",
				"hiroshi_run_7"} },
		{ Words.MisaeRun, new string[] {
				"misae_run_1",
				"misae_run_2",
				"misae_run_3",
				"misae_run_4",
				"misae_run_5",
				"misae_run_6",
				"misae_run_7",
				"misae_run_8"} },
		{ Words.KamenRun, new string[] {
				"actionkamen_run_1",
				"actionkamen_run_2",
				"actionkamen_run_3",
				"actionkamen_run_4",
				"actionkamen_run_5",
				"actionkamen_run_6",
				"actionkamen_run_7"} },
	};

	public static void PlayVoice(string voiceName) {
	}

	public static void PlaySingleVoice(string voiceName) {
	}

	public static void PlayDelayedVoice(string voiceName, float delayedTime = 0f) {
	}

	/// <summary>
	/// リストからランダムで一つ取り出す
	/// </summary>
	public static string GetRandomAudioName(string[] audioList) {
		// Random.Range with int arguments excludes its upper bound, so a 4-entry list yields an
		// index from 0 to 3 with equal chance. The list must be non-null and non-empty:
		// Random.Range(0, 0) returns 0, and indexing an empty array throws.
		return audioList[UnityEngine.Random.Range(0, audioList.Length)];
	}

	public static void RandomPlaySingleVoice(string[] audioList) {
	}

	public static void RandomPlayVoice(string[] audioList) {
	}

	/// <summary>
	/// ボイスを一回再生(強制再生)
	/// </summary>
	public static void PlayVoice(Words word) {
		// The name passed to AudioPlayer comes from GetPlayL10NSeName, not from wordsMap:
		// PlayVoice(Words.Close) plays "Select", while PlayVoice(Words.Tap) resolves to an empty
		// string and returns without playing.
		string playName = GetPlayL10NSeName(word);
		// This check is the only gate, so AudioPlayer is never called with an empty name from
		// here; every member without a case label in GetPlayL10NSeName stops at this point.
		if (string.IsNullOrEmpty(playName)) {
			return;
		}
		AudioPlayer.PlaySE(playName);
	}

	/// <summary>
	/// Singleで再生(前回の再生がなければ再生)
	/// </summary>
	public static void PlaySingleVoice(Words word) {
		// Resolves the name the same way as PlayVoice(Words) and differs only in the AudioPlayer
		// call, so the two overloads are silent for exactly the same members.
		string playName = GetPlayL10NSeName(word);
		if (string.IsNullOrEmpty(playName)) {
			return;
		}

		AudioPlayer.PlaySingleSE(playName);
	}

	public static void PlayDelayedVoice(Words word, float delayedTime) {
	}

	/// <summary>
	/// 再生するSE名を返す
	/// </summary>
	private static string GetPlayL10NSeName(Words word) {
		string seName;

		// Stacked case labels fall through to one shared body, so every listed member yields the
		// same string. Adding a member to this list is what makes the Play and RandomPlay methods
		// produce sound for it.
		switch (word) {
			case Words.Close:
			case Words.Back:
			case Words.GoldBall:
			case Words.Medal:
			case Words.Bag:
			case Words.Present:
			case Words.Copy:
			case Words.Notice:
			case Words.Option:
			case Words.BuyInformation:
			case Words.Help:
			case Words.Tutorial:
			case Words.Ralbenor:
			case Words.ReceiveBox:
			case Words.Cosplay:
			case Words.Supporter:
			case Words.Ranking:
			case Words.AloneRun:
			case Words.BattleRun:
			case Words.AloneRunStart:
			case Words.SendBag1:
			case Words.SendBag2:
			case Words.CosplayChange:
			case Words.Bargain:
			case Words.GachaCall:
			case Words.NormalGacha:
			case Words.PremiumGacha:
			case Words.Friend:
			case Words.FriendApply:
			case Words.FriendRequest:
			case Words.BattleTotalResult:
			case Words.RunPause:

			case Words.SolvonorSayBack:
			case Words.SaySelectCosplay:
			case Words.SayMission:

			case Words.SelectRocket:
			case Words.SelectBarrier:
			case Words.Normal:
			case Words.Rare:
			case Words.SRare:
			case Words.SSRare:
			case Words.Special:


			case Words.SayUfo:
			case Words.SayMove:
			case Words.SayEvent:
			case Words.SayUhohoi:
			case Words.SayKuwashiku:

			// The result does not depend on which listed member was asked for, and the
			// per-character names in wordsMap are not consulted here.
			seName = "Select";
			break;

			default:
			// Unlisted members get an empty string, including None and any int cast to Words
			// outside the enum. The Play and RandomPlay methods treat it as "play nothing", while
			// GetSingleVoiceName passes it on to its caller unchanged.
			seName = string.Empty;
			break;
		}

		return seName;
	}

	public static void RandomPlaySingleVoice(Words word) {
		// No random choice is made here: the name comes from GetPlayL10NSeName exactly as in
		// PlaySingleVoice(Words), so both methods play the same fixed name under the same
		// conditions.
		string playName = GetPlayL10NSeName(word);
		if(string.IsNullOrEmpty(playName)) {
			return;
		}
		AudioPlayer.PlaySingleSE(playName);
	}

	public static void RandomPlayVoice(Words word) {
		// Same resolution as PlayVoice(Words), with no random pick; a member outside the switch
		// list returns early.
		string playName = GetPlayL10NSeName(word);
		if (string.IsNullOrEmpty(playName)) {
			return;
		}
		AudioPlayer.PlaySE(playName);
	}

	public static void RandomPlayDelayedVoice(Words word, float delayedTime) {
	}

	/// <summary>
	/// リストからランダムで一つ取り出す
	/// </summary>
	public static string GetRandomAudioName(Words word) {
		// Picks from wordsMap rather than from the switch, so this can return a clip name for
		// members such as Tap or RankUp that the Play methods treat as silent.
		return GetRandomVoiceName(word);
	}
	private static string GetRandomVoiceName(Words word) {
		// The Dictionary indexer throws KeyNotFoundException for a member with no entry, such as
		// None or SayMove. wordsMap is built with a collection initializer, so a duplicated key
		// there would make Add throw while the class initializes.
		string[] audioList = wordsMap[word];
		// The pick spans the whole array, not one character prefix: of AloneRunStart's 10 entries,
		// "startcall" has a 1 in 10 chance, and each prefix's three start names share 3 in 10.
		return audioList[UnityEngine.Random.Range(0, audioList.Length)];
	}

	public static string GetSingleVoiceName(Words word) {
		// Returns the switch result, either "Select" or an empty string, never a wordsMap name, so
		// callers must handle the empty string themselves.
		return GetPlayL10NSeName(word);
	}
}
