// Stand-in for the Unity engine's static services: Time (simulated), Debug (console log), Screen, Input (no
// touches), SystemInfo, Application (desktop platform, settable persistentDataPath, recorded OpenURL/Quit) and
// PlayerPrefs (kept in a file in Application.persistentDataPath). Plain stand-in, not the engine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed partial class Time
	{
		internal static double timeD, unscaledD;
		static readonly Stopwatch real = Stopwatch.StartNew();
		/// <summary>Frame length in seconds before scaling (settable by the Player/tests; default 1/30).</summary>
		public static float unscaledDeltaTime { get; set; } = 1f / 30f;
		public static float timeScale { get; set; } = 1f;
		/// <summary>Scaled frame length; setting it sets the unscaled frame length.</summary>
		public static float deltaTime { get { return unscaledDeltaTime * timeScale; } set { unscaledDeltaTime = value; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)timeD; } }
		public static int frameCount { get; private set; }

		internal static void Advance() { frameCount++; timeD += deltaTime; unscaledD += unscaledDeltaTime; }
		internal static void ResetTime()
		{
			timeD = unscaledD = 0; frameCount = 0;
			timeScale = 1f; unscaledDeltaTime = 1f / 30f; fixedDeltaTime = 0.02f;
		}
	}


	public static partial class Debug
	{
		/// <summary>When true, log lines are written to standard error.</summary>
		public static bool Echo = true;
		/// <summary>Exceptions that game code threw into the engine (logged and swallowed, as Unity does).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		static void Write(string kind, object message)
		{
			if (Echo) Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			lock (Exceptions) Exceptions.Add(exception);
			Write("Exception: ", exception);
		}
	}


	public static partial class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public partial struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	public static partial class Input
	{
		/// <summary>Touches currently down (none unless a test sets them).</summary>
		public static readonly List<Touch> touches = new List<Touch>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get; set; }
	}

	public static partial class SystemInfo
	{
		/// <summary>This device's id: made once and kept in Application.persistentDataPath, so the same data folder
		/// is the same device across starts.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path);
			}
		}
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static partial class Application
	{
		static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
		/// <summary>Folder for PlayerPrefs and caches; the Player or a test sets it.</summary>
		public static string persistentDataPath { get { return dataPath; } set { dataPath = value; } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>The last URL given to OpenURL (recorded, never opened).</summary>
		public static string LastOpenedURL { get; set; }
		/// <summary>Set when Quit was called.</summary>
		public static bool QuitRequested { get; set; }
		public static void OpenURL(string url) { LastOpenedURL = url; }
		public static void Quit() { QuitRequested = true; }
		internal static void ResetState() { LastOpenedURL = null; QuitRequested = false; }
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, string[]> cache;
		static string cachePath;
		const string FileName = "playerprefs.json";

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, FileName);
				if (cache != null && cachePath == path) return cache;
				cachePath = path;
				cache = null;
				try { if (File.Exists(path)) cache = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)); }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
				return cache ??= new Dictionary<string, string[]>();
			}
		}
		internal static void Drop() { cache = null; cachePath = null; }

		static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }
		static string Get(string key, string type) { return Prefs.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null; }

		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
		public static void Save()
		{
			var p = Prefs;
			Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
			File.WriteAllText(cachePath, JsonSerializer.Serialize(p));
		}
	}
}
