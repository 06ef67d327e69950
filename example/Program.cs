/*
 * Reads `--screen WxH`, `--platform`, `--generation` and `--dpi` from the command line, each
 * overriding the engine's current value, and passes them to Host.Device. It then registers the
 * scene builders, loads Menu and steps one frame. After that it reads standard input line by line
 * until input ends or Host.quit is set. Each line is split on spaces and its words go to run; an
 * exception from a command prints as a `?` line and the loop goes on.
 */
using System;
using UnityEngine;

// The host: sets the device, loads the Menu scene and reads commands, one a line, from standard input.
public static class Program
{
	public static void Main(string[] args)
	{
		int width = Screen.width, height = Screen.height, dpi = 0;
		RuntimePlatform platform = Application.platform;
		iPhoneGeneration generation = iPhoneSettings.generation;
		// Arguments come in name/value pairs. A trailing name with no value is ignored, and
		// unknown names are skipped.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			string value = args[i + 1];
			switch (args[i]) {
				case "--screen":
					// `800x600` gives width 800 and height 600. A value without `x` throws here,
					// outside the command loop's catch.
					string[] wh = value.Split('x');
					width = int.Parse(wh[0]);
					height = int.Parse(wh[1]);
					break;
				case "--platform": platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value); break;
				case "--generation": generation = (iPhoneGeneration)Enum.Parse(typeof(iPhoneGeneration), value); break;
				case "--dpi": dpi = int.Parse(value); break;
			}
		}
		Host.Device(width, height, platform, generation, dpi);
		Scenes.register();
		Host.Load("Menu");
		Host.Frame();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				run(words);
			} catch (Exception e) {
				Console.WriteLine("? " + e.Message);
			}
		}
	}

	static void run(string[] w)
	{
		switch (w[0]) {
			case "tap":
				// The optional third word picks the n-th match, so `tap levelButton 3` taps the
				// third one; a missing name throws and is reported by Main.
				GameObject go = Scenes.find(w[1], w.Length > 2 ? int.Parse(w[2]) : 1);
				if (go == null) { Console.WriteLine("? no " + w[1]); return; }
				Host.Tap(Host.ScreenPoint(go));
				Host.Frame();
				break;
			case "key":
				// The key is held for the given seconds, then the host runs that same span so the
				// hold plays out.
				Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1]), float.Parse(w[2]));
				Host.Run(float.Parse(w[2]));
				break;
			case "wait":
				Host.Run(float.Parse(w[1]));
				break;
			case "show":
				foreach (string s in Scenes.show()) Console.WriteLine(s);
				break;
			case "serverable":
				new GameObject("serverable").AddComponent<Serverable>().serverAddress = w[1];
				Host.Frame();
				break;
			default:
				Console.WriteLine("? commands: tap NAME [N], key KEYCODE SECONDS, wait SECONDS, show, serverable ADDRESS");
				break;
		}
	}
}
