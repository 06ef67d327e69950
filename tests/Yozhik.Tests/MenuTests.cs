/*
 * Drives the game's menu-side scenes through the Play and Host helpers and checks what each screen
 * shows, plays and saves. Each test enters a scene with Play.scene or by tapping a button,
 * advances time with Host.Run or Host.Frame, and then reads objects back through Play.find, their
 * renderers' materials, their transforms and PlayerPrefs. Saved progress and sound flags live in
 * PlayerPrefs, so several tests first clear them with DeleteAll and seed keys such as
 * lastDoneLevelNumber. Tests that change the device or Host.quit restore them in a finally block,
 * so a failure does not leak into later tests.
 */
using System;
using UnityEngine;
using Xunit;

// Menu, scene loading, level menu, intro, buttons, help, stats and scenery, through the example's scenes.
public class MenuTests
{
	/// <summary>
	/// True when Play.find returns an object for the name and the 1-based index n, which separates
	/// clones that share a name such as levelButton(Clone).
	/// </summary>
	static bool shown(string name, int n = 1) { return Play.find(name, n) != null; }

	static string scene { get { return Application.loadedLevelName; } }

	/// <summary>
	/// Reads through renderer.material, which in the stub Renderer is the renderer's own copy, so
	/// Same and NotSame compare the texture references that the buttons put in _MainTex.
	/// </summary>
	static Texture shownTexture(string name) { return Play.find(name).renderer.material.mainTexture; }

	[Fact]
	public void menuOpensAndClosesShareConfigAndScoreViewsAndTogglesSoundAndMusic()
	{
		Play.scene("Menu");
		// On a fresh menu the share, config and score panels all start hidden.
		Assert.False(shown("twitterButton") || shown("soundButton") || shown("scoreLine"));
		Play.tap("shareButton");
		Assert.True(shown("twitterButton") && shown("youtubeButton"));
		Play.tap("shareButton");
		Assert.False(shown("twitterButton") || shown("youtubeButton"));
		Play.tap("configButton");
		Assert.True(shown("soundButton") && shown("musicButton"));

		bool sound = GameConfig.soundIsOn(), music = GameConfig.musicIsOn();
		AudioSource audio = Play.find("Main Camera").GetComponent<AudioSource>();
		// On loading, the camera's music source plays exactly when the saved music flag is on,
		// whatever that flag was before the test.
		Assert.Equal(music, audio.isPlaying);
		Texture icon = shownTexture("soundButton");
		Play.tap("soundButton");
		Play.tap("musicButton");
		Assert.NotSame(icon, shownTexture("soundButton"));
		// The -1 default makes a missing key fail; after one tap the stored value is the opposite
		// of the starting flag (0 if sound was on, 1 if it was off).
		Assert.Equal(sound ? 0 : 1, PlayerPrefs.GetInt("soundOn", -1));
		Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("musicOn", -1));
		Assert.Equal(!music, audio.isPlaying);

		// The flags hold across scenes: the menu opens again with the music as it was left.
		Play.scene("Menu");
		Assert.Equal(!music, Play.find("Main Camera").GetComponent<AudioSource>().isPlaying);
		// The second pair of taps turns both flags back to their starting values, so the test
		// leaves PlayerPrefs as it found them.
		Play.tap("configButton");
		Play.tap("musicButton");
		Play.tap("soundButton");
		Assert.Equal(music, Play.find("Main Camera").GetComponent<AudioSource>().isPlaying);
		Assert.Equal(sound, GameConfig.soundIsOn());
		Play.tap("configButton");
		Assert.False(shown("soundButton"));

