// The host: starts the stand-in engine, loads the Title scene, runs frames at 60 a second and
// turns typed commands into the player's touches, clicks and keys, then prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives a game session from typed commands. The constructor applies the command-line options and
/// loads the Title scene. Run maps each command to an engine call followed by one frame. Screen
/// turns the scene into text lines and prints each record entry and each error only once.
/// </summary>
public class Host
{
	/// <summary>
	/// Mirrors Engine.QuitRequested. Wait checks it before every frame, so a quit ends a long wait
	/// early.
	/// </summary>
	public bool Quit { get { return Engine.QuitRequested; } }
	/// <summary>
	/// How many record entries Screen has already printed. Each Screen call prints only the entries
	/// past this count.
	/// </summary>
	private int recordsShown;

	/// <summary>
	/// The defaults are a 9:16 screen and the data folder. The two static flags are reset to false
	/// first, so only options given in args turn them on.
	/// </summary>
	public Host(string[] args)
	{
		string aspect = "9:16";
		string data = "data";
		Scenes.AssetBundle = false;
		Social.SignInFails = false;
		// An option that takes a value is read only when a value follows it. args[++i] consumes
		// that value so it is not parsed again as an option. Unrecognised arguments are ignored,
		// and a non-numeric --seed makes int.Parse throw.
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--aspect" && i + 1 < args.Length) { aspect = args[++i]; }
			else if (args[i] == "--data" && i + 1 < args.Length) { data = args[++i]; }
			else if (args[i] == "--assetbundle") { Scenes.AssetBundle = true; }
			else if (args[i] == "--seed" && i + 1 < args.Length) { UnityEngine.Random.InitState(int.Parse(args[++i])); }
			else if (args[i] == "--signin-fails") { Social.SignInFails = true; }
		}
		Engine.Reset();
		// The aspect is width:height, parsed with the invariant culture so that 9:19.5 reads the
		// same in any locale.
		string[] wh = aspect.Split(':');
		float w = float.Parse(wh[0], System.Globalization.CultureInfo.InvariantCulture);
		float h = float.Parse(wh[1], System.Globalization.CultureInfo.InvariantCulture);
		// Width is fixed at 720 and height follows the aspect. For example, 9:16 gives 720 × 16 /
		// 9 = 1280, and 9:19.5 gives 1560.
		UnityEngine.Screen.width = 720;
		UnityEngine.Screen.height = (int)Math.Round(720 * h / w);
		// PlayerPrefs are kept in PlayerPrefs.json inside the --data folder.
		PlayerPrefs.FilePath = Path.Combine(data, "PlayerPrefs.json");
		// Registration has to precede loading Title by name.
		Scenes.Register();
		Engine.LoadScene("Title");
	}

	public void Wait(float seconds)
	{
		// Seconds become whole frames at 60 per second: 0.5 s gives 30 frames. 1/120 s gives 0.5,
		// which Math.Round's default to-even rounding turns into 0 frames.
		int frames = (int)Math.Round(seconds * 60);
		for (int i = 0; i < frames && !Quit; i++) { Engine.Step(); }
	}

	// Runs one command; returns false if it was not understood.
	public bool Run(string line)
	{
		// Splitting drops empty entries, so extra spaces do no harm. A blank line counts as
		// understood but steps no frame.
		string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) { return true; }
		switch (parts[0]) {
			case "wait":
				// Without a number, wait lasts 1 s, that is 60 frames.
				Wait(parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
				return true;
			case "click":
				// The form is click Type.Method [argument]. A failed lookup returns false before
				// any frame is stepped; on success one frame runs after the call.
				if (parts.Length < 2 || !Click(parts[1], parts.Length > 2 ? parts[2] : null)) { return false; }
				Engine.Step();
				return true;
			case "tap":
				if (parts.Length < 2) { return false; }
				// The side word is normalised to a single leading capital, so left and LEFT both
				// call TouchController.Touch_Left. parts[1] is never empty because empty entries
				// were removed.
				string side = parts[1].Substring(0, 1).ToUpperInvariant() + parts[1].Substring(1).ToLowerInvariant();
				if (!Click("TouchController.Touch_" + side, null)) { return false; }
				Engine.Step();
				return true;
			case "center":
				// center needs both a type name and an item.
				if (parts.Length < 3 || !Center(parts[1], parts[2])) { return false; }
				Engine.Step();
				return true;
			case "key":
				// Any words after key are ignored; the key pressed is always Escape.
				Engine.PressKey(KeyCode.Escape);
				Engine.Step();
				return true;
			case "pause":
				Engine.Pause(true);
				Engine.Step();
				return true;
			case "resume":
				Engine.Pause(false);
				Engine.Step();
				return true;
			case "quit":
				// quit steps no frame.
				Engine.Quit();
				return true;
			case "show":
				// show changes nothing and still counts as understood.
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Looks only at components on active objects and picks the last enabled one whose type name,
	/// without namespace, matches. When several match, the one latest in SceneObjects order wins;
	/// null means there is none.
	/// </summary>
	static MonoBehaviour FindActive(string typeName)
	{
		return Engine.SceneObjects().Where(go => go.activeInHierarchy)
			.SelectMany(go => go.GetComponents<MonoBehaviour>())
			.LastOrDefault(c => c.GetType().Name == typeName && c.enabled);
	}

	/// <summary>
	/// Searches the owner and all its descendants, inactive ones included, and returns the first
	/// with that name. Only when none matches does it fall back to a scene-wide GameObject.Find.
	/// </summary>
	static GameObject FindChild(Component owner, string name)
	{
		foreach (Transform t in owner.GetComponentsInChildren<Transform>(true)) {
			if (t.name == name) { return t.gameObject; }
		}
		return GameObject.Find(name);
	}

	bool Click(string target, string argument)
	{
		// The target splits at its last dot, so UI_Main.OnClick_Play gives type UI_Main and method
		// OnClick_Play. A target with no dot is rejected.
		int dot = target.LastIndexOf('.');
		if (dot < 0) { return false; }
		MonoBehaviour owner = FindActive(target.Substring(0, dot));
		if (owner == null) { return false; }
		// Only public instance methods are found.
		MethodInfo method = owner.GetType().GetMethod(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public);
		if (method == null) { return false; }
		ParameterInfo[] ps = method.GetParameters();
		// Every parameter starts as null, and only a single-parameter method gets an argument
		// filled in. A method with more parameters is invoked with all nulls.
		object[] args = new object[ps.Length];
		if (ps.Length == 1) {
			// A GameObject parameter is resolved by child name under the owner. Any other type is
			// converted from the text with the invariant culture (for example "3" becomes an int).
			// It stays null when no argument was given.
			if (ps[0].ParameterType == typeof(GameObject)) {
				args[0] = argument == null ? null : FindChild(owner, argument);
			} else if (argument != null) {
				args[0] = Convert.ChangeType(argument, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		method.Invoke(owner, args);
		return true;
	}

	bool Center(string typeName, string item)
	{
		// Centring works on the first UICenterOnChild under the owner, inactive ones included.
		MonoBehaviour owner = FindActive(typeName);
		if (owner == null) { return false; }
		UIScrollView scroll = owner.GetComponentInChildren<UIScrollView>(true);
		UICenterOnChild center = owner.GetComponentInChildren<UICenterOnChild>(true);
		if (center == null) { return false; }
		// A child name is tried before an index. The lobby's boost slots are named 1 to 5, so
		// "center UI_Main 2" picks the slot named 2, which is at index 1. A number serves as an
		// index only when no child has that name and it lies within 0..childCount-1.
		Transform target = center.transform.Find(item);
		int index;
		if (target == null && int.TryParse(item, out index) && index >= 0 && index < center.transform.childCount) {
			target = center.transform.GetChild(index);
		}
		if (target == null) { return false; }
		// When there is a scroll view, it is dragged first, and then the grid centres on the
		// target.
		if (scroll != null) { scroll.Drag(); }
		center.CenterOn(target);
		return true;
	}

	// ---- the screen ----

	public string Screen()
	{
		StringBuilder sb = new StringBuilder();
		// This first line is always present: the scene name and Time.time with two decimals.
		sb.AppendFormat("scene: {0}  time: {1:F2} s", Engine.ActiveScene, Time.time).AppendLine();
		GameManager manager = UnityEngine.Object.FindObjectOfType<GameManager>();
		if (manager != null) { sb.AppendFormat("resolution: {0}", manager.currentResolution).AppendLine(); }
		GameStateInfo info = CurrentState();
		// The state line needs both a StateManager and loaded data.
		if (info != null && !DataManager.IsNull) {
			UserData.CommonInfo common = DataManager.GetData.commonInfo;
			sb.AppendFormat("state: {0}  score: {1}  coins: {2}  stage: {3}  high score: {4}  boost: {5}", info.currentState, common.GetLastScore(), common.GetCoin(), common.GetLastStage(), common.GetHighScore(), common.GetCurrentBoostItem()).AppendLine();
		}
		foreach (MonoBehaviour window in Windows()) { sb.AppendLine(DescribeWindow(window)); }
		PlayScreen(sb);
		// Only sources that are playing a clip count. Clip names are upper-cased, and a dash
		// stands for none.
		List<string> sounds = Engine.SceneObjects().SelectMany(go => go.GetComponents<AudioSource>())
			.Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name.ToUpperInvariant()).ToList();
		sb.AppendLine("sounds: " + (sounds.Count == 0 ? "-" : string.Join(", ", sounds)));
		// Each entry is printed once: Skip passes over those already shown, and the counter then
		// moves to the current total.
		foreach (string entry in StandIns.Record.Entries.Skip(recordsShown)) { sb.AppendLine("record: " + entry); }
		recordsShown = StandIns.Record.Entries.Count;
		// Only the first line of each error is shown. The list is then cleared, so the next Screen
		// shows only new errors.
		foreach (string error in Engine.Errors) { sb.AppendLine("error: " + error.Split('\n')[0]); }
		Engine.Errors.Clear();
		return sb.ToString();
	}

	// The state StateManager last set (it keeps it to itself).
	static GameStateInfo CurrentState()
	{
		StateManager state = UnityEngine.Object.FindObjectOfType<StateManager>();
		// stateInfo is private, so it is read by reflection. With no StateManager in the scene the
		// result is null.
		return state == null ? null : (GameStateInfo)typeof(StateManager).GetField("stateInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(state);
	}

	/// <summary>
	/// Windows are the components on active objects whose type name starts with UI_ or InGameUI_,
	/// in scene order. Unlike FindActive, this does not check enabled.
	/// </summary>
	static IEnumerable<MonoBehaviour> Windows()
	{
		return Engine.SceneObjects().Where(go => go.activeInHierarchy)
			.SelectMany(go => go.GetComponents<MonoBehaviour>())
			.Where(c => c.GetType().Name.StartsWith("UI_") || c.GetType().Name.StartsWith("InGameUI_"));
	}

	static string DescribeWindow(MonoBehaviour window)
	{
		// GetComponentsInChildren is called without includeInactive, so only active labels,
		// sprites and panels are described. Newlines in label text become spaces to keep one line
		// per window.
		StringBuilder sb = new StringBuilder("window " + window.GetType().Name + ":");
		foreach (UILabel label in window.GetComponentsInChildren<UILabel>()) {
			if (!string.IsNullOrEmpty(label.text)) { sb.AppendFormat(" {0}=\"{1}\"", label.name, label.text.Replace("\n", " ")); }
		}
		List<string> sprites = window.GetComponentsInChildren<UISprite>().Where(s => !string.IsNullOrEmpty(s.spriteName))
			.Select(s => s.name + ":" + s.spriteName).ToList();
		if (sprites.Count > 0) { sb.Append(" | sprites: " + string.Join(" ", sprites)); }
		// A clipped panel that has scrolled (e.g. the credits).
		foreach (UIPanel panel in window.GetComponentsInChildren<UIPanel>().Where(p => p.clipOffset.y != 0f)) {
			// The offset is negated, so a clipOffset.y of -350 prints as scrolled: 350 px.
			sb.AppendFormat(" | {0} scrolled: {1:F0} px", panel.name, -panel.clipOffset.y);
		}
		return sb.ToString();
	}

	static void PlayScreen(StringBuilder sb)
	{
		InGameUI_DeathScene death = UnityEngine.Object.FindObjectOfType<InGameUI_DeathScene>();
		// The death scene is reported whenever its animation plays, whatever the game state.
		if (death != null && death.mAnimation.isPlaying) { sb.AppendLine("death scene: " + death.mAnimation.CurrentClipName); }
		// In play only: from the start of a run until it is over.
		GameStateInfo info = CurrentState();
		// No character lines appear before a run starts or after it is over, nor when the
		// character is missing or inactive.
		if (info == null || info.currentState == GameState.Init || info.currentState == GameState.GameOver) { return; }
		GameObject character = PlayerController.charInstanceObj;
		if (character == null || !character.activeInHierarchy) { return; }
		// A foothold counts as the one underfoot when it is active, its state says the character
		// is grounded, and it lies within 1 unit of this position. Otherwise the character is
		// reported as in the air.
		Vector3 p = character.transform.localPosition;
		// The foothold it stands on: grounded, under its feet.
		Item_Foothold on = Engine.SceneObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Item_Foothold>())
			.FirstOrDefault(f => f != null && f.mStateInfo.isGroundedCharacter && Vector3.Distance(f.transform.localPosition, p) < 1f);
		Item_Character c = character.GetComponent<Item_Character>();
		string fx = (c.fxJetpack.activeSelf ? " [jetpack]" : "") + (c.fxMagnet.activeSelf ? " [magnet]" : "");
		// Every homing coin object in the scene is counted, and the count is shown only when it is
		// above zero.
		int homing = UnityEngine.Object.FindObjectsOfType<InGameEffect_HomingCoin>().Length;
		sb.AppendFormat("character: ({0:F0}, {1:F0}) {2}{3}{4}", p.x, p.y, on != null ? "on " + DescribeFoothold(on) : "in the air", fx,
			homing > 0 ? "  coins flying home: " + homing : "").AppendLine();
		// The background: the main picture that shows most (ChangeBackGround fades one into the other).
		BackGroundManager bg = UnityEngine.Object.FindObjectOfType<BackGroundManager>();
		if (bg != null) {
			// The main texture whose widget is more opaque is named; on equal alpha, A wins.
			UITexture shown = bg.widgetMainA.alpha >= bg.widgetMainB.alpha ? bg.mainTextureA1 : bg.mainTextureB1;
			sb.AppendLine("background: " + (shown.mainTexture != null ? shown.mainTexture.name : "-"));
		}
		// Distinct turns a foothold listed twice in InRangedItem into one line. Null or inactive
		// entries are skipped.
		foreach (GameObject go in FootholdController.InRangedItem.Distinct()) {
			if (go == null || !go.activeInHierarchy) { continue; }
			sb.AppendLine("in reach: " + DescribeFoothold(go.GetComponent<Item_Foothold>()));
		}
	}

	// "#N SIDE property [item] at (x, y)": the side is the column it stands in.
	static string DescribeFoothold(Item_Foothold f)
	{
		// The column comes from the sign of x: -240 is left, 240 is right and 0 is center.
		Vector3 fp = f.transform.localPosition;
		string side = fp.x < 0 ? "left" : fp.x > 0 ? "right" : "center";
		// Only one pickup is named, checked in the order coin, jetpack, magnet, even when more
		// than one is active.
		string item = f.coinObj.activeSelf ? " +coin" : f.jetpackObj.activeSelf ? " +jetpack" : f.magnetObj.activeSelf ? " +magnet" : "";
		// For example, foothold 12 at x -240 with a coin gives "#12 left <property> +coin at
		// (-240, y)".
		return string.Format("#{0} {1} {2}{3} at ({4:F0}, {5:F0})", f.GetNumber, side, f.GetFootholdProperty, item, fp.x, fp.y);
	}
}
