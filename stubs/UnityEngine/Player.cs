// Stand-in for Unity's time, input, application, resources, settings, device and logging classes (not Unity).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float _time, _deltaTime, _fixedTime;
		internal static bool _inFixed;
		public static float timeScale = 1.0f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		public static int frameCount;
		public static float time { get { return _inFixed ? _fixedTime : _time; } }
		public static float deltaTime { get { return _inFixed ? fixedDeltaTime : _deltaTime; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306
	}

	public static class Input
	{
		internal static readonly Dictionary<KeyCode, float> held = new Dictionary<KeyCode, float>();
		internal static readonly List<Vector2> taps = new List<Vector2>();
		internal static Vector2? holdPosition;
		internal static float holdTime;
		static bool _holdBegan;
		static Touch[] _touches = new Touch[0];

		public static Vector3 mousePosition;
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static bool GetKey(KeyCode key) { return held.ContainsKey(key); }

		internal static void beginFrame()
		{
			List<Touch> list = new List<Touch>();
			foreach (Vector2 p in taps) list.Add(new Touch { position = p, phase = TouchPhase.Began });
			taps.Clear();
			if (holdPosition.HasValue) {
				list.Add(new Touch { position = holdPosition.Value, phase = _holdBegan ? TouchPhase.Stationary : TouchPhase.Began });
				_holdBegan = true;
			}
			_touches = list.ToArray();
		}

		internal static void endFrame()
		{
			float dt = 1.0f / Host.frameRate;
			foreach (KeyCode k in new List<KeyCode>(held.Keys)) {
				held[k] -= dt;
				if (held[k] <= 1e-4f) held.Remove(k);
			}
			if (holdPosition.HasValue && (holdTime -= dt) <= 1e-4f) { holdPosition = null; _holdBegan = false; }
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone;
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return Engine.pendingLevel != null; } }

		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.pendingLevel = name;
			return Engine.pendingOperation = new AsyncOperation();
		}

		/// <summary>
		/// This only logs the address, while Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		/// <summary>
		/// Unity closes the player, while here only the flag is set, which ends the loop in
		/// Host.Run.
		/// </summary>
		public static void Quit() { Host.quit = true; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			Object o;
			if (!loaded.TryGetValue(path, out o)) {
				foreach (string ext in new[] { ".txt", ".json" }) {
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(file)) { o = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) }; break; }
				}
				if (o != null) loaded[path] = o;
			}
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.find(type, true); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and are gone when the process ends, unlike Unity, which saves
		/// them to disk.
		/// </summary>
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) { object v; return _values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { _values[key] = value; }
		public static void DeleteAll() { _values.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Host.write("Warning: " + message); }
		public static void LogError(object message) { Host.write("Error: " + message); }
		/// <summary>
		/// This writes a log line, while Unity draws the line in the Scene view and logs nothing.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { Host.write("DrawLine " + start + " " + end + " " + color); }
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static float sleepTimeout;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
		public static int masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering = AnisotropicFiltering.Enable;
	}

	public enum iPhoneGeneration
	{
		Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen, iPad2Gen
	}

	public static class iPhoneSettings
	{
		public static iPhoneGeneration generation { get; internal set; } = iPhoneGeneration.Unknown;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
