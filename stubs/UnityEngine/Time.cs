// Stand-in for the engine: time, input, application, screen, logging and attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
	}

	public enum TouchPhase { Began }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { Escape = 27, X = 120, Z = 122 }

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<int> buttons = new HashSet<int>();
		static Touch[] ts = new Touch[0];
		public static bool GetKeyDown(KeyCode k) => keys.Contains(k);
		public static bool GetMouseButtonDown(int b) => buttons.Contains(b);
		public static int touchCount => ts.Length;
		public static Touch[] touches => (Touch[])ts.Clone();
		// host side: valid until the end of the next EngineHost.Frame
		public static void SetKeyDown(KeyCode k) => keys.Add(k);
		public static void SetTouches(params Touch[] t) => ts = t ?? new Touch[0];
		internal static void Reset() { keys.Clear(); buttons.Clear(); ts = new Touch[0]; }
	}

	public enum LogType { Error, Warning, Log, Exception }

	public static class Application
	{
		static string dataPath0;
		public static bool runInBackground { get; set; }
		public static bool isEditor { get; set; }
		public static string loadedLevelName { get; set; } = "";
		public static int loadedLevel { get; set; }
		public static string lastOpenedURL { get; set; }
		public static string persistentDataPath
		{
			// Unlike Unity, this path can be set, and reading it creates the folder.
			get { string p = dataPath0 ?? Path.Combine(AppContext.BaseDirectory, "save"); Directory.CreateDirectory(p); return p; }
			set => dataPath0 = value;
		}
		public static void OpenURL(string url) => lastOpenedURL = url;
		/// <summary>
		/// This only sends OnApplicationQuit, while Unity's Quit ends the player.
		/// </summary>
		public static void Quit() => EngineHost.SendToAll("OnApplicationQuit", null);
		public static void LoadLevel(string name)
		{
			// No scene is loaded or unloaded: the name is stored, the index counts calls, and
			// OnLevelWasLoaded goes out at once.
			loadedLevelName = name;
			loadedLevel++;
			EngineHost.SendToAll("OnLevelWasLoaded", loadedLevel);
		}
		internal static void Reset() { loadedLevelName = ""; loadedLevel = 0; lastOpenedURL = null; isEditor = false; }
	}

	public static class Screen
	{
		/// <summary>
		/// These can be set here, while Unity's are read-only.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		internal static void Reset() { width = 720; height = 1280; }
	}

	public class Logger { public bool logEnabled = true; }

	public static class Debug
	{
		public static Logger unityLogger { get; } = new Logger();
		static void Write(object m, LogType t)
		{
			string s = m?.ToString() ?? "Null";
			if (!unityLogger.logEnabled) return;
			if (t == LogType.Log) Console.WriteLine(s); else Console.Error.WriteLine(t + ": " + s);
		}
		public static void LogWarning(object m) => Write(m, LogType.Warning);
		public static void LogWarning(object m, Object context) => Write(m, LogType.Warning);
		public static void LogError(object m) => Write(m, LogType.Error);
		public static void LogError(object m, Object context) => Write(m, LogType.Error);
		public static void LogException(Exception e) => Write(e, LogType.Exception);
		public static void LogException(Exception e, Object context) => Write(e, LogType.Exception);
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public readonly Type[] types; public RequireComponent(params Type[] t) { types = t; } }
}
