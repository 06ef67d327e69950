using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the example host does: the example's scene builders, taps, keys and simulated seconds.
static class Play
{
	static bool _registered;

	public static void scene(string name)
	{
		if (!_registered) {
			_registered = true;
			Host.echo = false;
			Scenes.register();
		}
		UnityEngine.Random.InitState(1);
		Host.log.Clear();
		// A running scene loads the next as the game does (SceneBase.loadScene), the first through the host.
		SceneBase[] running = (SceneBase[])UnityEngine.Object.FindObjectsOfType(typeof(SceneBase));
		if (running.Length > 0) running[0].loadScene(name);
		else Host.Load(name);
		Host.Frame();
		if (running.Length > 0) Host.Frame();
	}

	// Level n (1..9) as the level menu opens it.
	public static void level(int n)
	{
		Game.setLevelAsset((TextAsset)Resources.Load("Levels/level_" + n + "_config"));
		Game.setLevelScenarioAsset((TextAsset)Resources.Load("Scenaries/level_" + n + "_scenario"));
		scene("LevelScene");
	}

	// Taps through the start splash (level 1's tutorial steps too) until the level runs.
	public static void start()
	{
		while (find("nextTaskButton") != null) tap("nextTaskButton");
	}

	// A fresh player's device: this machine's screen and platform, size multiplier 1, full-size textures.
	public static void freshDevice()
	{
		Host.Device(1024, 768, RuntimePlatform.LinuxPlayer, iPhoneGeneration.Unknown, 0);
		GameConfig.resize(1);
		QualitySettings.masterTextureLimit = 0;
	}

	public static GameObject find(string name, int n = 1) { return Scenes.find(name, n); }

	public static void tap(string name, int n = 1)
	{
		Host.Tap(Host.ScreenPoint(find(name, n)));
		Host.Run(0.3f);
	}

	public static string text(string name) { return find(name).GetComponent<CustomFont>().text; }

	public static bool logged(string line) { return Host.log.Exists(l => l.Contains(line)); }

	// Runs the example program as a user does, with these arguments and commands; returns what it printed.
	public static string example(string args, string input)
	{
		ProcessStartInfo psi = new ProcessStartInfo("dotnet", "Yozhik.Example.dll " + args) {
			WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true
		};
		using (Process p = Process.Start(psi)) {
			p.StandardInput.Write(input);
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
