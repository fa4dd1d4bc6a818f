// The start: plays the engine's part of holding the scenes and prefabs, running frames and feeding keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runs the game from a text script: Main reads its options, Start resets Engine, registers the
/// fixed scene builders and one per .info segment file, then requests MainMenu, and Run turns timed
/// lines into Engine.Frame steps and Input changes. Status formats whatever menu, score screen or
/// game objects exist as one line. The scene builders share Root, Child and Activate: roots start
/// inactive, wait in the roots list and wake together on Activate.
/// </summary>
public static class Host
{
	public static ScoreAPI Scores = ScoreAPI.Local;
	public static Prefabs Prefabs;
	static readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>Registers the scenes, builds the prefabs and loads MainMenu (it is built at the end of the next frame).</summary>
	public static void Start(ScoreAPI _scores, string _user = null)
	{
		Engine.Reset();
		Scores = _scores;
		GJAPI.Clear();
		GJAPI.UserName = _user;
		Prefabs = new Prefabs();
		Engine.RegisterScene("MainMenu", Scenes.MainMenu);
		Engine.RegisterScene("Game", Scenes.Game);
		Engine.RegisterScene("GameOver", Scenes.GameOver);
		// Each .info file becomes a scene named after it without the extension, so Seg1.info
		// registers Seg1; each lambda keeps the data of its own iteration.
		foreach (string file in Directory.GetFiles(Constants.SCENE_BASE_PATH, "*.info")) {
			WorldData data = XMLHandler.Deserialize<WorldData>(file);
			Engine.RegisterScene(Path.GetFileNameWithoutExtension(file), () => Scenes.Segment(data));
		}
		Engine.LoadScene("MainMenu");
	}

	public static int Main(string[] _args)
	{
		if (_args.Length == 0) {
			Console.Error.WriteLine("usage: host SCRIPT [--scores local|gamejolt] [--user NAME]");
			return 2;
		}
		ScoreAPI scores = ScoreAPI.Local;
		string user = null;
		// Options are read as name/value pairs from index 1: unknown names are skipped, a last
		// name without a value is ignored, and any --scores value but gamejolt gives Local.
		for (int i = 1; i + 1 < _args.Length; i += 2) {
			if (_args[i] == "--scores") scores = _args[i + 1] == "gamejolt" ? ScoreAPI.GameJolt : ScoreAPI.Local;
			else if (_args[i] == "--user") user = _args[i + 1];
		}
		Engine.SceneLoaded += _name => Console.WriteLine("scene: " + _name);
		Start(scores, user);
		Run(File.ReadAllLines(_args[0]), true);
		return 0;
	}

