// Stand-in for the Unity engine's application, time, input, screen, settings and resources
// (no engine here): values are what the host (StandIn.Host) set; PlayerPrefs are kept in a file;
// levels load through the host's builders; OpenURL and Quit are recorded, and Quit saves PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public sealed class AsyncOperation
	{
		internal int level;

		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Application
	{
		public static int levelCount { get; internal set; }

		public static int loadedLevel { get; internal set; }

		public static int targetFrameRate { get; set; } = -1;

		public static RuntimePlatform platform { get; internal set; }

		/// <summary>A folder for saved data; the environment variable UNITY_PERSISTENT_DATA_PATH points it elsewhere.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				// Unity builds this path from the company and product names of the build and reads
				// no environment variable. This stub uses the variable, or else a "Game" folder
				// under the local application data folder, and creates the folder on each read.
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(int index) { Host.levelToLoad = index; }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			Host.pendingAsync = new AsyncOperation { level = index };
			return Host.pendingAsync;
		}

		public static void OpenURL(string url) { Host.OpenedURLs.Add(url); }

		/// <summary>Counted; PlayerPrefs are written to disk, as the engine does when the application quits.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.QuitCalls++;
		}

		internal static void Reset()
		{
			levelCount = 0;
			loadedLevel = 0;
			targetFrameRate = -1;
			platform = RuntimePlatform.LinuxPlayer;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }

		public static float fixedDeltaTime { get; private set; } = 0.02f;

		public static float fixedTime { get; private set; }

		public static float time { get; private set; }

		public static float timeScale { get; set; } = 1f;

		public static float unscaledDeltaTime { get; private set; }

		public static float unscaledTime { get; private set; }

		internal static int frameCount;
		private static float frameTime, frameDelta;

		internal static void Reset()
		{
			deltaTime = fixedTime = time = unscaledDeltaTime = unscaledTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			// Unity caps deltaTime at Time.maximumDeltaTime, a third of a second by default. This
			// stub has no cap and uses any dt the host passes.
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameTime = time;
			frameDelta = deltaTime;
		}

		internal static void BeginFixed()
		{
			fixedTime += fixedDeltaTime;
			time = fixedTime;
			deltaTime = fixedDeltaTime;
		}

		internal static void EndFixed()
		{
			time = frameTime;
			deltaTime = frameDelta;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public TouchPhase phase { get; internal set; }

		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly HashSet<string> down = new HashSet<string>();
		internal static readonly HashSet<string> pressed = new HashSet<string>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static List<Touch> touches = new List<Touch>();
		internal static string[] joysticks = new string[0];
		internal static bool mouseNext, mouseNow, mouseBefore;
		private static bool reset;

		public static Vector3 acceleration { get; internal set; }

		public static Vector3 mousePosition { get; internal set; }

		public static int touchCount { get { return reset ? 0 : touches.Count; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		/// <summary>
		/// Unity smooths keyboard and joystick axes by their gravity and sensitivity settings, but
		/// this stub returns the raw value the host set.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		public static float GetAxisRaw(string axisName)
		{
			return !reset && axes.TryGetValue(axisName, out float v) ? v : 0f;
		}

		public static bool GetButton(string buttonName) { return !reset && (held.Contains(buttonName) || pressed.Contains(buttonName)); }

		public static bool GetButtonDown(string buttonName) { return !reset && down.Contains(buttonName); }

		public static bool GetKey(KeyCode key) { return !reset && keys.Contains(key); }

		/// <summary>
		/// Only the left button (0) can ever be pressed in this stub, while Unity also reports the
		/// right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return !reset && button == 0 && mouseNow; }

		public static bool GetMouseButtonDown(int button) { return !reset && button == 0 && mouseNow && !mouseBefore; }

		public static bool GetMouseButtonUp(int button) { return !reset && button == 0 && !mouseNow && mouseBefore; }

		public static string[] GetJoystickNames() { return joysticks; }

		public static void ResetInputAxes() { reset = true; }

		internal static void BeginFrame()
		{
			mouseBefore = mouseNow;
			mouseNow = mouseNext;
		}

		internal static void EndFrame()
		{
			reset = false;
			down.Clear();
			pressed.Clear();
			keys.Clear();
		}

		internal static void Reset()
		{
			axes.Clear();
			held.Clear();
			EndFrame();
			touches = new List<Touch>();
			joysticks = new string[0];
			mouseNext = mouseNow = mouseBefore = false;
			acceleration = Vector3.zero;
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static float dpi { get; internal set; }

		public static int height { get; internal set; }

		public static int width { get; internal set; }

		internal static void Reset()
		{
			// These are fixed values in this stub, where Unity reports the real window size and
			// the display's DPI.
			width = 1280;
			height = 720;
			dpi = 96f;
		}
	}

	/// <summary>Settings kept in persistentDataPath/PlayerPrefs.txt, one "key, type, value" line each; Save writes the file.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] fields = line.Split('\t');
					if (fields.Length != 3) continue;
					values[fields[0]] = fields[1] == "i" ? int.Parse(fields[2], CultureInfo.InvariantCulture)
						: fields[1] == "f" ? (object)float.Parse(fields[2], CultureInfo.InvariantCulture) : fields[2];
				}
				return values;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
				+ Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
		}

		internal static void Reset() { values = null; }
	}

	public sealed class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>Loads a text asset from the Resources folder beside the build output, whatever the file's extension.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			// Any type other than TextAsset gives null in this stub, whereas Unity loads any asset
			// type kept under a Resources folder.
			if (systemTypeInstance != typeof(TextAsset) || !Directory.Exists(folder)) return null;
			string file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			return file == null ? null : new TextAsset { objectName = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; internal set; }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
