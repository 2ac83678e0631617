// Stand-in for the Unity engine: Time, Input, Screen, Application, Resources, PlayerPrefs, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class Time
	{
		public static float time => Host.w.time;
		public static float deltaTime => Host.w.inFixed ? Host.w.fixedStep : Host.w.dt;
		/// <summary>
		/// The raw frame step, not smoothed over recent frames as in Unity.
		/// </summary>
		public static float smoothDeltaTime => Host.w.dt;
		public static float timeScale { get { return Host.w.scale; } set { Host.w.scale = value; } }
		public static int frameCount => Host.w.frames;
		public static float realtimeSinceStartup => Host.w.real;
	}

	public sealed class Input
	{
		public static Vector3 mousePosition => Host.w.mouse;
		public static bool multiTouchEnabled { get; set; }
		/// <summary>
		/// Never more than one touch, built from the mouse, and multiTouchEnabled changes nothing;
		/// Unity counts each finger on the screen when multi-touch is on.
		/// </summary>
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKey(KeyCode key) => Host.w.keys.Contains(key);
		/// <summary>
		/// Answers exactly as GetKey does here; in Unity it is true only in the frame the key went
		/// down.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) => Host.w.keys.Contains(key);
		public static bool GetMouseButton(int button) => button == 0 ? Host.w.held : (Host.w.buttons >> button & 1) != 0;
		public static bool GetMouseButtonDown(int button) => button == 0 ? Host.w.held && !Host.w.was : ((Host.w.buttons & ~Host.w.wasButtons) >> button & 1) != 0;
		public static bool GetMouseButtonUp(int button) => button == 0 ? !Host.w.held && Host.w.was : ((~Host.w.buttons & Host.w.wasButtons) >> button & 1) != 0;

		// On Android the finger is both the mouse and touch 0.
		public static Touch[] touches
		{
			get
			{
				World w = Host.w;
				if (!w.held && !w.was) return new Touch[0];
				TouchPhase p = !w.held ? TouchPhase.Ended : !w.was ? TouchPhase.Began : w.mouse != w.lastMouse ? TouchPhase.Moved : TouchPhase.Stationary;
				return new[] { new Touch { pos = w.mouse, delta = w.was ? w.mouse - w.lastMouse : Vector3.zero, ph = p } };
			}
		}

		internal static void Advance()
		{
			World w = Host.w;
			w.was = w.held;
			w.wasButtons = w.buttons;
			w.buttons = w.hostButtons;
			w.held = w.hostHeld;
			w.lastMouse = w.mouse;
			w.mouse = w.hostMouse;
			w.keys = w.hostKeys;
			w.hostKeys = new HashSet<KeyCode>();
		}
	}

	public struct Touch
	{
		internal Vector2 pos, delta;
		internal TouchPhase ph;
		public Vector2 position => pos;
		public Vector2 deltaPosition => delta;
		public TouchPhase phase => ph;
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3
	}

	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		F = 102,
		N = 110,
		Y = 121,
		KeypadEnter = 271,
		UpArrow = 273,
		RightArrow = 275
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed at 960x640 whatever the display; Unity reports the actual screen size.
		/// </summary>
		public static int width => 960;
		public static int height => 640;
	}

	public sealed class Application
	{
		public static string loadedLevelName => Host.w.level;
		public static bool isLoadingLevel => Host.w.pending != null;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; }
		public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "railrider");
		/// <summary>
		/// Only logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

		public static void LoadLevel(string name)
		{
			if (Host.w.scenes.ContainsKey(name)) Host.w.pending = name;
			else Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			LoadLevel(levelName);
			if (!Host.w.scenes.ContainsKey(levelName)) return null;
			AsyncOperation op = new AsyncOperation();
			Host.w.loads.Add(op);
			return op;
		}

		public static void Quit()
		{
			Host.SendAll("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
			Host.w.quit = true;
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public sealed class SystemInfo
	{
		public static string deviceModel => "Headless";
	}

	public sealed class Resources
	{
		public static Object Load(string path) => Load(path, typeof(Object));

		// A prefab the host registered, else a TextAsset from <output>/Resources/<path>.xml|.txt|.bytes, else a blank GUISkin for gui paths.
		public static Object Load(string path, Type systemTypeInstance)
		{
			World w = Host.w;
			Object o;
			Func<Object> make;
			if (!w.assets.TryGetValue(path, out o) || !o)
			{
				o = null;
				if (w.prefabs.TryGetValue(path, out make)) o = make();
				foreach (string ext in new[] { ".xml", ".txt", ".bytes" })
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if ((object)o == null && File.Exists(file)) o = new TextAsset { objName = Path.GetFileName(path), data = File.ReadAllBytes(file) };
				}
				if ((object)o == null && (systemTypeInstance == typeof(GUISkin) || path.StartsWith("gui", StringComparison.OrdinalIgnoreCase))) o = new GUISkin { objName = Path.GetFileName(path) };
				if ((object)o != null) w.assets[path] = o;
			}
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>
		/// Frees nothing and returns an operation already done; Unity unloads unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
	}

	public class TextAsset : Object
	{
		internal byte[] data;
		public byte[] bytes => data;
	}

	// Kept in memory and in the file named by RAILRIDER_PREFS (default "railrider.prefs"): one "type<TAB>key<TAB>value" a line, escaped.
	public sealed class PlayerPrefs
	{
		static CultureInfo inv = CultureInfo.InvariantCulture;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("RAILRIDER_PREFS");
				return string.IsNullOrEmpty(p) ? "railrider.prefs" : p;
			}
		}

		static Dictionary<string, object> Data
		{
			get
			{
				if (Host.w.prefs != null) return Host.w.prefs;
				Dictionary<string, object> d = Host.w.prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string v = Regex.Unescape(p[2]);
						d[Regex.Unescape(p[1])] = p[0] == "i" ? int.Parse(v, inv) : p[0] == "f" ? (object)float.Parse(v, inv) : v;
					}
				return d;
			}
		}

		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Data[key] = value;
		public static void SetFloat(string key, float value) => Data[key] = value;
		public static void SetString(string key, string value) => Data[key] = value ?? "";
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) => Data.Remove(key);

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in Data)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string value = p.Value is float f ? f.ToString("R", inv) : Convert.ToString(p.Value, inv);
				lines.Add(type + "\t" + Esc(p.Key) + "\t" + Esc(value));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}

	public sealed class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
