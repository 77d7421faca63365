// Stand-in for Unity's static services: Time, Input, Application, PlayerPrefs, Debug, Resources, Screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float frameDelta, levelLoadedAt;
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : frameDelta; } }

		internal static void Reset()
		{
			time = fixedTime = timeSinceLevelLoad = realtimeSinceStartup = frameDelta = levelLoadedAt = 0;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	public enum KeyCode { None, Escape, Space, Return, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		internal static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		internal static readonly HashSet<string> up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector2? click;

		public static Vector3 mousePosition { get; internal set; }
		public static bool anyKeyDown { get { return down.Count > 0 || click.HasValue; } }

		public static float GetAxis(string axisName)
		{
			float v;
			if (axes.TryGetValue(axisName, out v)) return v;
			// An axis the host has not set reads 1 while a key of that name is held, else 0,
			// whereas Unity throws for an axis missing from its input settings.
			return held.Contains(axisName) ? 1f : 0f;
		}
		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKey(KeyCode key) { return held.Contains(key.ToString()); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			click = null;
		}

		internal static void Reset()
		{
			held.Clear();
			axes.Clear();
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;

		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// Reports Android here wherever it runs.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int targetFrameRate = -1;
		public static bool quitRequested;
		public static string lastURL;

		public static void LoadLevel(int index) { Engine.levelToLoad = index; }
		public static AsyncOperation LoadLevelAsync(int index)
		{
			Engine.levelOperation = new AsyncOperation { level = index, readyAt = Time.time + Player.asyncLoadSeconds };
			return Engine.levelOperation;
		}
		public static void Quit()
		{
			// Play goes on here: only the flag is set, a line is logged and prefs are saved.
			quitRequested = true;
			Debug.Log("Application.Quit");
			PlayerPrefs.Save();
		}
		public static void OpenURL(string url)
		{
			lastURL = url;
			Debug.Log("OpenURL: " + url);
		}
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		internal static void Reset()
		{
			loadedLevel = 0;
			platform = RuntimePlatform.Android;
			targetFrameRate = -1;
			quitRequested = false;
			lastURL = null;
			logCallback = null;
		}
	}

	public static class Debug
	{
		static void Write(string text, string trace, LogType type)
		{
			Console.WriteLine(type == LogType.Exception ? text + Environment.NewLine + GameFrames(trace) : text);
			LogCallback(text, trace, type);
		}
		// the frames of the game's own code, as the player's log shows them
		static string GameFrames(string trace)
		{
			List<string> lines = new List<string>();
			foreach (string line in trace.Split('\n'))
				if (line.Contains(" in ") && !line.Contains(" System.")) lines.Add(line.TrimEnd());
			return string.Join(Environment.NewLine, lines);
		}

		static void LogCallback(string text, string trace, LogType type)
		{
			Application.LogCallback cb = Application.logCallback;
			if (cb == null) return;
			try { cb(text, trace, type); }
			catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), "", LogType.Log); }
		public static void LogWarning(object message) { Write(message == null ? "Null" : message.ToString(), "", LogType.Warning); }
		public static void LogError(object message) { Write(message == null ? "Null" : message.ToString(), "", LogType.Error); }
		public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		/// <summary>
		/// Prefs live in a tab-separated text file under PLAYERPREFS_DIR, or a temp folder, and are
		/// read once on first access. Unity uses each platform's own store instead.
		/// </summary>
		static string FilePath()
		{
			string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
			if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "playerprefs");
			return Path.Combine(dir, "playerprefs.txt");
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				string path = FilePath();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						string k = Uri.UnescapeDataString(p[1]);
						if (p[0] == "i") values[k] = int.Parse(v);
						else if (p[0] == "f") values[k] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
						else values[k] = v;
					}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			string path = FilePath();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string text = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				lines.Add(kind + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(text));
			}
			File.WriteAllLines(path, lines);
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object o;
			// Only assets the host added under this exact path are found.
			return assets.TryGetValue(path, out o) ? o : null;
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool fullScreen;
		public static void SetResolution(int w, int h, bool full)
		{
			// The new size applies at once, whereas Unity switches resolution only when the
			// current frame ends.
			width = w;
			height = h;
			fullScreen = full;
		}
		internal static void Reset() { width = 1280; height = 720; fullScreen = false; }
	}
}