		Play.tap("scoreButton");
		Assert.False(shown("playButton"));
		// The material is fetched before time runs, so the same object is checked after one second
		// for a scrolled texture offset.
		Material line = Play.find("scoreLine").renderer.material;
		Host.Run(1);
		Assert.NotEqual(0f, line.mainTextureOffset.x);
		Play.tap("scoreButton");
		Assert.True(shown("playButton") && !shown("scoreLine"));
	}

	[Theory]
	[InlineData("playButton", "LevelScene")]
	[InlineData("levelsButton", "LevelMenuScene")]
	[InlineData("statsButton", "StatsScene")]
	[InlineData("helpButton", "HelpScene")]
	public void menuButtonsLoadTheirScenes(string button, string loaded)
	{
		Play.scene("Menu");
		Play.tap(button);
		// Play.tap evidently completes the load, since the scene name is checked with no extra
		// frames.
		Assert.Equal(loaded, scene);
	}

	[Fact]
	public void scenesShowTheLoaderWhileStartingClearMemoryOnLeavingAndLoadOnceForTwoTaps()
	{
		Play.scene("StatsScene");
		// Right after the load the loader clone stands at z 2200, and a single frame is enough to
		// remove it.
		Assert.Equal(2200f, Play.find("Loader(Clone)").transform.position.z);
		Host.Frame();
		Assert.False(shown("Loader(Clone)"));

		PlayerPrefs.DeleteAll();
		// With level 1 done (stored as 0), button 2 opens a playable level, which gives coins to
		// count before leaving.
		PlayerPrefs.SetInt("lastDoneLevelNumber", 0);
		Play.scene("LevelMenuScene");
		Play.tap("levelButton(Clone)", 2);
		Play.start();
		Host.Run(5);
		Assert.NotEmpty(SinusoidalDrop.allSinusoidalDropOfTypeAndActive(SinusoidalDrop._DropType.Coin, true));
		Play.tap("pauseButton");
		Play.tap("menuButton");
		Assert.Equal("Menu", scene);
		// Leaving through the menu must empty the drop lists for both flag values, active and
		// inactive, not just hide the coins.
		Assert.Empty(SinusoidalDrop.allSinusoidalDropOfTypeAndActive(SinusoidalDrop._DropType.Coin, true));
		Assert.Empty(SinusoidalDrop.allSinusoidalDropOfTypeAndActive(SinusoidalDrop._DropType.Coin, false));

		// Two buttons pressed together: the first starts the load, the second is ignored.
		Host.Tap(Host.ScreenPoint(Play.find("levelsButton")));
		Host.Tap(Host.ScreenPoint(Play.find("statsButton")));
		// 0.3 s gives the first tap's load time to finish, so the scene name shows which of the
		// two taps won.
		Host.Run(0.3f);
		Assert.Equal("LevelMenuScene", scene);
	}

	[Fact]
	public void backKeyReturnsScenesToTheMenuAndQuitsFromTheMenu()
	{
		try {
			foreach (string name in new[] { "LevelMenuScene", "HelpScene", "StatsScene" }) {
				Play.scene(name);
				// Escape is held for 1/30 s, and 0.1 s then lets the scene react before the
				// checks.
				Host.Key(KeyCode.Escape, 1 / 30f);
				Host.Run(0.1f);
				Assert.Equal("Menu", scene);
				Assert.False(Host.quit);
			}
			// After the loop the menu itself is loaded, so the same key must now set Host.quit
			// instead of changing the scene.
			Host.Key(KeyCode.Escape, 1 / 30f);
			Host.Run(0.1f);
			Assert.True(Host.quit);
		} finally {
			// Reset even on failure, because the flag would otherwise stay set for the other
			// tests.
			Host.quit = false;
		}
	}

	[Fact]
	public void shareRateAndPolicyButtonsOpenTheirAddresses()
	{
		Play.scene("Menu");
		Play.tap("shareButton");
		Play.tap("twitterButton");
		Play.tap("youtubeButton");
		Play.tap("policyButton");
		// The expected addresses come from GameConfig, so the test checks that each button logs an
		// OpenURL with its own address without writing any address down.
		Assert.True(Play.logged("OpenURL " + GameConfig.twitterURL()));
		Assert.True(Play.logged("OpenURL " + GameConfig.youTubeURL()));
		Assert.True(Play.logged("OpenURL " + GameConfig.policyURL()));
		Play.scene("StatsScene");
		Play.tap("rateButton");
		Assert.True(Play.logged("OpenURL " + GameConfig.rateYozhikURL()));
	}

	[Fact]
	public void smallDevicesScaleTheScalableUI()
	{
		Play.scene("Menu");
		float logoY = Play.find("logo").transform.position.y;
		try {
			// A 1024x768 iPhone 3GS device makes the scalable groups grow by 1.25.
			Host.Device(1024, 768, RuntimePlatform.IPhonePlayer, iPhoneGeneration.iPhone3GS, 0);
			Play.scene("Menu");
			Assert.Equal(1.25f, Play.find("centralButtonGroup").transform.localScale.x, 3);
			Assert.Equal(1.25f, Play.find("logo").transform.localScale.y, 3);
			// The logo keeps its offset from the top, scaled too.
			Assert.Equal(logoY + 20 * 1.25f, Play.find("logo").transform.position.y, 3);
		} finally {
			// Restores the default device, so the other tests keep the screen on which logoY was
			// measured.
			Play.freshDevice();
		}
	}

	[Fact]
	public void theLogoFollowsTheScreenAspect()
	{
		// Only the wider 1280x768 screen makes the example report that there is no logo to tap.
		Assert.DoesNotContain("? no logo", Play.example("--screen 1024x768", "tap logo\n"));
		Assert.Contains("? no logo", Play.example("--screen 1280x768", "tap logo\n"));
	}

	[Fact]
	public void levelMenuShowsLocksAndCoinsFromProgressAndOpensOnlyOpenLevels()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("lastDoneLevelNumber", 0);
		// Storage is 0-based: level0 keys belong to button 1, so two bonus coins light coin1 and
		// coin2 on the first button and leave coin3 off.
		PlayerPrefs.SetInt("level0CollectedBonusCoins", 2);
		Play.scene("LevelMenuScene");
		// There are exactly nine level buttons: the ninth is found and a tenth is not.
		Assert.True(shown("levelButton(Clone)", 9) && !shown("levelButton(Clone)", 10));
		Func<int, string, bool> part = (n, name) => Play.find("levelButton(Clone)", n).transform.Find(name).gameObject.active;
		Assert.Equal(new[] { false, true, true, false }, new[] { part(1, "lock"), part(1, "coin1"), part(1, "coin2"), part(1, "coin3") });
		// Level 2 is the next one to play, so it is unlocked but has no coins yet; levels 3 to 9
		// stay locked.
		Assert.Equal(new[] { false, false }, new[] { part(2, "lock"), part(2, "coin1") });
		for (int n = 3; n <= 9; n++) Assert.True(part(n, "lock") && !part(n, "coin1"));
		Vector3 first = Play.find("levelButton(Clone)", 1).transform.position, last = Play.find("levelButton(Clone)", 9).transform.position;
		// The buttons span a grid from (200, 200) for level 1 to (-200, -200) for level 9.
		Assert.Equal(new[] { 200f, 200f, -200f, -200f }, new[] { first.x, first.y, last.x, last.y });

		// A locked button leaves the menu in place.
		Play.tap("levelButton(Clone)", 3);
		Assert.Equal("LevelMenuScene", scene);
		// A Clickable reacts on the touch's frame.
		Host.Tap(Host.ScreenPoint(Play.find("levelButton(Clone)", 2)));
		Host.Frame();
		Assert.Equal("LevelScene", scene);
		// The splash text is checked one frame after the scene change; level 2 asks for 4 coins.
		Host.Frame();
		Assert.Equal("Collect 4@ to win!", Play.text("splashText"));
	}

	[Fact]
	public void level1OpensThroughTheIntroWhichStepsThroughItsTimelineThenLoadsTheLevel()
	{
		PlayerPrefs.DeleteAll();
		Play.scene("LevelMenuScene");
		Play.tap("levelButton(Clone)", 1);
		Assert.Equal("Intro", scene);
		Assert.False(shown("yezhi"));
		// The timeline is checked at cumulative times: 2.5 s (hedgehog and first caption), 11.5 s,
		// 15.5 s, 24.5 s (still Intro) and 32.5 s (the level has loaded).
		Host.Run(2.5f);
		Assert.True(shown("yezhi"));
		Assert.Equal("A hedgehog family lives in the hills", Play.text("text"));
		Host.Run(9);
		// At 11.5 s every thought has popped; the first ones have settled at their normal size.
		for (int n = 0; n < 10; n++) Assert.True(Play.find("think" + n).renderer.enabled);
		Assert.Contains(1.0f, thinkScales());
		Assert.False(Play.find("crow").renderer.enabled);
		Host.Run(4);
		// At 15.5 s the bangs have gone off and drift up, the thoughts are gone, the crow is out.
		Assert.True(Play.find("bang0").renderer.enabled && Play.find("bang2").renderer.enabled);
		Assert.True(Play.find("bang0").transform.position.y > 0);
		Assert.False(Play.find("think0").renderer.enabled);
		Assert.True(Play.find("crow").renderer.enabled);
		Host.Run(9);
		Assert.Equal("Intro", scene);
		Host.Run(8);
		Assert.Equal("LevelScene", scene);
		Assert.Equal("Collect 1 coin", Play.text("splashText"));
	}

	/// <summary>
	/// Rounded to 3 decimals so that a thought settled at scale 1 matches 1.0 exactly despite float
	/// drift.
	/// </summary>
	static float[] thinkScales()
	{
		float[] s = new float[10];
		for (int n = 0; n < 10; n++) s[n] = (float)Math.Round(Play.find("think" + n).transform.localScale.x, 3);
		return s;
	}

	[Fact]
	public void buttonsReactAfterThePressAndOncePerTouch()
	{
		Play.scene("Menu");
		Button share = Play.find("shareButton").GetComponent<Button>();
		Host.Tap(Host.ScreenPoint(share.gameObject));
		// One frame after the press the button shows its selected texture but has not yet acted;
		// by 0.3 s it is back to normal and the share panel is open.
		Host.Frame();
		Assert.Same(share.selected, shownTexture("shareButton"));
		Assert.False(shown("twitterButton"));
		Host.Run(0.3f);
		Assert.Same(share.normal, shownTexture("shareButton"));
		Assert.True(shown("twitterButton"));

		// A held touch counts once; a touch on nothing does nothing.
		Host.Touch(Host.ScreenPoint(Play.find("configButton")), 1.5f);
		Host.Run(1.6f);
		Assert.True(shown("soundButton"));
		// (300, 400) hits no button, so both panels stay open and Host.log stays empty.
		Host.Tap(new Vector2(300, 400));
		Host.Run(0.3f);
		Assert.True(shown("soundButton") && shown("twitterButton"));
		Assert.Empty(Host.log);

		// A disabled button keeps its off texture when shown again and through a touch, and sends nothing.
		Button levels = Play.find("levelsButton").GetComponent<Button>();
		levels.setEnabled(false);
		// Deactivating and reactivating checks that showing the button again does not bring back
		// its normal texture.
		levels.gameObject.active = false;
		levels.gameObject.active = true;
		Assert.Same(levels.off, shownTexture("levelsButton"));
		Play.tap("levelsButton");
		Assert.Same(levels.off, shownTexture("levelsButton"));
		Assert.Equal("Menu", scene);
	}

	[Fact]
	public void helpSlidesStepWithinTheirBounds()
	{
		Play.scene("HelpScene");
		Assert.Equal("Touch left or right side to run", Play.text("slideDescription"));
		// There are three slides: the left arrow is hidden on the first and the right arrow on the
		// last.
		Assert.False(shown("leftArrow"));
		Play.tap("rightArrow");
		Assert.Equal("Collect coins and helmets", Play.text("slideDescription"));
		Assert.True(shown("leftArrow") && shown("rightArrow"));
		Play.tap("rightArrow");
		Assert.Equal("Avoid stones", Play.text("slideDescription"));
		Assert.False(shown("rightArrow"));
		Play.tap("leftArrow");
		Assert.Equal("Collect coins and helmets", Play.text("slideDescription"));
		Play.tap("backButton");
		Assert.Equal("Menu", scene);
	}

	[Fact]
	public void statsShowTheSavedCoinsScoresAndTheHelmetOfTheLastDoneLevel()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("userCollectedCoins", 45);
		PlayerPrefs.SetInt("level0BestScore", 1900);
		PlayerPrefs.SetInt("level2BestScore", 700);
		PlayerPrefs.SetInt("lastDoneLevelNumber", 2);
		Play.scene("StatsScene");
		Assert.Equal("45", Play.text("coinsLabel"));
		Assert.Equal("2600", Play.text("scoreLabel"));
		Assert.Equal("helmet14", Play.find("helmet").renderer.material.name);
		Play.tap("backButton");
		Assert.Equal("Menu", scene);
	}

	[Fact]
	public void theHelpWalkerFollowsArrowsAndTouchHalvesWithinTheScreen()
	{
		Play.scene("HelpScene");
		Transform walker = Play.find("walker").transform;
		// Two seconds of the right arrow leave the walker near -200; the one-second touch that
		// follows adds about 100, so it moves about 100 units a second.
		Host.Key(KeyCode.RightArrow, 2);
		Host.Run(2);
		float x = walker.position.x;
		Assert.InRange(x, -210, -190);
		// A touch on the screen's left half walks the other way.
		Host.Touch(new Vector2(50, 50), 1);
		Host.Run(1);
		Assert.InRange(walker.position.x - x, 90, 110);
		Host.Key(KeyCode.LeftArrow, 8);
		Host.Run(8);
		// 384 * 1024 / 768 is 512, so the edge is 462; eight seconds at about 100 units a second
		// would carry the walker far past it, so it must be held within 11 units of that edge.
		float edge = 384 * 1024 / 768f - 50;
		Assert.InRange(walker.position.x, edge - 11, edge);
		// Walking never changes the height, which stays at -330.
		Assert.Equal(-330f, walker.position.y);
	}

	[Fact]
	public void sceneryMovesAndStopsWhilePaused()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("lastDoneLevelNumber", 2);
		Play.scene("LevelMenuScene");
		Play.tap("levelButton(Clone)", 4);
		Play.start();
		GameObject sun = Play.find("sun"), rays = Play.find("sunRays"), sky = Play.find("background1"), flash = Play.find("flash2");
		GameObject tree = Play.find("tree"), cloud = Play.find("cloud"), bee = Play.find("bee");
		Vector3 beeAt = bee.transform.position, sunAt = sun.transform.position, treeAt = tree.transform.position, cloudAt = cloud.transform.position;
		float raysAt = rays.transform.rotation.eulerAngles.z, flashAt = flash.renderer.material.mainTextureOffset.x;
		Color skyAt = sky.renderer.material.color;
		Host.Run(1);
		Assert.NotEqual(sunAt, sun.transform.position);
		// After one second the sun lies 300 units from (-470, 0) at its own depth, which is the
		// radius of its path.
		Assert.Equal(300f, Vector3.Distance(sun.transform.position, new Vector3(-470, 0, sun.transform.position.z)), 1);
		// The rays turn 100 degrees a second; the modulo keeps the expectation within the 0-360
		// range that eulerAngles reports once the sum passes 360.
		Assert.Equal((raysAt + 100) % 360, rays.transform.rotation.eulerAngles.z, 0);
		Assert.NotEqual(flashAt, flash.renderer.material.mainTextureOffset.x);
		Assert.NotEqual(skyAt, sky.renderer.material.color);
		// The second background's _TintColor follows the sky colour as it changes.
		Assert.Equal(sky.renderer.material.color, Play.find("background2").renderer.material.GetColor("_TintColor"));
		// Trees drift 100 units a second; clouds move between 60 and 100 in the same time.
		Assert.Equal(treeAt.x + 100, tree.transform.position.x, 0);
		Assert.InRange(cloud.transform.position.x - cloudAt.x, 60, 100);
		Assert.NotEqual(beeAt, bee.transform.position);

		Play.tap("pauseButton");
		sunAt = sun.transform.position;
		treeAt = tree.transform.position;
		raysAt = rays.transform.rotation.eulerAngles.z;
		// While paused, a further second changes neither position nor angle.
		Host.Run(1);
		Assert.Equal(sunAt, sun.transform.position);
		Assert.Equal(treeAt, tree.transform.position);
		Assert.Equal(raysAt, rays.transform.rotation.eulerAngles.z);
	}

	// The menu's TimerbasedFactory: a cloud at most every 5 s, from its pool, drifting right.
	[Fact]
	public void menuCloudsComeOnATimer()
	{
		Play.scene("Menu");
		// At 4.8 s the first 5 s interval has not passed, so there is no cloud yet.
		Host.Run(4.8f);
		Assert.Null(Play.find("cloud"));
		Host.Run(30);
		int clouds = 0;
		while (Play.find("cloud", clouds + 1) != null) clouds++;
		Assert.InRange(clouds, 1, 4);
		Transform cloud = Play.find("cloud").transform;
		float x = cloud.position.x;
		Host.Run(1);
		Assert.True(cloud.position.x > x);
	}

	[Fact]
	public void aUserSessionWinsLevel1AndTheLevelMenuThenOpensLevel2()
	{
		string session = "tap levelsButton\nwait 1\ntap levelButton(Clone) 1\nwait 40\n"
			+ "tap nextTaskButton\nwait 1\ntap nextTaskButton\nwait 1\ntap nextTaskButton\nwait 1\ntap nextTaskButton\nwait 45\n"
			+ "show\ntap scoreMenuButton\nwait 1\ntap levelsButton\nwait 1\nshow\ntap levelButton(Clone) 2\nwait 1\nshow\n";
		// Splitting on "scene " gives the text before the first show plus one part for each of the
		// three show commands, so there are 4 parts.
		string[] shows = Play.example("", session).Split("scene ");
		Assert.Equal(4, shows.Length);
		Assert.StartsWith("LevelScene", shows[1]);
		// 00:00 on the timer and a score menu button show that level 1 ran to its end before the
		// first show.
		Assert.Contains("timeLabel: 00:00", shows[1]);
		Assert.Contains("scoreMenuButton", shows[1]);
		Assert.StartsWith("LevelMenuScene", shows[2]);
		// Winning level 1 unlocks level 2 only, and the third show is level 2's splash asking for
		// 4 coins.
		Assert.Contains("level 2 open", shows[2]);
		Assert.Contains("level 3 locked", shows[2]);
		Assert.StartsWith("LevelScene", shows[3]);
		Assert.Contains("Collect 4@ to win!", shows[3]);
	}
}
