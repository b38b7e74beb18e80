// Stand-in for the Unity engine's services as an Android player: Time, Application (OpenURL and
// Quit recorded), Screen, Input, Debug, SystemInfo, PlayerPrefs kept in a file, Resources over
// the shipped Resources folder plus the prefabs the host registers, TextAsset, AudioClip and
// AudioSource, Animation with clips and events, Camera, box trigger colliders, SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledDeltaTime = frame;
			deltaTime = frame * timeScale;
			time += deltaTime;
			unscaledTime += frame;
			// Grows by the frame step like the other clocks, whereas Unity's realtimeSinceStartup
			// follows the wall clock and is not tied to frames.
			realtimeSinceStartup += frame;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, WindowsEditor, OSXEditor, LinuxPlayer }

	public enum SystemLanguage { English, Korean, Portuguese, Spanish, French, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string version = "1.0.0";
		public static string productName = "Game";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate;

		public static void OpenURL(string url) { StandIns.Record.Add("link opened: " + url); }

		public static void Quit()
		{
			StandIns.Record.Add("application quit");
			Engine.Quit();
		}
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	public enum KeyCode { None, Escape, Space, Return }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.IsKeyDown(key); }
	}

	public static class Debug
	{
		public static readonly List<string> Messages = new List<string>();
		public static bool PrintErrors = true;

		public static void Log(object message) { Messages.Add(Convert.ToString(message)); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Log(message); }
		public static void LogWarningFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogAssertionFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogError(object message)
		{
			Log(message);
			if (PrintErrors) { Console.Error.WriteLine("error: " + message); }
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// One fixed string for every run, where Unity reports an identifier of the actual device.
		/// </summary>
		public static string deviceUniqueIdentifier = "standin-device-0001";
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
	}

	public static class PlayerPrefs
	{
		// The host points this at a file under its --data folder; null keeps them in memory.
		public static string FilePath;
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values
		{
			get {
				if (values == null) {
					values = FilePath != null && File.Exists(FilePath)
						? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		internal static void Reset() { values = null; FilePath = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		/// <summary>
		/// Ints and strings share one store here, so GetInt reads a number saved with SetString;
		/// Unity keeps the types apart and gives the default for a key stored as another type.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			if (FilePath == null || values == null) { return; }
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(values));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }

		public TextAsset(string text) { this.text = text; }
	}

	public class Font : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Material : Object { }

	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts one second unless set, so an AudioSource stops counting as playing one
		/// unscaled second after Play; Unity takes the length from the audio data.
		/// </summary>
		public float length = 1f;
	}

	public static class Resources
	{
		// The shipped Resources folder, copied beside the program.
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Reset() { prefabBuilders.Clear(); loaded.Clear(); }

		// The host supplies the prefabs, built in code.
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; }

		public static Object Load(string path)
		{
			Object found;
			if (loaded.TryGetValue(path, out found)) { return found; }
			Func<GameObject> build;
			if (prefabBuilders.TryGetValue(path, out build)) {
				GameObject prefab = null;
				Engine.Build(() => prefab = build(), true);
				found = prefab;
			} else {
				string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
				string file = Directory.Exists(dir)
					? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
					: null;
				found = file == null ? null : FromFile(file);
			}
			loaded[path] = found;
			return found;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static Object[] LoadAll(string path)
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) { return new Object[0]; }
			return Directory.GetFiles(dir).OrderBy(f => f).Select(FromFile).Where(o => o != null).ToArray();
		}

		private static Object FromFile(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant()) {
				case ".json":
				case ".txt":
				case ".bytes":
					return new TextAsset(File.ReadAllText(file)) { name = name };
				case ".wav":
				case ".ogg":
				case ".mp3":
					return new AudioClip { name = name };
				default:
					return null;
			}
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		private bool playing;
		private float startTime;

		public bool isPlaying
		{
			get { return playing && (loop || clip == null || Time.unscaledTime - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.unscaledTime;
		}

		public void Stop() { playing = false; }
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public bool loop;
		public List<AnimationEvent> events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	// Plays a clip for its length and calls its events by method name on its GameObject.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public List<AnimationClip> clips = new List<AnimationClip>();
		private AnimationClip current;
		private float time;
		private int playFrame;

		public void AddClip(AnimationClip added, string newName)
		{
			added.name = newName;
			clips.Add(added);
			if (clip == null) { clip = added; }
		}

		public bool isPlaying { get { return current != null; } }
		public bool IsPlaying(string name) { return current != null && current.name == name; }
		public string CurrentClipName { get { return current == null ? null : current.name; } }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string name)
		{
			AnimationClip found = clips.FirstOrDefault(c => c.name == name);
			if (found == null) { return false; }
			current = found;
			time = 0f;
			playFrame = Time.frameCount;
			return true;
		}

		public void Stop() { current = null; }

		private void OnEnable()
		{
			if (playAutomatically && clip != null) { Play(clip.name); }
		}

		internal void Tick(float delta)
		{
			if (current == null || !enabled || Time.frameCount == playFrame) { return; }
			AnimationClip playing = current;
			float before = time;
			time += delta;
			foreach (AnimationEvent e in playing.events.ToList()) {
				bool due = before == 0f ? e.time <= time : (e.time > before && e.time <= time);
				if (due && current == playing) { gameObject.SendMessage(e.functionName); }
			}
			if (current == playing && time >= playing.length) {
				if (playing.loop) { time = 0f; } else { current = null; }
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public bool orthographic = true;

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>
		/// Returns whatever Camera FindObjectOfType gives, with no check of the MainCamera tag that
		/// Unity's Camera.main requires.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
	}

	public struct Rect
	{
		public float xMin, yMin, xMax, yMax;

		public Rect(float x, float y, float width, float height) { xMin = x; yMin = y; xMax = x + width; yMax = y + height; }

		public bool Overlaps(Rect other)
		{
			return xMin < other.xMax && other.xMin < xMax && yMin < other.yMax && other.yMin < yMax;
		}
	}

	public class Collider : Behaviour
	{
		/// <summary>
		/// Defaults to a trigger, where a Unity collider starts with isTrigger false.
		/// </summary>
		public bool isTrigger = true;
		private bool? hasReceivers;

		internal virtual Rect WorldRect { get { return new Rect(transform.position.x, transform.position.y, 0, 0); } }

		internal bool HasReceivers
		{
			get {
				if (hasReceivers == null) {
					hasReceivers = gameObject.components.Any(c => c is MonoBehaviour &&
						(Engine.FindMethod(c.GetType(), "OnTriggerEnter") != null || Engine.FindMethod(c.GetType(), "OnTriggerStay") != null || Engine.FindMethod(c.GetType(), "OnTriggerExit") != null));
				}
				return hasReceivers.Value;
			}
		}
	}

	// An axis-aligned box: center and size in local units, scaled by the transform's world scale.
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Rect WorldRect
		{
			get {
				Vector3 s = transform.lossyScale;
				Vector3 c = transform.position + Vector3.Scale(s, center);
				// Depth and rotation are left out, so boxes meet as flat rectangles in x and y;
				// Unity's BoxCollider is a rotated 3D box.
				float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
				return new Rect(c.x - w / 2, c.y - h / 2, w, h);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadSceneAsync(sceneName); }
	}
}
