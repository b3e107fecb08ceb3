// The game server's video rewards: the video ad the Menu offers (video/*) and the one offered
// at a run's end when the run used the player's last bag (video/run_*). Each counts the day's views
// (the day turns at 6:00, as the game's dialogs say) against its own limit of master.json "video",
// refuses past it, and sends the view's rewards from there to the present box.
using System;
using System.Collections.Generic;
using System.Linq;

public static partial class Program
{
	static Dictionary<string, object> VideoMaster { get { return (Dictionary<string, object>)data["video"]; } }

	static Dictionary<string, object> VideoAnswer(Player p, string endpoint, Dictionary<string, object> req)
	{
		bool run = endpoint.StartsWith("video/run_");
		var rewards = VideoMaster[run ? "run_rewards" : "rewards"];
		switch (endpoint)
		{
		case "video/start":
			return With(Ok(), VideoStatus(p));
		case "video/info":
		case "video/run_watch_info":
			return With(With(Ok(), VideoStatus(p)), "rewards", rewards);
		}
		if (VideoViews(p, run) >= ToInt(VideoMaster[run ? "run_limit" : "limit"])) return Fail(1, "no more videos today");
		if (run) p.runVideoViews++; else p.videoViews++;
		foreach (Dictionary<string, object> r in (List<object>)rewards)
			AddPresent(p, r["item_id"], r["item_num"], "Video reward");
		Console.WriteLine("player {0} watched {1} video {2} (ad type {3}): {4} to the present box", p.id, run ? "run" : "menu",
			run ? p.runVideoViews : p.videoViews, Field(req, "ad_type"), string.Join(", ", ((List<object>)rewards).Cast<Dictionary<string, object>>().Select(r => r["item_id"] + " x" + r["item_num"])));
		return With(With(Ok(), VideoStatus(p)), "rewards", rewards, "records", p.presents.Cast<object>().ToList());
	}

	// Today's views of the Menu's video or the run's.
	static int VideoViews(Player p, bool run)
	{
		var day = DateTime.Now.AddHours(-6).Date;
		if (p.videoDay != day) { p.videoDay = day; p.videoViews = p.runVideoViews = 0; }
		return run ? p.runVideoViews : p.videoViews;
	}

	// The Menu video's state, as user/login_check and the video replies give it.
	static Dictionary<string, object> VideoStatus(Player p)
	{
		return With(new Dictionary<string, object>(), "video_ad_enable", 1, "video_ad_limit", Math.Max(0, ToInt(VideoMaster["limit"]) - VideoViews(p, false)),
			"video_ads_list", VideoMaster["ads_list"]);
	}

	// run/run_finish: the run's video is offered with extra rewards (run_rewards) when the run used the last bag.
	static Dictionary<string, object> RunVideo(Player p)
	{
		if (p.hp > 0 || VideoViews(p, true) >= ToInt(VideoMaster["run_limit"])) return new Dictionary<string, object>();
		return With(new Dictionary<string, object>(), "is_run_video", true, "is_extra_rewards", true, "video_ads_list", VideoMaster["ads_list"]);
	}
}