	/// <summary>
	/// Runs script lines `SECONDS COMMAND [ARG]` (seconds of unscaled time from now); prints a status line every
	/// 60 frames when asked.
	/// </summary>
	public static void Run(IEnumerable<string> _lines, bool _status = false)
	{
		// Lines are split on the first two spaces only, so an argument may hold spaces: "1.5 type
		// hello world" gives 1.5, type and "hello world".
		var steps = _lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(new[] { ' ' }, 3)).ToList();
		int frame = 0;
		var released = new List<KeyCode>();
		foreach (string[] step in steps) {
			// Times count from the start of this Run at 60 frames a second, so 1.5 means frame 90;
			// a time already reached runs the command without stepping a frame.
			int at = (int)Math.Round(double.Parse(step[0], CultureInfo.InvariantCulture) * 60);
			while (frame < at && !Engine.QuitRequested) {
				Engine.Frame();
				frame++;
				// Keys from press are released after the first frame stepped after them, so the
				// press lasts one frame.
				released.ForEach(k => Input.SetKey(k, false));
				released.Clear();
				if (_status && frame % 60 == 0) Console.WriteLine(Status());
			}
			// end takes effect only after stepping to its own time; a quit request stops the
			// script at once.
			if (Engine.QuitRequested || step[1] == "end") break;
			string arg = step.Length > 2 ? step[2] : "";
			switch (step[1]) {
			case "down": Input.SetKey(Key(arg), true); break;
			case "up": Input.SetKey(Key(arg), false); break;
			case "press": Input.SetKey(Key(arg), true); released.Add(Key(arg)); break;
			case "type": Input.Type(arg); break;
			case "click": GameObject.Find(arg).SendMessage("OnClick"); break;
			default: throw new ArgumentException("unknown command: " + step[1]);
			}
		}
	}

	public static void Frames(int _count)
	{
		for (int i = 0; i < _count && !Engine.QuitRequested; i++) Engine.Frame();
	}

	static KeyCode Key(string _name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), _name, true);
	}

	/// <summary>What a player would see, one line.</summary>
	public static string Status()
	{
		// The screen is told apart by which manager exists, checked as main menu, then score
		// screen, then game; with none of them the line says loading.
		string time = Time.realtimeSinceStartup.ToString("0.0", CultureInfo.InvariantCulture) + "s ";
		var menu = UnityEngine.Object.FindObjectOfType<UIMainMenu>();
		if (menu) {
			return time + "MainMenu sound=" + OnOff(menu.SoundToggle.value) + " music=" + OnOff(menu.MusicToggle.value) + " enemies=" + Enemies();
		}
		var over = UnityEngine.Object.FindObjectOfType<UIScoreScreenManager>();
		if (over) {
			var rows = over.ScoreTable.transform.Cast<Transform>().Select(t => t.GetComponent<ScoreEntryConfig>())
				.Select(r => r.NameLabel.text + " " + r.ScoreLabel.text + (r.BGSprite.color == r.HighlightColor ? " *" : ""));
			return time + "GameOver score=" + over.CurrentScore.text + " name=\"" + over.NameLabel.text + "\" table=[" + string.Join(", ", rows) + "]";
		}
		var state = UnityEngine.Object.FindObjectOfType<GameStateManager>();
		if (!state) return time + "loading";
		UIManager ui = state.UIManager;
		string line = time + "Game time=" + ui.TimeLabel.text + " score=" + Field<int>(state, "score")
			+ " combo=" + F(ui.ComboProgress.value) + " special=" + F(ui.SpecialProgress.value);
		var player = UnityEngine.Object.FindObjectOfType<Player>();
		if (player) {
			line += " player=(" + F(player.transform.position.x) + "," + F(player.transform.position.y) + ") facing=" + (player.FaceDir > 0 ? "right" : "left")
				+ " grounded=" + (player.physics.IsGrounded ? "yes" : "no");
		}
		line += " enemies=" + Enemies() + " arrows=" + (ui.ArrowLeft.enabled ? "<" : "") + (ui.ArrowRight.enabled ? ">" : "");
		line += " announcer=[" + string.Join(",", ui.AnnouncerAnchor.Cast<Transform>().Select(t => t.GetComponent<UILabel>().text)) + "]";
		line += " icons=[" + string.Join(",", ui.ComboBar.ComboSlots.Where(s => s.enabled).Select(s => s.spriteName)) + "]";
		line += " overlay=" + (ui.ComboBar.ComboOverlay.enabled ? "combo" : ui.ComboBar.RepetetiveOverlay.enabled ? "repetition" : "none");
		return line + (ui.PauseScreen.activeSelf ? " PAUSED" : "");
	}

	static string Enemies()
	{
		// Counts enemies per lowercased type name in name order, e.g. two Zombie and one Ninja
		// give ninja:1,zombie:2.
		var groups = UnityEngine.Object.FindObjectsOfType<Enemy>().GroupBy(e => e.GetType().Name.ToLowerInvariant()).OrderBy(g => g.Key);
		return string.Join(",", groups.Select(g => g.Key + ":" + g.Count()));
	}

	public static T Field<T>(object _obj, string _name)
	{
		// Looks up only non-public instance fields declared on the object's own type; private
		// fields of base classes are not found this way.
		return (T)_obj.GetType().GetField(_name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(_obj);
	}

	static string OnOff(bool _v) { return _v ? "on" : "off"; }
	static string F(float _v) { return _v.ToString("0.00", CultureInfo.InvariantCulture); }

	// Scene building helpers: objects are made inactive, wired as an inspector would, then activated together.

	public static GameObject Root(string _name, Vector3 _pos = default(Vector3), bool _active = true)
	{
		// Starting inactive keeps components added while wiring from waking early; with _active
		// false the object never joins roots and stays inactive after Activate.
		var go = new GameObject(_name);
		go.SetActive(false);
		go.transform.position = _pos;
		if (_active) roots.Add(go);
		return go;
	}

	public static GameObject Child(GameObject _parent, string _name, Vector3 _localPos = default(Vector3))
	{
		var go = new GameObject(_name);
		go.transform.parent = _parent.transform;
		go.transform.localPosition = _localPos;
		return go;
	}

	/// <summary>Activates the roots made since the last call, as a loaded scene wakes up.</summary>
	public static void Activate()
	{
		// Copying and clearing before any root wakes means roots created during activation wait
		// for the next Activate instead of joining this loop.
		var list = roots.ToList();
		roots.Clear();
		list.ForEach(r => r.SetActive(true));
	}
}
