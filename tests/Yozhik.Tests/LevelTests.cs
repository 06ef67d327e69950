using System;
using System.IO;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using Xunit;

// The level (Game) and its scenario factories, played through the level scene.
public class LevelTests
{
	static int _loads;

	// A level of the test's own, shipped as the game's levels are: text assets under Resources (a new path each time, as loads are cached).
	static void custom(int time, string scenario)
	{
		string name = "LevelTests" + Environment.ProcessId + "_" + ++_loads, dir = Path.Combine(AppContext.BaseDirectory, "Resources", name);
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "config.json"), ("{'level_number': 3, 'background_l1': 'b', 'background_l2': 'b', 'foreground': 'f'," +
			"'foreground_dots': 'f', 'foreground_drops': 'f', 'number_of_required_coins': 20, 'level_time': " + time + ", 'hide_flash': false," +
			"'birds_generator_off': true, 'tree_texture': 't', 'landscape': {'t1x': 2.5, 't1y': 1, 'o1x': 0, 'o1y': -0.25," +
			"'t2x': 1, 't2y': 1, 'o2x': 0, 'o2y': 0, 't3x': 1, 't3y': 1, 'o3x': 0, 'o3y': 0}}").Replace('\'', '"'));
		File.WriteAllText(Path.Combine(dir, "scenario.json"), ("{'amplitude': 50, 'velocity': 250, 'length': 3000, 'type': 200, 'scenario': [" + scenario + "]}").Replace('\'', '"'));
		Game.setLevelAsset((TextAsset)Resources.Load(name + "/config"));
		Game.setLevelScenarioAsset((TextAsset)Resources.Load(name + "/scenario"));
		Directory.Delete(dir, true);
		Play.scene("LevelScene");
	}

	// Stones at 1.5 s (code 137) and trees, listed out of time order: two due before the level's 3 s time shift, one after.
	const string Rules = "{'time': 9, 'type': 500}, {'time': 1.5, 'type': 137, 'amplitude': 60.5}, {'time': 2.5, 'type': 501}, {'time': 0.5, 'type': 500}";

	static int number(string label) { return int.Parse(Regex.Match(Play.text(label), @"\d+").Value); }

	static int seconds() { string[] t = Play.text("timeLabel").Split(':'); return int.Parse(t[0]) * 60 + int.Parse(t[1]); }

	static int active(SinusoidalDrop._DropType type) { return SinusoidalDrop.allSinusoidalDropOfTypeAndActive(type, true).Count; }

	// Trees dropped in the field (the generator's template clone sits off it, at x 0).
	static int trees()
	{
		int n = 0;
		for (int k = 1; Play.find("tree", k) != null; k++) if (Play.find("tree", k).transform.position.x < -300) n++;
		return n;
	}

	static bool locked(int level) { return Play.find("levelButton(Clone)", level).transform.Find("lock").gameObject.active; }

	// Runs the level to the end of its score tally, god mode held on (isAGod, the inspector's switch, which the
	// god-mode effect turns off when it ends); with follow the hedgehog runs after the nearest coin.
	static void playOut(bool follow)
	{
		for (int f = 0; f < 30 * 90 && Play.find("scoreNextButton") == null; f++) {
			Game.sharedGame().isAGod = true;
			if (follow) {
				float x = Yezhi.main.transform.position.x, coin = float.MinValue;
				foreach (SinusoidalDrop d in SinusoidalDrop.allSinusoidalDropOfTypeAndActive(SinusoidalDrop._DropType.Coin, true))
					if (d.transform.position.x < x + 150) coin = Mathf.Max(coin, d.transform.position.x);
				if (coin > float.MinValue && Mathf.Abs(coin - x) > 5) Host.Key(coin < x ? KeyCode.RightArrow : KeyCode.LeftArrow, 0.02f);
			}
			Host.Frame();
		}
	}

	[Fact]
	public void everyLevelIsWonByItsCoinsUpToTheFinalSplash()
	{
		PlayerPrefs.DeleteAll();
		Play.level(1);
		int bank = 0;
		for (int n = 1; n <= 9; n++) {
			Play.start();
			playOut(true);
			Assert.Equal("Level " + ((n + 2) / 3) + "-" + ((n + 2) % 3 + 1), Play.text("levelLabel"));
			int score = number("scoreLabel"), surplus = number("coinsLabel") - number("bagScores");
			Assert.True(surplus >= 0, "level " + n + " lost");
			Assert.Equal(score + 100 * surplus, number("levelScores"));
			Assert.Equal(n - 1, GameConfig.lastDoneLevelNumber());
			Assert.Equal(bank += surplus, GameConfig.collectedCoinsWhileGame());
			Play.tap("scoreNextButton");
			Play.tap("winNextButton");
		}
		Assert.NotNull(Play.find("finalSplash"));
		Play.tap("congratulationButton");
		Host.Run(0.3f);
		Assert.Equal("LevelMenuScene", Application.loadedLevelName);
		Assert.False(locked(9));
	}

	[Fact]
	public void aLevelConfigAndScenarioAreReadAsTheSceneRunsThem()
	{
		custom(5, Rules);
		Game game = Game.sharedGame();
		Assert.Equal("Collect 20@ to win!", Play.text("splashText"));
		Assert.Null(Play.find("flash1"));
		Assert.NotNull(Play.find("background2"));
		Assert.Equal(new Vector2(2.5f, 1), game.landMaterial.GetTextureScale("_1Tex"));
		Assert.Equal(new Vector2(0, -0.25f), game.landMaterial.GetTextureOffset("_1Tex"));
		// Sorted, the trees due within the 3 s time shift are out at once; no cloud from an empty schedule.
		Assert.Equal(2, trees());
		Assert.Null(Play.find("cloud"));
		Play.start();
		Assert.Equal("00:04", Play.text("timeLabel"));
		game.isAGod = true;
		for (int i = 0; i < 9; i++) game.stoneGenerators[i].gameObject.active = i == 7;
		Host.Run(0.8f);
		Assert.Null(Play.find("stone"));
		Host.Run(1);
		Assert.Equal(new Vector3(0.7f, 0.7f, 0), Play.find("stone").transform.localScale);
		Play.tap("pauseButton");
		Assert.Equal("Level 2-1", Play.text("levelLabel"));
	}

	[Fact]
	public void litJsonConvertsNumbersAndSaysWhereTextIsMalformed()
	{
		JsonData d = JsonMapper.ToObject("{\"f\": 2.5, \"i\": 3, \"s\": \"a\\\"b\", \"b\": true}");
		Assert.Equal(2.5f, (float)d["f"]);
		Assert.Equal(3f, (float)d["i"]);
		Assert.Equal("a\"b", (string)d["s"]);
		Assert.Throws<InvalidCastException>(() => (int)d["f"]);
		Assert.Throws<InvalidCastException>(() => (string)d["i"]);
		Assert.Throws<InvalidCastException>(() => (bool)d["s"]);
		Assert.Throws<InvalidCastException>(() => (float)d["b"]);
		Exception e = Assert.ThrowsAny<Exception>(() => JsonMapper.ToObject("{\"a\": 1,\n \"b\" 2}"));
		Assert.Contains("line 2", e.Message);
	}

	[Fact]
	public void aLossSavesNothingAndAWinBanksItsSurplusOnce()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("userCollectedCoins", 40);
		GameConfig.setLastDoneLevelNumber(2);
		// Lost on time with 19 coins of 20, then by a stone: the bank stays, level 5 stays locked.
		custom(5, Rules);
		Play.start();
		for (int i = 0; i < 19; i++) Game.sharedGame().addCoin();
		playOut(false);
		Play.tap("scoreNextButton");
		Play.tap("failNextButton");
		Assert.True(locked(5));
		Assert.False(locked(4));
		custom(5, Rules);
		Play.start();
		Host.Run(2);
		Game.sharedGame().killPlayer(Play.find("stone"));
		Host.Run(2);
		Play.tap("failNextButton");
		Assert.True(locked(5));
		Assert.Equal(40, GameConfig.collectedCoinsWhileGame());
		Assert.Equal(2, GameConfig.lastDoneLevelNumber());
		// Won with 25 coins of 20: the bank gains 5 once, and the next level opens.
		custom(5, Rules);
		Play.start();
		for (int i = 0; i < 25; i++) Game.sharedGame().addCoin();
		playOut(false);
		Assert.Equal(45, GameConfig.collectedCoinsWhileGame());
		Assert.Equal(3, GameConfig.lastDoneLevelNumber());
		Play.tap("scoreNextButton");
		Play.tap("winNextButton");
		Assert.Equal("Collect 7@ to win!", Play.text("splashText"));
	}

	[Fact]
	public void theFirstLevelStepsThroughItsTutorial()
	{
		Play.level(1);
		foreach (string step in new[] { "Collect 1 coin", "to buy food", "and open new level", "How to play" }) {
			Assert.StartsWith(step, Play.text("splashText"));
			Assert.True(string.IsNullOrWhiteSpace(Play.text("timeLabel")));
			Play.tap("nextTaskButton");
		}
		Assert.Null(Play.find("nextTaskButton"));
		Assert.Null(Play.find("splashText"));
		Assert.Equal("00:29", Play.text("timeLabel"));
	}

	[Fact]
	public void pauseFreezesDropsAndTheTimerAndRestartReplaysTheLevel()
	{
		custom(30, Rules);
		Game.sharedGame().isAGod = true;
		Play.start();
		Host.Run(2);
		Play.tap("pauseButton");
		Transform stone = Play.find("stone").transform;
		Vector3 at = stone.position;
		string time = Play.text("timeLabel");
		Host.Run(2);
		Assert.Equal(at, stone.position);
		Assert.Equal(time, Play.text("timeLabel"));
		Play.tap("resumeButton");
		Host.Run(1);
		Assert.NotEqual(at, stone.position);
		Assert.NotEqual(time, Play.text("timeLabel"));
		Play.tap("pauseButton");
		Play.tap("restartButton");
		Assert.NotNull(Play.find("nextTaskButton"));
		Assert.Null(Play.find("stone"));
	}

	// Effects as a pickup applies them (PlatformTrigger calls applyEffect); coins at 0.2-0.6 s pass, slow stones come in three waves.
	[Fact]
	public void eachEffectDoesWhatItSays()
	{
		custom(40, "{'time': 0.2, 'type': 0}, {'time': 0.4, 'type': 0}, {'time': 0.6, 'type': 0}, {'time': 1, 'type': 100, 'velocity': 100}," +
			"{'time': 1.2, 'type': 101, 'velocity': 100}, {'time': 5, 'type': 102, 'velocity': 100}, {'time': 8.5, 'type': 103, 'velocity': 100}, {'time': 8.7, 'type': 104, 'velocity': 100}");
		Game game = Game.sharedGame();
		Play.start();
		Host.Run(6);
		game.applyEffect(Game.GameEffects.GodMode);
		game.killPlayer(Play.find("stone"));
		Host.Run(1);
		Assert.False(Yezhi.main.isFly());
		int stones = active(SinusoidalDrop._DropType.Stone), score = number("scoreLabel");
		Assert.Equal(3, stones);
		game.applyEffect(Game.GameEffects.DestroyStones);
		Host.Frame();
		Assert.Equal(score + 100 * stones, number("scoreLabel"));
		Assert.Equal(0, active(SinusoidalDrop._DropType.Stone));
		Host.Run(2.5f);
		int coins = active(SinusoidalDrop._DropType.Coin);
		game.applyEffect(Game.GameEffects.TransformStonesToMoney);
		Host.Frame();
		Assert.Equal(0, active(SinusoidalDrop._DropType.Stone));
		Assert.Equal(coins + 2, active(SinusoidalDrop._DropType.Coin));
		game.applyEffect(Game.GameEffects.Slowmotion);
		int time = seconds();
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal("x 1", Play.text("slowMoLabel"));
		Host.Run(4.6f);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.InRange(time - seconds(), 2, 3);
		Host.Run(1.5f);
		Assert.Equal(1, Time.timeScale);
		float y = Yezhi.main.transform.position.y;
		game.applyEffect(Game.GameEffects.Jump);
		Host.Run(0.5f);
		Assert.True(Yezhi.main.transform.position.y > y + 100);
		Assert.Equal("1 x", Play.text("rocketLabel"));
	}

	// God mode held on: without it Yezhi.kill counts the same hit once more (reported).
	[Fact]
	public void stonesSmashedInOneFlightScore100Then200()
	{
		custom(30, Rules);
		Game game = Game.sharedGame();
		game.isAGod = true;
		Play.start();
		Host.Run(2);
		SinusoidalDrop stone = Play.find("stone").GetComponent<SinusoidalDrop>();
		stone.pause();
		game.applyEffect(Game.GameEffects.Jump);
		Host.Run(0.7f);
		int score = number("scoreLabel");
		foreach (int points in new[] { 100, 200 }) {
			// Held under the flying hedgehog for two physics steps (0.1 s each), then taken away.
			for (int f = 0; f < 6; f++) {
				Vector3 y = Yezhi.main.transform.position;
				stone.transform.position = new Vector3(y.x, y.y - 25, y.z);
				Host.Frame();
			}
			Assert.Equal(score += points, number("scoreLabel"));
			stone.transform.position = new Vector3(-900, 0, 0);
			Host.Run(0.2f);
		}
	}
}
