// The start: does the Unity player's part. A Unity player loads the first scene, Title, from a scene file;
// the scene files are not in the project, so this program builds each scene the game loads from the scene's
// own components (a small table below) with blank placeholders where the scene file would hold UI objects
// and art, then runs frames at a fixed step, printing the game's log, scene changes and errors, and plays a
// small script of player actions. Usage: see Usage below and the README.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
	const string Usage =
@"usage: mono Player.exe [--until SCENE] [--time SECONDS] [--step SECONDS] [--wait-timeout SECONDS]
                       [--script FILE] [--do 'ACTION; ACTION; ...']
Runs the game from its first scene (Title). Stops when the script has ended (if given, and no --until),
when SCENE has been loaded, or after SECONDS of game time (default 600). Actions, one a line in FILE
(# starts a comment) or separated by ';' in --do:
  tap PATH [Type.Method]   tap the object (NGUI OnClick / uGUI Button); Type.Method = the handler the
                           scene file wires to that button, when the code does not wire it itself
  type PATH TEXT           type TEXT into the input field (UIInput / InputField) at PATH, or choose
                           the entry TEXT of the UIPopupList at PATH
  submit PATH              submit the input field at PATH
  drag PATH DX DY          drag the scroll view at PATH by DX,DY and let go
  touch [SECONDS]          touch the middle of the screen (also mouse button 0) and let go after SECONDS
                           (default: the next frame)
  key NAME [SECONDS]       press the key NAME (a KeyCode, e.g. Escape: Android's back key), let go likewise
  wait SECONDS             let SECONDS of game time pass
  wait scene NAME          until scene NAME is loaded
  wait object PATH         until an active object at PATH exists
  wait text TEXT           until an active label shows TEXT
  wait log TEXT            until a log line with TEXT is printed (counted from the previous action)
  show [PATH]              print the active label texts under PATH (default all), open dialogs and modals
  tree [PATH]              print the active objects under PATH with their components
PATH: an object name, or names joined by '/' matching the end of the object's path ('/' first: from a
root); the newest active match is used.";

	static float step = 1f / 30f, timeLimit = 600f, waitTimeout = 120f;
	static string untilScene;
	static readonly List<string> actions = new List<string>();
	static Tee tee;
	static int errors;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = new UTF8Encoding(false);
		tee = new Tee(Console.Out);
		Console.SetOut(tee);
		try { ParseArgs(args); }
		catch (Exception e) { Console.Error.WriteLine(e.Message); Console.Error.WriteLine(Usage); return 2; }

		Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) errors++; };
		EngineLoop.SceneBuilder = BuildScene;
		EngineLoop.PlaceholderFill = Fill;
		ShapePrefabs();
		SceneManager.LoadScene("Title");

		int result = Run();
		tee.Finish();
		Say(string.Format("end: scene {0}, {1:0.0} s game time, {2} frames, {3} errors", SceneManager.GetActiveScene().name, Time.time, Time.frameCount, errors));
		tee.Flush();
		return result;
	}

	static void ParseArgs(string[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			string a = args[i];
			Func<string> next = () => { if (++i >= args.Length) throw new ArgumentException(a + " needs a value"); return args[i]; };
			switch (a)
			{
				case "--until": untilScene = next(); break;
				case "--time": timeLimit = Num(next()); break;
				case "--step": step = Num(next()); break;
				case "--wait-timeout": waitTimeout = Num(next()); break;
				case "--script": actions.AddRange(File.ReadAllLines(next())); break;
				case "--do": actions.AddRange(next().Split(';')); break;
				case "-h": case "--help": throw new ArgumentException("");
				default: throw new ArgumentException("unknown argument " + a);
			}
		}
		actions.RemoveAll(s => s.Trim().Length == 0 || s.TrimStart().StartsWith("#"));
	}

	static float Num(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	// The Player's own lines (not seen by `wait log`).
	static void Say(string text) { tee.Own("[Player] " + text); }

	// ---------------- frame loop and script ----------------

	// Runs frames of `step` game seconds. While HTTP requests or other links (a peer-to-peer session) are
	// under way, or the game is paused (time scale 0: its countdowns run in real time), game time is held to
	// real time (so the game's timeouts mean what they say); otherwise frames run as fast as they can.
	static int Run()
	{
		var clock = Stopwatch.StartNew();
		int next = 0;
		Func<bool> waiting = null;
		float waitEnd = 0f;
		string waitText = null;
		while (true)
		{
			if (untilScene != null && SceneReady(untilScene)) { Say("reached scene " + untilScene); return 0; }
			bool settle = false;   // a frame passes after a wait ends, as a player's eye and hand would need
			if (waiting != null)
			{
				if (waiting()) { waiting = null; settle = true; }
				else if (Time.unscaledTime > waitEnd) { Say("FAILED: " + waitText + " (timed out)"); return 1; }
			}
			while (!settle && waiting == null && next < actions.Count)
			{
				string act = actions[next++].Trim();
				Say("> " + act);
				tee.Mark();
				try
				{
					waiting = Act(act);
				}
				catch (Exception e) { Say("FAILED: " + act + ": " + e.Message); return 1; }
				if (waiting != null)
				{
					waitText = act;
					waitEnd = Time.unscaledTime + waitTimeout;
					if (waiting()) { waiting = null; break; }
				}
				else break;   // one frame after each tap/type, as a player's hand would need
			}
			if (waiting == null && next >= actions.Count && actions.Count > 0 && untilScene == null) return 0;
			if (Time.unscaledTime >= timeLimit)
			{
				Say("time limit of " + timeLimit + " s reached" + (untilScene != null ? ", scene " + untilScene + " not reached" : ""));
				return untilScene != null || next < actions.Count || waiting != null ? 1 : 0;
			}
			double frameStart = clock.Elapsed.TotalSeconds;
			EngineLoop.Step(step);
			if (EngineLoop.PendingRequests > 0 || EngineLoop.OpenLinks > 0 || Time.timeScale == 0f)
			{
				double rest = frameStart + step - clock.Elapsed.TotalSeconds;
				if (rest > 0) System.Threading.Thread.Sleep((int)(rest * 1000) + 1);
			}
		}
	}

	static bool SceneReady(string name)
	{
		return string.Equals(SceneManager.GetActiveScene().name, name, StringComparison.OrdinalIgnoreCase) && !SceneLoader.isLoading;
	}

	// Does one action; returns the condition to wait for, or null.
	static Func<bool> Act(string act)
	{
		string[] w = act.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		string verb = w[0].ToLowerInvariant();
		string rest = act.Substring(w[0].Length).Trim();
		switch (verb)
		{
			case "tap":
			{
				// A last word like Type.Method names the handler; the path may hold spaces.
				string last = w[w.Length - 1];
				bool handler = w.Length > 2 && last.Contains(".") && !last.Contains("/");
				return Tap(handler ? rest.Substring(0, rest.LastIndexOf(' ')).Trim() : rest, handler ? last : null);
			}
			case "type":
			{
				// The path is the longest leading part naming an object; the rest is the text.
				for (int n = w.Length - 1; n >= 2; n--)
				{
					string path = string.Join(" ", w, 1, n - 1);
					var go = Find(path);
					if (go == null) continue;
					string text = string.Join(" ", w, n, w.Length - n);
					var input = Has<UIInput>(go);
					var popup = Has<UIPopupList>(go);
					if (input != null) input.value = text;
					else if (popup != null) popup.value = text;   // the popup list's entry chosen
					else SetInputField(go, text);
					Say("typed \"" + text + "\" into " + PathOf(go));
					return null;
				}
				throw new Exception("no input field found");
			}
			case "submit":
			{
				var go = Need(rest);
				var input = Has<UIInput>(go);
				if (input != null) input.Submit();
				else
				{
					var f = InputField(go);
					var ev = f.GetType().GetProperty("onEndEdit")?.GetValue(f, null);
					ev?.GetType().GetMethod("Invoke")?.Invoke(ev, new object[] { f.GetType().GetProperty("text").GetValue(f, null) });
				}
				return null;
			}
			case "drag":
			{
				var go = Need(string.Join(" ", w, 1, w.Length - 3));
				var sv = Has<UIScrollView>(go);
				if (sv == null) throw new Exception("no UIScrollView on " + PathOf(go));
				sv.MoveRelative(new Vector3(Num(w[w.Length - 2]), Num(w[w.Length - 1]), 0f));
				sv.Press(false);
				return null;
			}
			case "wait":
			{
				if (w.Length == 2 && float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float secs))
				{
					float until = Time.time + secs;
					return () => Time.time >= until;
				}
				string what = w.Length > 1 ? w[1].ToLowerInvariant() : "";
				string arg = w.Length > 2 ? act.Substring(act.IndexOf(w[1]) + w[1].Length).Trim() : "";
				switch (what)
				{
					case "scene": return () => SceneReady(arg);
					case "object": return () => Find(arg) != null;
					case "text": return () => Labels(null).Any(l => l.Value.Contains(arg));
					case "log": return () => tee.SeenSinceMark(arg);
				}
				throw new Exception("wait what?");
			}
			case "touch":
			case "key":
			{
				// Pressed now, seen from the next frame; let go after SECONDS of unscaled game time (a paused run's
				// clock stands still) and at least one frame; the action ends once the frame of the release has run.
				bool key = verb == "key";
				var code = key ? (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true) : KeyCode.None;
				float until = Time.unscaledTime + (w.Length > (key ? 2 : 1) ? Num(w[w.Length - 1]) : 0f);
				if (key) Input.PressKey(code); else Input.PressTouch(new Vector2(Screen.width / 2, Screen.height / 2));
				int pressed = Time.frameCount, released = -1;
				return () =>
				{
					if (released >= 0) return Time.frameCount >= released;
					if (Time.frameCount <= pressed || Time.unscaledTime < until) return false;
					if (key) Input.ReleaseKey(code); else Input.ReleaseTouch();
					released = Time.frameCount + 1;
					return false;
				};
			}
			case "show": Show(rest.Length > 0 ? Need(rest) : null); return null;
			case "tree":
				foreach (var go in rest.Length > 0 ? new[] { Need(rest) } : Roots()) Tree(go, 1);
				return null;
		}
		throw new Exception("unknown action");
	}

	static Func<bool> Tap(string path, string handler)
	{
		var go = Find(path) ?? (handler != null ? MakeAt(path) : null);
		if (go == null) throw new Exception("no active object " + path);
		if (handler != null) Wire(go, handler);
		var button = Has<UnityEngine.UI.Button>(go);
		if (button != null) button.onClick.Invoke();
		else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Say("tapped " + PathOf(go));
		return null;
	}

	// The component if the object has it (GetComponent would add it to a placeholder).
	static T Has<T>(GameObject go) where T : Component { return go.GetComponents<T>().FirstOrDefault(); }

	static void SetInputField(GameObject go, string text)
	{
		var f = InputField(go);
		f.GetType().GetProperty("text").SetValue(f, text, null);
	}

	static Component InputField(GameObject go)
	{
		var f = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == "InputField");
		if (f == null) throw new Exception("no UIInput or InputField on " + PathOf(go));
		return f;
	}

	// ---------------- finding and printing objects ----------------

	static IEnumerable<GameObject> Roots() { return EngineLoop.AllObjects.Where(g => g.transform.parent == null && g.activeInHierarchy); }

	static string PathOf(GameObject go)
	{
		var parts = new List<string>();
		for (var t = go.transform; t != null; t = t.parent) parts.Add(t.name);
		parts.Reverse();
		return string.Join("/", parts);
	}

	static GameObject Find(string path)
	{
		bool anchored = path.StartsWith("/");
		path = path.TrimStart('/');
		GameObject found = null;
		foreach (var g in EngineLoop.AllObjects)
		{
			if (!g.activeInHierarchy) continue;
			string p = PathOf(g);
			if (p == path || !anchored && p.EndsWith("/" + path)) found = g;
		}
		return found;
	}

	static GameObject Need(string path)
	{
		var go = Find(path);
		if (go == null) throw new Exception("no active object " + path);
		return go;
	}

	// An object the scene file would hold but no code has touched yet: made below the nearest placeholder.
	static GameObject MakeAt(string path)
	{
		var parts = path.Trim('/').Split('/');
		for (int n = parts.Length - 1; n >= 1; n--)
		{
			var parent = Find((path.StartsWith("/") ? "/" : "") + string.Join("/", parts, 0, n));
			if (parent != null && EngineLoop.IsPlaceholder(parent))
				return parent.transform.Find(string.Join("/", parts, n, parts.Length - n)).gameObject;
		}
		return null;
	}

	// Active label texts (NGUI UILabel, uGUI Text) and sprite numbers (SpriteNumber) under `root` (all scenes when null): path -> text.
	static List<KeyValuePair<string, string>> Labels(GameObject root)
	{
		var list = new List<KeyValuePair<string, string>>();
		foreach (var go in root != null ? new[] { root } : Roots().ToArray())
		{
			foreach (var l in go.GetComponentsInChildren<UILabel>())
				if (l.enabled && !string.IsNullOrEmpty(l.text)) list.Add(new KeyValuePair<string, string>(PathOf(l.gameObject), l.text));
			foreach (var t in go.GetComponentsInChildren<UnityEngine.UI.Text>())
				if (t.enabled && !string.IsNullOrEmpty(t.text)) list.Add(new KeyValuePair<string, string>(PathOf(t.gameObject), t.text));
			foreach (var n in go.GetComponentsInChildren<SpriteNumber>())
				if (n.enabled) list.Add(new KeyValuePair<string, string>(PathOf(n.gameObject), n.number.ToString()));
		}
		return list;
	}

	static void Show(GameObject root)
	{
		Say("shows (scene " + SceneManager.GetActiveScene().name + "):");
		foreach (var l in Labels(root)) tee.Own("    " + l.Key + ": " + Quote(l.Value));
		var all = EngineLoop.AllObjects.Where(g => g.activeInHierarchy).ToList();
		foreach (var d in all.Where(g => g.name == "DialogChild"))
			tee.Own("    dialog " + PathOf(d) + " [" + Comps(d) + "]");
		foreach (var m in all.Where(g => g.transform.parent == null && (g.name.Contains("Modal") || g.GetComponents<MonoBehaviour>().Any(IsModal))))
			if (!SceneObject(m)) tee.Own("    modal " + PathOf(m) + " [" + Comps(m) + "]");
	}

	static bool SceneObject(GameObject go) { return built.Contains(go); }

	static bool IsModal(MonoBehaviour b)
	{
		for (var t = b.GetType(); t != null; t = t.BaseType) if (t.Name.StartsWith("ModalBase")) return true;
		return false;
	}

	static string Quote(string s) { return "\"" + s.Replace("\n", "\\n") + "\""; }

	static string Comps(GameObject go)
	{
		return string.Join(" ", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
	}

	static void Tree(GameObject go, int depth)
	{
		string comps = Comps(go);
		tee.Own(new string(' ', depth * 2) + go.name + (comps.Length > 0 ? " [" + comps + "]" : ""));
		foreach (Transform ch in go.transform) if (ch.gameObject.activeSelf) Tree(ch.gameObject, depth + 1);
	}

	// ---------------- scenes ----------------

	// What each scene file holds, as far as the game's code needs it. One object a line:
	//   [!]PATH [: Component [name=value ...] ... #Tag] [=> Type.Method]
	// '!' = inactive; components by type name, each followed by settings of its fields or properties ('-' before
	// a type name: the object does not hold that component, so GetComponent finds none); '#' the
	// object's tag; '=>' wires the object's UIButton click to a method of the
	// scene's component of that type (as the scene file's inspector does). Objects are built in order,
	// each component's Awake running as it is added, so UI goes before the controllers that look it up.
	// Every scene also gets the scene-placed singletons of `Common`, except one loaded additively; the scenes
	// whose code opens uGUI modals hold their controller, `Modals` (its back key leaves other scenes for the Menu).
	const string UI = "UI Root : UIRoot\nUI Root/Camera/Anchor/PanelMain\n";
	const string Modals = "ModalController : Modal.ModalController\n";
	const string Common = @"
APIProxy : GalmeNo.APIProxy
ErrorModalController : GalmeNo.ErrorModalController
TemporayParameterController : TemporayParameterController
";

	static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
	{
		["Title"] = @"
UI Root : UIRoot
UI Root/Camera/PanelMain/Texture : UITexture
!UI Root/PanelError/TitleErrorDialog
GameData : GameData #GameData
TitleSceneController : TitleSceneController TitleSceneQuit
" + Modals,
		["LanguageSelect"] = UI + @"
UI Root/Camera/Anchor/PanelMain/LanguageSelect : LanguageSelect
",
		["UserRegist"] = UI + @"
UI Root/Camera/Anchor/PanelMain/Sprite
UI Root/Camera/Anchor/PanelMain/Kiyaku/BG/2D Sprite/ScrollView : UIPanel UIScrollView ScrollViewController
UI Root/Camera/Anchor/PanelMain/Kiyaku/BG/2D Sprite/ScrollView/LabelBody : UILabel
UI Root/Camera/Anchor/PanelMain/Kiyaku/BG/ButtonAgree : UIButton => UserRegistController.OnClickAgree
UI Root/Camera/Anchor/PanelMain/Regist/BG/2D Sprite/InputName : UIInput
UI Root/Camera/Anchor/PanelMain/Regist/BG/NgWordAlert : UILabel
UI Root/Camera/Anchor/PanelMain/Regist/BG/ButtonOk : UIButton => UserRegistController.OnSubmitRegist
UserRegistController : UserRegistController
UI Root : UserRegistSceneQuit
",
		["Tutorial"] = UI + @"
RunUICamera : Camera
RunUICamera/PauseButton : PauseButtonController
RunUICamera/ButtonSkip : UIButton => SkipController.OnClickSkipToMenu
SubCamera : Rigidbody2D bodyType=Kinematic CameraController #SubCamera
SubCamera/BackgroundSprite
AreaSettings : AreaSettings
TutorialController/loadingUI : Loading
TutorialController : TutorialRunSceneController TutorialController GoToMenu SkipController
",
		["Download"] = UI + @"
AtlasSettings : DownloadAtlasSettings
DownloadSceneController : DownloadSceneController
",
		["Menu"] = UI + @"
UI Root/Camera/Anchor/PanelMenu/PanelTop
UI Root/Camera/Anchor/PanelMenu/PanelLeft/ButtonNext
UI Root/Camera/Anchor/PanelMenu/PanelLeft/ButtonRunSolo
UI Root/Camera/Anchor/PanelMenu/PanelLeft/ButtonRunVS/BG_Open
UI Root/Camera/Anchor/PanelMenu/PanelLeft/ButtonRunVS/BG_Close
UI Root/Camera/Anchor/PanelMenu/PanelLeft/ViewFriend/InputSearch : UIInput
UI Root/Camera/Anchor/PanelMenu/PanelRight
UI Root/Camera/Anchor/PanelMenu/PanelRight/ViewItem/GridItem/Item4001/Toggle : UIToggle
UI Root/Camera/Anchor/PanelMenu/ViewCharacter
!UI Root/Camera/Anchor/PanelMenu/PanelTop/StatusLevel/BonusLabel : WeekdayBonusLabel
!UI Root/Camera/Anchor/PanelMenu/PanelTop/StatusLevel/BonusLabel/blinkLabel : UILabel
UI Root/Camera/Anchor/PanelMenu/DebugLink : UIButton => MenuController.OnClickDebug
MenuController : MenuSceneController MenuController TransitionManager ShopApiController
UI Root : MenuSceneQuit
" + Modals,
		["Game"] = UI + @"
RunUICamera : Camera
RunUICamera/PauseButton : PauseButtonController
SubCamera : Rigidbody2D bodyType=Kinematic CameraController #SubCamera
SubCamera/BackgroundSprite
AreaSettings : AreaSettings
SetBonusPoint : SetBonusPoint
SupporterScorePoint : SupporterScorePoint
RunSceneController/loadingUI : Loading
RunSceneController : RunSceneController AdultRunController SupporterRunController
",
		// Online battle
		["Session"] = UI + @"
UI Root/Camera/Anchor/PanelMain/LoginPanel
UI Root/Camera/Anchor/PanelMain/Tutorial : FirstBattleTutorial
SessionController : SessionController
SessionSceneController : SessionSceneController
UI Root : SessionSceneQuit
",
		["PreBattle"] = UI + @"
PreBattleSceneController : PreBattleSceneController challengePlayerYou=1P/You,2P/You,3P/You,4P/You challengePlayerOff=1P/Off,2P/Off,3P/Off,4P/Off challengePlayerOn=1P/On,2P/On,3P/On,4P/On challengePlayerOk=1P/Ok,2P/Ok,3P/Ok,4P/Ok missionList=Mission1,Mission2,Mission3
UI Root : PreBattleSceneQuit
",
		["Battle"] = UI + @"
RunUICamera : Camera
RunUICamera/FireGauge/unrivalModeSprite : SpriteRenderer sprite=""UnrivalMode""
RunUICamera/FireGauge : GaugeController BattleFireGaugeController
RunUICamera/playerGauge_1p
RunUICamera/playerGauge_2p
RunUICamera/playerGauge_3p
RunUICamera/playerGauge_4p
RunUICamera/name1p : UILabel
RunUICamera/name2p : UILabel
RunUICamera/name3p : UILabel
RunUICamera/name4p : UILabel
RunUICamera/CosplayIcon_1
RunUICamera/CosplayIcon_2
RunUICamera/CosplayIcon_3
RunUICamera/CosplayIcon_4
SubCamera : Rigidbody2D bodyType=Kinematic BattleCameraController #SubCamera
ExiterTrigger : ObjectFollower #ExiterTrigger
CreaterTrigger : ObjectFollower #CreaterTrigger
SweetsFactory : SweetsFactory
BananaFactory : BananaFactory
AreaSettings : BattleAreaSettings
BG
BattleSceneController : BattleSceneController speedList=[10,11,12]
UI Root : BattleSceneQuit
",
		// Garapon: the battle's total result (found by its name), then the garapon whose clips (art) send the events the code waits for
		["BattleResult"] = UI + @"
UI Root/Camera/Anchor/PanelMain/ResultDialog
GaraponController : GaraponController
UI Root/Camera/Anchor/PanelMain/ResultDialog/BattleTotalResult : BattleTotalResult
UI Root/Camera/GaraponCamera/Garapon/GaraponResultPanel : UIPanel GaraponResultScript
UI Root/Camera/GaraponCamera/Garapon/tama : UISprite Animator TamaScript
UI Root/Camera/GaraponCamera/Garapon/GaraponMain : UISprite Animator clipLoops=true clipEvents=tamaOut@0.5,tamaEndCheak@1 GaraponMainScript
UI Root/Camera/GaraponCamera/Garapon/garapon_stamp_bg : Animator clipEvents=endAnimation@1 GaraponStampScript
UI Root/Camera/GaraponCamera/Garapon : GaraponScript
",
		["Gacha"] = UI + Modals + "GachaController : GachaController GachaApiController\n",
		// The canvases MarathonController instantiates are prefabs (kept under an inactive holder); the back button to the Menu
		["Marathon"] = UI + @"
Canvas/ButtonBack : SceneChanger
!Prefabs
Prefabs/canvasMainTitle : MarathonMainTitle
Prefabs/canvasMainRanking : MarathonMainRanking
Prefabs/canvasMainRanking/buttonRanking : ButtonModalOpen modal=ModalMarathonRanking
Prefabs/canvasMainRanking/buttonReward : ButtonModalOpen modal=ModalMarathonReward
Prefabs/canvasCosplayRecommend : MarathonCosplayRecommend
Prefabs/canvasStartRun : MarathonStartRun
MarathonController : MarathonController ShopApiController
" + Modals,
		// The UFO event's scene: the panel (GalaxySceneController finds it as "PanelMain") with its digit counters; the back button to the Menu
		["EventUfo"] = UI + @"
Canvas/ButtonBack : SceneChanger
UI Root/Camera/Anchor/PanelMain/Left/All/Record : -ResultController
UI Root/Camera/Anchor/PanelMain/Left/All/Record/RecordPoint : SpriteCountNumber numberSprite=10
UI Root/Camera/Anchor/PanelMain/Left/One : -ResultController
UI Root/Camera/Anchor/PanelMain/Left/One/RecordPoint : SpriteCountNumber numberSprite=10
UI Root/Camera/Anchor/PanelMain : GalaxyPanelMain
GalaxySceneController : GalaxySceneController
" + Modals,
		["Tapjoy"] = "TapjoyUnity : TapjoyUnity.TapjoyComponent\n",   // the offer wall SDK's scene
	};

	// What a prefab file holds where the code finds its objects by name from elsewhere (GameObject.Find),
	// which a placeholder cannot make on demand, or needs a component's Awake or a setting (name=value
	// after the component; N blank assets for an array; '=>' a button wired to the prefab's own component). Resources
	// path -> lines as in Scenes, relative to the prefab.
	const string ShopModal = " : Modal.ModalItemShopParent itemShopBase=\"ModalItemShop\" shopType=";   // the shop modals' root
	static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string>
	{
		["Prefabs/Dialog/UserRegist/Confirm"] = "BG/2D Sprite/LabelInputName : UILabel",
		["Prefabs/Dialog/Bonus"] = "BonusImage : UISprite\nComment : UILabel",
		["Player/Placeholder/TutorialRunSceneController.poolContainerPrefabs"] = ": PoolContainer",
		["Player/Placeholder/RunSceneController.poolContainerPrefabs"] = ": PoolContainer",
		["Player/Placeholder/TutorialRunSceneController.groundGeneratorPrefabs"] = ": GroundController maxGroups=3 filePrefix=Tutorial",
		["Player/Placeholder/RunSceneController.groundGeneratorPrefabs"] = ": GroundController maxGroups=3",
		["Prefabs/Dialog/RunDialog/Result"] = string.Join("\n", new[] { "RecordPoint", "list1/ScorePoint", "list2/RankBonusRate", "list2/RankBonusPoint",
			"list3/ExpAmount", "list3/PlusExpAmount", "list4/MedalAmount", "list4/PlusMedalAmount" }.Select(n => n + " : SpriteCountNumber numberSprite=10"))
			+ "\nMaxRecordPoint : SpriteNumber numberSprite=10\n : ResultController",
		// Shops
		["Prefabs/Dialog/Gold/GoldShop"] = " : GoldShop",
		["Prefabs/Dialog/Gold/GoldShortage"] = " : GoldShortage",
		["Prefabs/Dialog/Medal/MedalShop"] = " : MedalShop",
		["Prefabs/Dialog/Bag/BagShop"] = " : BagShop",
		["Prefabs/Dialog/Bag/BagShortage"] = " : BagShortage\nbutton2 => BagShortage.OnClickButton2",
		// Gacha dialog and its uGUI modals
		["Prefabs/Dialog/Gacha/LocalizeGacha"] = " : GachaApiController L10nGachaController\nButtonCoinOnce : PartsButtonGachaCoin gachaTypeExec=Once\nButtonMedalOnce : PartsButtonGachaMedal gachaTypeExec=Once"
			+ "\n : DialogBase\nButtonClose => DialogBase.CloseWindow\nHeader : HeaderMenuCurrency"   // a DialogBase, as every dialog DialogController opens, its close button and the uGUI shop's header
			+ "\nButtonDetail : ButtonModalOpen modal=ModalGachaDetail"   // the prize list
			+ "\nButtonAdVideo : ButtonModalOpen modal=ModalBonusAdVideo AdVideoButtonController",   // the video bonus and its badge
		["Prefab/ModalGachaConfirmCoin"] = " : Modal.ModalGachaConfirmCoin\nImageBackground/ButtonClose : ButtonModalClose",
		["Prefab/ModalGachaConfirmMedal"] = " : Modal.ModalGachaConfirmMedal\nImageBackground/ButtonClose : ButtonModalClose",
		["Prefab/ModalGachaAni"] = "!uwTweenAlphaFinishedNormal : Image ELSARIA.UWTweenAlpha\n!uwTweenAlphaFinishedRare : Image ELSARIA.UWTweenAlpha\n : Modal.ModalGachaAni",
		["Prefab/ModalGachaResult"] = " : Modal.ModalGachaResult\nresultOnce : Parts.PartsGachaResultOnce\nresultMany : Parts.PartsGachaResultMany\nbuttonOk : ButtonModalCloseAll",
		["Prefab/ModalItemShortage"] = " : Modal.ModalItemShortage\nbuttonClose : ButtonModalClose",
		// The uGUI shop (the shortage's OK): each shop modal instantiates the shared shop (its lists with their
		// item buttons, tabs and close), then the purchase's age check, confirm and completion; the error modals
		["Prefab/ModalItemShopCoin"] = ShopModal + "Coin",
		["Prefab/ModalItemShopMedal"] = ShopModal + "Medal",
		["Prefab/ModalItemShopBag"] = ShopModal + "Bag",
		["Prefab/ModalItemShopSet"] = ShopModal + "Set",
		["Prefab/ModalItemShopCoinWithTab"] = ShopModal + "Coin isTab=true",
		["Prefab/ModalItemShopMedalWithTab"] = ShopModal + "Medal isTab=true",
		["Prefab/ModalItemShopBagWithTab"] = ShopModal + "Bag isTab=true",
		["Prefab/ModalItemShopSetWithTab"] = ShopModal + "Set isTab=true",
		["Player/Placeholder/ModalItemShop"] = " : Modal.ModalItemShop\nbuttonClose : ButtonModalClose\n!shopSet : Modal.ModalItemShopSet\n!shopCoinPlus\n!shopSaleSet"
			+ string.Concat(new[] { "Coin", "Medal", "Bag" }.Select(n => "\nshop" + n + " : Modal.ModalItemShop" + n + " buttons=Button1,Button2"))
			+ string.Concat(new[] { "Coin", "Medal", "Bag", "Set" }.Select((n, i) => "\nchanger" + n + " : ButtonTab isModal=true tabNo=Tab" + (i + 1) + " ButtonStateImageChanger")),
		["Prefab/ModalItemAgeVerification"] = " : Modal.ModalItemAgeVerification\nbuttonClose : ButtonModalClose",
		["Prefab/ModalItemBuyConfirm"] = " : Modal.ModalItemBuyConfirm\nbuttonClose : ButtonModalClose\n!purchaseTransactionBack",
		["Prefab/ModalItemBuyComplete"] = " : Modal.ModalItemBuyComplete\nbuttonClose : ButtonModalClose",
		["Prefab/ErrorModalDefault"] = " : GalmeNo.ErrorCanvas\nModal/Inner/Text : Text\nModal/Inner/ButtonClose : GalmeNo.ErrorCloseButton",
		["Prefab/ErrorModalAPI"] = " : GalmeNo.ErrorCanvas\nModal/Inner/ErrorCode : Text\nModal/Inner/ButtonRetry : GalmeNo.ErrorCloseButton",
		// The prize list (its rows copies of the list's row template) and its rates, the gacha's video bonus
		["Prefab/ModalGachaDetail"] = "resultList/row : PartGachaDetailListIn\nresultList : InfiniteScroll.InfiniteScroll itemBase=row\n : Modal.ModalGachaDetail"
			+ "\nbuttonRate : ButtonModalOpen modal=ModalGachaRate\nbuttonClose : ButtonModalClose",
		["Prefab/ModalGachaRate"] = " : Modal.ModalGachaRate\nbuttonClose : ButtonModalClose",
		["Prefab/ModalBonusAdVideo"] = " : Modal.ModalBonusAdVideo\nbuttonClose : ButtonModalClose",
		["Prefab/ModalBonusAdVideoError"] = " : Modal.ModalBonusAdVideoError\nbuttonOk : ButtonModalClose",
		["Prefab/ModalBonusAdVideoResult"] = " : Modal.ModalBonusAdVideoResult\nbuttonOk : ButtonModalClose",
		["Player/Placeholder/ModalBonusAdVideo.prefabReward"] = " : BonusReward",
		["Player/Placeholder/ModalBonusAdVideoResult.prefabReward"] = " : BonusReward",
		["Prefabs/Dialog/InBox/Present"] = " : InBoxPresent",
		["Player/Placeholder/InBoxPresent.presentListPrefab"] = "!Label3\n!Label4",   // the notes a card's or an adult's row turns on
		["Prefabs/Dialog/Rename"] = " : Rename\nBG/2D Sprite/InputName : UIInput\nBG/NgWordAlert : UILabel",
		["Prefabs/Dialog/RenameConfirm"] = " : RenameConfirm\nBG/2D Sprite/LabelInputName : UILabel",
		["Prefabs/Dialog/Option/Option"] = " : Option",
		["Prefabs/Dialog/Option/Configuration"] = " : Configuration",
		["Prefabs/Dialog/Option/Cacheclear"] = " : CacheClear",
		["Prefabs/Dialog/InBox/Friend"] = " : InBoxFriend",
		["Prefabs/Dialog/FriendList/FriendSearchResult"] = " : FriendSearchResult",
		["Prefabs/Dialog/FriendList/FriendInfoDetail"] = " : FriendInfoDetail",
		["Player/Placeholder/FriendInfo.prefabFriend"] = " : FriendList",
		["Prefabs/Dialog/Cosplay/CosplayBox"] = ": CosplayBox",
		["Prefabs/Dialog/DailyMission/DailyMission"] = ": DailyMission",
		// The league's rewards by rank and its classes, the daily missions' next-mission notice
		["Prefabs/Dialog/Ranking/RankingReward"] = " : RankingReward",
		["Player/Placeholder/RankingReward.prefabRankingReward"] = " : RewardsList",
		["Prefabs/Dialog/Ranking/RankingClass"] = " : RankingClass\n!BG/ScrollView/ClassBGAfter\n!BG/ScrollView/ClassComingSoon",
		["Prefabs/Dialog/DailyMission/DailyNextMission"] = " : DailyNextMission",
		["Player/Placeholder/DailyNextMission.missionSheetPrefab"] = " : DailyMissionSheet",
		// Online battle
		["Player/Placeholder/BattleSceneController.poolContainerPrefabs"] = ": PoolContainer",
		["Player/Placeholder/BattleSceneController.groundGeneratorPrefabs"] = @": BattleGroundController firstGroupSettings={""groups"":[{""prefabs"":""Ground"",""weight"":1}]} settings=[{""missionTypeID"":20,""groups"":[{""prefabs"":""Ground"",""weight"":1,""required"":true}],""requiredCount"":1}]",
		["Prefabs/Battle/PlayerTag"] = " : TagController tags=5",
		["Prefabs/Battle/CameraRtag"] = " : TagController cameraRMode=true tags=5",
		["Prefabs/Battle/CameraLtag"] = " : TagController cameraLMode=true tags=5",
		["Prefabs/Battle/BattleStartAni"] = string.Join("\n", new[] { "shoubWindow", "num1", "num2", "num3", "startImg", "starSet" }.Select(n => n + " : UIWidget")),
		["Prefabs/Dialog/Battle/Garapon/GaraponMore"] = " : GaraponMore\nBG/Label : UILabel\nButton => GaraponMore.OnClickButton",   // draws left from an earlier battle
		["Prefabs/Dialog/Battle/BattlePartResult"] = " : BattlePartResult PlayersRanking=Rank1,Rank2,Rank3,Rank4",
		["Prefabs/Dialog/Session/HostMatching"] = " : HostMatching runnerList=SessionUserList1,SessionUserList2,SessionUserList3,SessionUserList4",
		// Notices, login bonus variants, starter set
		["Prefabs/Dialog/Option/InfoCutin"] = "WebView : WebViewController url=webview/notice\n : InfoCutin",
		["Prefabs/Dialog/Option/Info"] = "WebView : WebViewController url=webview/notice\n : Info",
		["Prefabs/Dialog/ComebackReward"] = "WebView : WebViewController url=webview/comeback\n : ComebackReward",
		["Prefabs/Dialog/NewcomerBonus"] = " : NewcomerBonus",
		["Prefabs/Dialog/Session/BattleBonus"] = " : BattleBonus",
		["Prefabs/Dialog/Set/SetShop"] = " : SetShop",
		["Prefabs/Dialog/Set/SetBuyConfirm"] = " : SetBuyConfirm",
		["Prefabs/Dialog/Set/SetBuyComplete"] = " : SetBuyComplete",
		// Video rewards, sharing a result
		["Prefabs/Dialog/Ad/VideoAds"] = " : VideoAds",
		["Prefabs/Dialog/Ad/VideoAdsError"] = " : VideoAdsError",
		["Prefabs/Dialog/Ad/VideoAdsResult"] = " : VideoAdsResult",
		["Prefabs/Dialog/RunDialog/VideoAds"] = " : RunVideoAds",
		["Prefabs/Dialog/RunDialog/VideoAdsResult"] = " : RunVideoAdsResult",
		["Prefabs/Dialog/RunDialog/ResultShare"] = " : ResultShareController",
		// Bargain: the top (opened by path alone), the draw's confirm (found as its abstract base), the
		// draw's animation with the button it hides by name, and the friend list's search row, where the
		// search goes while the bargain's gauge has the search box's place
		["Prefabs/Dialog/Bargain/BargainTop"] = " : BargainTop",
		["Prefabs/Dialog/Bargain/BargainConfirm"] = " : BargainConfirm",
		["Prefabs/Dialog/Bargain/BargainAnimationContent"] = "TouchButton",
		["Player/Placeholder/FriendInfo.prefabSearch"] = "InputSearch : UIInput",
		// Options' dialogs and the legal page, language change, data migration, debug menus
		["Prefabs/Dialog/Option/Help"] = " : Help",
		["Prefabs/Dialog/Option/Log"] = " : Log\n" + string.Join("\n", new[] { "List/List1/MileageInteger", "List/List1/MileageDecimal", "List/List3/PlayCount",
			"List/List4/MedalAmount", "Record/RecordPoint", "List/List5/BattleCount" }.Select(n => n + " : SpriteNumber numberSprite=10")),
		["Prefabs/Dialog/Option/Buy"] = " : Buy",
		["Prefabs/Dialog/Houritu"] = " : Houritu",
		["Prefabs/Dialog/Option/SelectTutorial"] = " : SelectTutorial",
		["Prefabs/Dialog/Option/LanguageSelect"] = " : LanguageOptionSelect",
		["Prefabs/Dialog/Option/LanguageSelectConfirm"] = " : LanguageSelectOptionConfirm",
		["Prefabs/Dialog/Option/DataMigration/DataMigrationTop"] = " : DataMigrationTop",
		["Prefabs/Dialog/Option/DataMigration/DataMigrationOutput"] = " : DataMigrationOutput",
		["Prefabs/Dialog/Option/DataMigration/DataMigrationInput"] = " : DataMigrationInput\nBG/inner/Code/Input : UIInput",
		["Prefabs/Dialog/Option/DataMigration/DataMigrationResult"] = " : DataMigrationResult",
		["Prefabs/Dialog/Option/DataMigration/DataMigrationFalse"] = " : DataMigrationFalse",
		["Prefabs/Dialog/Option/DataMigration/DataMigrationError"] = " : DataMigrationError",
		["Prefabs/Dialog/Debug/Debug"] = " : DebugController",
		["Prefabs/Dialog/Debug/Debug2"] = " : Debug2Controller" + string.Concat(new[] { "Score", "Cosplay", "Supporter", "BargainPoint", "UserRank" }.Select(n => "\n" + n + "/Input : UIInput")),
		["Prefabs/Dialog/Debug/Debug3"] = " : Debug3Controller" + string.Concat(new[] { "Adult", "RenameUuid", "AddAllCosplay", "AddAllSupporter", "AddAllAdult", "LastAppVersion" }.Select(n => "\n" + n + "/Input : UIInput")),
		["Prefabs/Dialog/Debug/Debug4"] = " : Debug4Controller" + string.Concat(new[] { "GalaxyPointSelf", "GalaxyPointAll", "MarathonUpdateDistance", "MarathonUpdateRanking" }.Select(n => "\n" + n + "/Input : UIInput")),
		// Marathon, event and daily missions, league results
		["Prefab/NGUI/MenuMarathon"] = " : MenuMarathon",
		["Prefab/ModalMarathonRanking"] = string.Concat(new[] { "rankingRanker", "rankingRankerFriend" }.Select(n => n + "/rankingNo : MarathonRankingNo singleDigitList=10 dubleDigitList=10\n"
			+ n + "/rankingLevel : MarathonRankingLevel numbers=10\n" + n + " : Marathon" + char.ToUpper(n[0]) + n.Substring(1) + "\n")) + " : ModalMarathonRanking\nbuttonClose : ButtonModalClose",
		["Prefab/ModalMarathonReward"] = " : ModalMarathonReward\nbuttonClose : ButtonModalClose",
		["Prefabs/Dialog/RunDialog/MarathonResult"] = " : MarathonResult",
		["Prefabs/Dialog/RunDialog/MarathonDailyChallenge"] = " : MarathonDailyChallenge",
		["Prefabs/Dialog/EventMission/EventMissionTop2"] = " : EventMissionTop2",
		["Prefabs/Dialog/RunDialog/EventMissionClear"] = " : EventMissionClearController\nmissionListExtraLabel/missioinCharaYard : MissionCharacterYard mChar=1",
		["Prefabs/Dialog/RunDialog/EventMissionScore"] = " : EventMissionScoreController",
		["Prefabs/Dialog/RunDialog/DailyMissionClear"] = string.Join("\n", new[] { "recordPoint1", "recordPoint2", "recordPoint2Decimal" }.Select(n => n + " : SpriteNumber numberSprite=10"))
			+ "\n : DailyMissionClearController",
		["Player/Placeholder/EventMissionTop2.characterTabBasePrefab"] = " : CharacterTabNormal\nmissioinCharaYard : MissionCharacterYard mChar=1",
		["Player/Placeholder/EventMissionClearController.missionCategoryPrefab"] = " : EventMissionCategoryList mChar=1",
		["Player/Placeholder/EventMissionClearController.missionListPrefab"] = " : EventMissionList mSheet=3 mChar=1",
		["Player/Placeholder/EventMissionClearController.missionListExtraPrefab"] = " : EventMissionListExtra\nmissioinCharaYard : MissionCharacterYard mChar=1",
		["Player/Placeholder/CharacterTabExtra.missionListExtraPrefab"] = " : EventMissionListExtra\nmissioinCharaYard : MissionCharacterYard mChar=1",
		["Prefabs/Dialog/RunDialog/RankingUp"] = " : RankingUpController",
		// A run's rank-up: its values, the level's fade whose end turns the flash, close and the three shares
		["Prefabs/Dialog/RunDialog/RankUp"] = string.Join("\n", new[] { "Reward/list1/medalAmount", "Reward/list3/rankBonus", "level/levelNum" }.Select(n => n + " : SpriteNumber numberSprite=10"))
			+ "\nlevel : TweenAlpha\n!level/flash\n : RankUpController" + string.Concat(Enumerable.Range(1, 4).Select(i => "\nButton" + i + " => RankUpController.OnClickButton" + i)),
		["Prefabs/SceneLoadAnimation/Character0"] = " : ELSARIA.UWSpriteAnimation sprites=1",
		["Prefabs/SceneLoadAnimation/Character1"] = " : ELSARIA.UWSpriteAnimation sprites=1",
		["Prefabs/SceneLoadAnimation/Character2"] = " : ELSARIA.UWSpriteAnimation sprites=1",
		["Prefabs/SceneLoadAnimation/Character3"] = " : ELSARIA.UWSpriteAnimation sprites=1",
		["Prefabs/SceneLoadAnimation/Character4"] = " : ELSARIA.UWSpriteAnimation sprites=1",
		// The UFO event: its help (also the marathon's), the points help, the run's UFO results
		["Prefab/ModalTutorial"] = " : Modal.ModalTutorial",
		["Prefabs/Dialog/EventUfo/HowToUfoPoint"] = " : GalaxyHowToUfoPoint",
		["Prefabs/Dialog/RunDialog/ResultUfoPoint1"] = string.Join("\n", new[] { "RecordPoint", "list2/ScorePoint", "list3/ScorePoint", "list4/ScorePoint" }.Select(n => n + " : SpriteCountNumber numberSprite=10"))
			+ "\n : GalaxyRunResult -ResultController",
		["Prefabs/Dialog/RunDialog/ResultUfoPointOne"] = " : GalaxyRewardSelfClear",
		// Supporters' level-up, the mutate revive, yell seats
		["Prefabs/Dialog/Medal/MedalShortage"] = " : MedalShortage",
		["Prefabs/Dialog/Mutate/MutateMode"] = " : MutateModeController",
		["Prefabs/Dialog/Yell/ReleaseResult"] = " : YellReleaseResult",
		["Prefabs/Dialog/Mutate/MutateDetail"] = " : MutateDetail",
		["Prefabs/Dialog/Session/Tutorial"] = "tap : BattleTutorialTap TutorialPanels=Tutorial1,Tutorial2,Tutorial3,Tutorial4,Tutorial5\n : BattleTutorialController",
		["Prefabs/Dialog/Quit"] = " : Quit",   // the back key's quit dialog
		// The error dialogs of a refused request (RequestError)
		["Prefabs/Dialog/Error/ApiFailed"] = " : ErrorApiFaild",
		["Prefabs/Dialog/Error/TimeOut"] = " : ErrorTimeOut",
		["Prefabs/Dialog/Error/Exit"] = " : ErrorExit",
		["Prefabs/Dialog/Error/Api/Maintenance"] = " : Maintenance",
		["Prefabs/Dialog/Error/Api/VersionUp"] = " : VersionUp",
		["Prefabs/Dialog/Error/Api/MasterVersionUp"] = " : MasterVersionUp",
		["Prefabs/Dialog/Error/Api/AccountBanned"] = " : AccountBanned",
	};

	// Missing prefabs load as placeholders (kept by Resources); this gives them the objects above.
	static void ShapePrefabs()
	{
		foreach (var p in Prefabs)
		{
			var prefab = Resources.Load<GameObject>(p.Key);
			foreach (string raw in p.Value.Split('\n'))
			{
				int arrow = raw.IndexOf("=>");
				string line = arrow >= 0 ? raw.Substring(0, arrow) : raw;
				int colon = line.IndexOf(':');
				string path = (colon >= 0 ? line.Substring(0, colon) : line).Trim();
				var go = prefab.transform.Find(path.TrimStart('!')).gameObject;
				if (path.StartsWith("!")) go.SetActive(false);   // '!' = inactive, as in Scenes
				Component last = null;
				if (colon >= 0)
					foreach (string tn in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
					{
						if (tn.Contains("=")) Set(last, tn);
						else if (tn.StartsWith("-")) EngineLoop.MarkLacking(go, TypeOf(tn.Substring(1)));
						else last = go.GetComponent(TypeOf(tn));
					}
				if (arrow >= 0) Wire(go, raw.Substring(arrow + 2).Trim(), prefab);   // a button wired to the prefab's own component
			}
		}
	}

	// name=value: a setting the scene or prefab file gives the component before it (a field or property).
	static void Set(Component c, string assignment)
	{
		int eq = assignment.IndexOf('=');
		string name = assignment.Substring(0, eq), text = assignment.Substring(eq + 1);
		var f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		var p = f == null ? c.GetType().GetProperty(name) : null;
		var t = f != null ? f.FieldType : p.PropertyType;
		bool single = typeof(Object).IsAssignableFrom(t) && !text.StartsWith("\"");   // name=PATH: the object at that path below the component's
		var e = single ? t : t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		object v;
		if (e != null && typeof(Object).IsAssignableFrom(e))
		{
			// name=N for an array or list of assets (e.g. digit sprites, atlases): N blank assets; name=A,B,... the
			// objects at those paths below the component's (e.g. a dialog's rows)
			string[] paths = int.TryParse(text, out int n) ? null : text.Split(',');
			var a = Array.CreateInstance(e, paths != null ? paths.Length : n);
			for (int i = 0; i < a.Length; i++)
			{
				var child = paths != null ? c.transform.Find(paths[i]).gameObject : null;
				a.SetValue(child == null ? Resources.Load("Player/Placeholder/" + c.GetType().Name + "." + name + i, e) : e == typeof(GameObject) ? child : (object)child.GetComponent(e), i);
			}
			v = single ? a.GetValue(0) : t.IsArray ? a : Activator.CreateInstance(t, a);
		}
		else if (t.IsArray || t.IsClass && t != typeof(string))
			v = JsonConvert.DeserializeObject(text, t, new BlankAsset());   // name=JSON: a list or a [Serializable] class
		else v = t.IsEnum ? Enum.Parse(t, text) : Convert.ChangeType(text, t, System.Globalization.CultureInfo.InvariantCulture);
		if (f != null) f.SetValue(c, v); else p.SetValue(c, v, null);
	}

	// In a name=JSON setting, a string where an asset goes names a blank asset (e.g. a ground part prefab).
	sealed class BlankAsset : JsonConverter
	{
		public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
		public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) { return Resources.Load("Player/Placeholder/" + r.Value, t); }
		public override void WriteJson(JsonWriter w, object value, JsonSerializer s) { throw new NotSupportedException(); }
	}

	// Objects the Player built for the scene being loaded, by normalised name (for field binding).
	static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
	static readonly HashSet<GameObject> built = new HashSet<GameObject>();
	static readonly List<GameObject> roots = new List<GameObject>();

	static void BuildScene(string scene)
	{
		if (!Scenes.TryGetValue(scene, out string text)) { Debug.LogError("[Player] no such scene: " + scene); return; }
		named.Clear();
		roots.Clear();
		built.RemoveWhere(g => !g);
		var wires = new List<KeyValuePair<GameObject, string>>();
		bool additive = SceneManager.GetActiveScene().name != scene;
		foreach (string raw in (text + (additive ? "" : Common)).Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0) continue;
			string wire = null;
			int arrow = line.IndexOf("=>");
			if (arrow >= 0) { wire = line.Substring(arrow + 2).Trim(); line = line.Substring(0, arrow).Trim(); }
			int colon = line.IndexOf(':');
			string path = (colon >= 0 ? line.Substring(0, colon) : line).Trim();
			bool inactive = path.StartsWith("!");
			var go = Make(path.TrimStart('!'));
			if (inactive) go.SetActive(false);
			Component last = null;
			if (colon >= 0)
				foreach (string tn in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (tn.StartsWith("#")) { go.tag = tn.Substring(1); continue; }
					if (tn.StartsWith("-")) { EngineLoop.MarkLacking(go, TypeOf(tn.Substring(1))); continue; }
					if (tn.Contains("=")) { Set(last, tn); continue; }
					var t = TypeOf(tn);
					if (t == null) Debug.LogError("[Player] scene " + scene + ": no component type " + tn);
					else last = go.GetComponent(t) ?? go.AddComponent(t);
				}
			if (wire != null) wires.Add(new KeyValuePair<GameObject, string>(go, wire));
		}
		foreach (var w in wires) Wire(w.Key, w.Value);
	}

	// The object at a path of the scene, making the missing parts as placeholders.
	static GameObject Make(string path)
	{
		var parts = path.Split('/');
		// A root of this scene file: an object kept from an earlier scene (DontDestroyOnLoad, e.g. GameData
		// when Title is loaded again) is not reused; the scene's own copy is made, as Unity loads it.
		var root = roots.FirstOrDefault(g => g && g.name == parts[0]);
		if (root == null)
		{
			root = new GameObject(parts[0]);
			EngineLoop.MarkPlaceholder(root);
			built.Add(root);
			roots.Add(root);
		}
		var go = parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		for (var t = go.transform; t != null; t = t.parent) named[Norm(t.name)] = t.gameObject;
		built.Add(go);
		return go;
	}

	// Adds the handler `Type.Method` (a method of the scene's component of that type, or of the prefab's
	// `within`) to the object's UIButton.
	static readonly HashSet<string> wired = new HashSet<string>();
	static void Wire(GameObject go, string handler, GameObject within = null)
	{
		if (!wired.Add(go.GetInstanceID() + handler)) return;
		int dot = handler.LastIndexOf('.');
		var t = TypeOf(handler.Substring(0, dot));
		var target = t == null ? null : (within != null ? within.GetComponentInChildren(t, true) : Object.FindObjectOfType(t)) as MonoBehaviour;
		if (target == null) throw new Exception("no " + handler.Substring(0, dot) + " in the scene");
		var button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, handler.Substring(dot + 1)));
	}

	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
	static Type TypeOf(string name)
	{
		if (types.TryGetValue(name, out Type t)) return t;
		var asms = new[] { typeof(GameData).Assembly, typeof(UILabel).Assembly, typeof(GameObject).Assembly };
		t = asms.Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
			?? asms.SelectMany(a => SafeTypes(a)).FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
		return types[name] = t;
	}

	static IEnumerable<Type> SafeTypes(Assembly a)
	{
		try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
	}

	static string Norm(string name) { return name.Replace(" ", "").Replace("_", "").ToLowerInvariant(); }

	// ---------------- placeholder fields ----------------

	// Called by the engine for each component added to a placeholder object, before its Awake: fills the
	// null serialized fields of the game's own components as a scene or prefab file would have them: arrays
	// and lists empty, strings "", and object references to the scene's object of that name (or of that
	// game type), else to a placeholder child (a blank prefab for fields named *prefab*); a [Serializable] plain
	// class gets a default instance.
	static int fillDepth;
	static void Fill(Component c)
	{
		if (c.GetType().Assembly != typeof(GameData).Assembly || fillDepth > 3) return;
		fillDepth++;
		try
		{
			for (var t = c.GetType(); t != null && t.Assembly == typeof(GameData).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (f.GetValue(c) != null) continue;
					var ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) v = Ref(c, f.Name, ft);
					else if ((ft.Assembly == typeof(GameData).Assembly || ft.Assembly == typeof(UILabel).Assembly) && ft.IsClass && !ft.IsAbstract
						&& !typeof(Delegate).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false))
						v = Activator.CreateInstance(ft, true);   // Unity's default instance of a [Serializable] plain class
					if (v != null) f.SetValue(c, v);
				}
		}
		finally { fillDepth--; }
	}

	static object Ref(Component c, string field, Type ft)
	{
		if (named.TryGetValue(Norm(field), out GameObject go) && go)
		{
			if (ft == typeof(GameObject)) return go;
			var comp = go.GetComponent(ft);
			if (comp != null) return comp;
		}
		if (ft != typeof(GameObject) && ft.Assembly == typeof(GameData).Assembly)
		{
			var o = Object.FindObjectOfType(ft);
			if (o != null) return o;
		}
		if (ft.IsAbstract || ft.IsInterface) return null;
		if (field.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
			return Resources.Load("Player/Placeholder/" + c.GetType().Name + "." + field, ft);
		var child = c.transform.Find(field).gameObject;
		return ft == typeof(GameObject) ? (object)child : child.GetComponent(ft);
	}

	// ---------------- stdout ----------------

	// Passes everything to stdout and remembers the lines since the Mark before the last (for `wait log`).
	sealed class Tee : TextWriter
	{
		readonly TextWriter inner;
		readonly StringBuilder since = new StringBuilder();
		public Tee(TextWriter inner) { this.inner = inner; }
		public override Encoding Encoding { get { return inner.Encoding; } }
		public override void Write(char value) { lock (since) { inner.Write(value); since.Append(value); } }
		public override void Write(string value) { lock (since) { inner.Write(value); since.Append(value); } }
		string last;
		int repeats;
		// An error printed again and again, frame after frame, is shown once with a count.
		public override void WriteLine(string value)
		{
			lock (since)
			{
				if (value == last && value != null && (value.StartsWith("[Exception]") || value.StartsWith("[Error]"))) { repeats++; return; }
				if (repeats > 0) inner.WriteLine("[Player] (the message above was repeated " + repeats + " more times)");
				repeats = 0;
				last = value;
				inner.WriteLine(value);
				since.Append(value).Append('\n');
				inner.Flush();
			}
		}
		public override void Flush() { lock (since) inner.Flush(); }
		public void Own(string line) { lock (since) { WriteLine(line); since.Length -= line.Length + 1; } }
		public void Finish() { lock (since) { if (repeats > 0) WriteLine(""); repeats = 0; inner.Flush(); } }
		int markAt, prevMarkAt;
		public void Mark() { lock (since) { since.Remove(0, prevMarkAt); markAt -= prevMarkAt; prevMarkAt = markAt; markAt = since.Length; } }
		public bool SeenSinceMark(string text) { lock (since) return since.ToString().Contains(text); }
	}
}
