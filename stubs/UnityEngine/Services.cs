// Stand-in for the Unity engine's services (UnityEngine): time, pointer input, screen, saved prefs in
// memory, the log, the device, and opening a link (printed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime;
		public static float timeScale = 1;
	}

	public static class Input
	{
		internal static bool down, up;
		public static Vector3 mousePosition;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 750 by 1334 in this stub, where Unity reports the real screen size.
		/// </summary>
		public static int width => 750;
		public static int height => 1334;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held in memory only; Unity saves prefs to disk.
		/// </summary>
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static string GetString(string key) => prefs.TryGetValue(key, out object v) && v is string s ? s : "";
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects => true;
	}

	public static class Application
	{
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}
}
