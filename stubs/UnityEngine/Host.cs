// Part of the stand-in for the Unity engine (not Unity): host-facing members that Unity has no name for.
// The example program and the tests register scene builders and prefabs, load a scene, step frames, give input and set the device here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly List<string> log = new List<string>();
		public static bool echo = true;
		public static bool quit;
		public static int dpi { get; private set; }

		internal static float frameRate { get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 30; } }

		internal static void write(string line)
		{
			log.Add(line);
			if (echo) Console.WriteLine(line);
		}

		public static void Scene(string name, Action build) { Engine.builders[name] = build; }

		// Objects made inside make() are assets, as prefabs are: not in the scene, never awake, kept across loads.
		public static GameObject Asset(Func<GameObject> make)
		{
			Engine.assetMode = true;
			try {
				return make();
			} finally {
				Engine.assetMode = false;
			}
		}

		public static void Prefab(string path, Object asset) { Resources.loaded[path] = asset; }

		public static void Load(string name)
		{
			Input.held.Clear();
			Input.taps.Clear();
			Input.holdPosition = null;
			Engine.pendingLevel = null;
			Engine.loadLevel(name);
		}

		public static void Device(int width, int height, RuntimePlatform platform, iPhoneGeneration generation, int dpi)
		{
			Screen.width = width;
			Screen.height = height;
			Application.platform = platform;
			iPhoneSettings.generation = generation;
			Host.dpi = dpi;
		}

		public static void Frame() { Engine.frame(1.0f / frameRate); }

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f && !quit; t += 1.0f / frameRate) Frame();
		}

		public static void Key(KeyCode key, float seconds) { Input.held[key] = seconds; }

		public static void Tap(Vector2 screenPoint)
		{
			Input.taps.Add(screenPoint);
			Input.mousePosition = screenPoint;
		}

		public static void Touch(Vector2 screenPoint, float seconds)
		{
			Input.holdPosition = screenPoint;
			Input.holdTime = seconds;
		}

		public static Vector2 ScreenPoint(GameObject go)
		{
			BoxCollider box = go.GetComponent<BoxCollider>();
			return Camera.main.WorldToScreenPoint(box != null ? go.transform.TransformPoint(box.center) : go.transform.position);
		}
	}
}
