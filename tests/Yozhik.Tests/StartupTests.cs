using System;
using System.Collections;
using Facebook;
using UnityEngine;
using Xunit;

// Start-up (Main), settings and progress (GameConfig), camera fitting, the network test and the small utilities.
public class StartupTests
{
	[Fact]
	public void startPacesFramesAndReadsSettingsOnce()
	{
		Application.targetFrameRate = -1;
		Time.fixedDeltaTime = 0.02f;
		Time.maximumDeltaTime = 1 / 3f;
		QualitySettings.vSyncCount = 1;
		Play.scene("Menu");
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(0.1f, Time.fixedDeltaTime);
		Assert.Equal(0.4f, Time.maximumDeltaTime);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.False(Main.hasMoreThanOneCore());
		// GameConfig.init has run by now; a later scene's Start must not read the settings again.
		bool sound = GameConfig.soundIsOn();
		PlayerPrefs.SetInt("soundOn", sound ? 0 : 1);
		Play.scene("Menu");
		Assert.Equal(sound, GameConfig.soundIsOn());
		PlayerPrefs.SetInt("soundOn", sound ? 1 : 0);
	}

	// Each case is a fresh device: Main caches the aspect ratio (HelpScene never asks for it) and only
	// ever raises the size multiplier, so the multiplier and texture limit start from their defaults.
	static void device(int w, int h, RuntimePlatform platform, iPhoneGeneration generation, int dpi, int limit, float size, FilterMode filter)
	{
		Play.freshDevice();
		// Loaded art imported as Point: scene art is Bilinear already, so only this shows whether Start set it.
		Texture2D art = new Texture2D(64, 64);
		art.filterMode = FilterMode.Point;
		Host.Device(w, h, platform, generation, dpi);
		Play.scene("HelpScene");
		Assert.Equal(limit, QualitySettings.masterTextureLimit);
		Assert.Equal(size, GameConfig.resizeMultipler());
		Assert.Equal(filter, art.filterMode);
		Assert.Equal(platform == RuntimePlatform.Android && Environment.ProcessorCount > 1, Main.hasMoreThanOneCore());
	}

	[Fact]
	public void startSetsTextureLimitSizeAndFilterPerDevice()
	{
		try {
			device(480, 320, RuntimePlatform.IPhonePlayer, iPhoneGeneration.iPhone3GS, 0, 1, 1.25f, FilterMode.Bilinear);
			device(480, 320, RuntimePlatform.Android, iPhoneGeneration.Unknown, 160, 0, 1.25f, FilterMode.Point);
			device(1280, 800, RuntimePlatform.Android, iPhoneGeneration.Unknown, 160, 0, 1, FilterMode.Point);
			device(1024, 768, RuntimePlatform.LinuxPlayer, iPhoneGeneration.Unknown, 0, 0, 1, FilterMode.Bilinear);
		} finally {
			Play.freshDevice();
		}
	}

	[Fact]
	public void bestScoresOnlyRiseAndAllNineLevelsSumInStats()
	{
		PlayerPrefs.DeleteAll();
		Assert.True(GameConfig.isRunFirst());
		GameConfig.itRunOnce();
		Assert.False(GameConfig.isRunFirst());
		// What won levels save (Game.updateScores): the first and the last level's best scores, the bank.
		GameConfig.updateBestScoreForLevel(0, 500);
		GameConfig.updateBestScoreForLevel(0, 300);
		GameConfig.updateBestScoreForLevel(8, 200);
		PlayerPrefs.SetInt("userCollectedCoins", 45);
		Play.scene("Menu");
		Play.tap("statsButton");
		Assert.Equal("45", Play.text("coinsLabel"));
		Assert.Equal("700", Play.text("scoreLabel"));
	}

	[Fact]
	public void levelCameraFitsPlayfieldAndFollowsHedgehogOnWideScreens()
	{
		try {
			PlayerPrefs.DeleteAll();
			Play.level(1);
			Play.start();
			Host.Key(KeyCode.RightArrow, 1);
			Host.Run(1);
			// 4:3 shows the whole 1024x768 playfield: the camera has nothing to follow.
			Assert.Equal(384f, Camera.main.orthographicSize);
			Assert.Equal(new Vector3(-512, 140, 3000), Camera.main.transform.position);
			Host.Device(2048, 1024, RuntimePlatform.LinuxPlayer, iPhoneGeneration.Unknown, 0);
			Play.level(1);
			Play.start();
			Assert.Equal(256f, Camera.main.orthographicSize);
			Host.Key(KeyCode.RightArrow, 1);
			Host.Run(1);
			// 2:1 shows the playfield's full width; the camera follows the hedgehog down to its limit (y 12).
			Assert.Equal(-512f, Camera.main.transform.position.x);
			Assert.InRange(Camera.main.transform.position.y, 12f, 139f);
		} finally {
			Host.Device(1024, 768, RuntimePlatform.LinuxPlayer, iPhoneGeneration.Unknown, 0);
		}
	}

	// The host is this process at 1024x768 (its listener stays open until the run ends); the 1920x1080 example joins it.
	[Fact]
	public void serverableJoinsAHostOnThisMachine()
	{
		Assert.Contains("Ooops!", Play.example("--screen 1920x1080", "serverable 127.0.0.1\n"));
		Play.scene("Menu");
		new GameObject("serverable").AddComponent<Serverable>().serverAddress = "127.0.0.1";
		Host.Frame();
		Assert.True(Play.logged("Just test"));
		Assert.Contains("Connection success!", Play.example("--screen 1920x1080", "serverable 127.0.0.1\n"));
	}

	[Fact]
	public void introShufflesThoughtsVector5SortsByTimeFacebookErrorNamesItsType()
	{
		Play.scene("Intro");
		string[] names = Array.ConvertAll(Camera.main.GetComponent<Intro>().thinks, t => t.gameObject.name);
		string shuffled = string.Join(",", names);
		Array.Sort(names, StringComparer.Ordinal);
		string all = string.Join(",", names);
		Assert.Equal("think0,think1,think2,think3,think4,think5,think6,think7,think8,think9", all);
		Assert.NotEqual(all, shuffled);
		ArrayList rules = new ArrayList { new Vector5(0, 0, 0, 3, 0), new Vector5(0, 0, 0, 1, 1), new Vector5(0, 0, 0, 2, 2) };
		rules.Sort();
		Assert.Equal(new[] { 1f, 2f, 3f }, Array.ConvertAll(rules.ToArray(), v => ((Vector5)v).w));
		string text = new FacebookAPIException("OAuthException", "bad token").ToString();
		Assert.StartsWith("OAuthException: ", text);
		Assert.Contains("bad token", text);
	}
}
