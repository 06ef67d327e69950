using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The hedgehog, the drops it meets, the land under them and the sprites, animations and text that show them.
public class PlayerTests
{
	static Transform yezhi { get { return Yezhi.main.transform; } }

	static float ground(float x) { return Game.sharedGame().landBuilder.yFromCurrentMeshForOffset(x); }

	static void onGround() { Assert.Equal(ground(yezhi.position.x), yezhi.position.y, 3); }

	// A drop popped from its generator's pool as the generator does, dx from the hedgehog; with a length this
	// long its phase stays where restart() puts it (150 rad), so it flies level at that height (at 4:3).
	static SinusoidalDrop drop(SinusoidalScenariobasedFactory generator, float dx, float height, float speed = 200)
	{
		SinusoidalDrop d = ObjectPool.sharedPool().pop(generator.template).GetComponent<SinusoidalDrop>();
		d.configurate(speed, height / Mathf.Cos(150), 1e9f);
		d.transform.position = new Vector3(yezhi.position.x + dx, height, 0);
		return d;
	}

	// Level with the middle of the hedgehog's box.
	static float middle { get { return yezhi.position.y + 60; } }

	// Whether the object's main sprite shows one of count frames from first of a columns x rows sheet.
	static bool plays(string name, int first, int count, int columns, int rows)
	{
		Vector2 uv = Play.find(name).GetComponent<MeshFilter>().mesh.uv[1];
		for (int k = first; k < first + count; k++)
			if (Mathf.Abs(uv.x - k % columns / (float)columns) < 1e-4f && Mathf.Abs(uv.y - (1 - (k / columns + 1) / (float)rows)) < 1e-4f) return true;
		return false;
	}

	// The text a label's glyph sprites show, read back from their UVs through the font's atlas (512 px).
	static string shown(GameObject label)
	{
		Dictionary<string, char> atlas = new Dictionary<string, char>();
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Fonts/font.txt"))) {
			Dictionary<string, int> v = new Dictionary<string, int>();
			foreach (string e in line.Split(' ')) if (e.Contains("=")) v[e.Split('=')[0]] = int.Parse(e.Split('=')[1]);
			atlas[v["x"] + "," + (v["y"] + v["height"])] = (char)v["id"];
		}
		Vector2[] uv = label.GetComponent<MeshFilter>().mesh.uv;
		string s = "";
		for (int i = 5; i < uv.Length; i += 4) s += atlas[Mathf.RoundToInt(uv[i].x * 512) + "," + Mathf.RoundToInt((1 - uv[i].y) * 512)];
		return s;
	}

	// Screen right is -x (the camera looks back along z): arrows and touch halves run it, faster the longer
	// it runs, between -900 and -5, and its feet stay on the ground at its x (Spline).
	[Fact]
	public void hedgehogRunsByArrowsAndTouchesWithinItsBoundsOnTheGround()
	{
		Play.level(2);
		Play.start();
		Host.Key(KeyCode.LeftArrow, 0.5f);
		Host.Run(0.5f);
		Assert.Equal(-5, yezhi.position.x);
		Host.Key(KeyCode.RightArrow, 3.5f);
		Host.Run(1);
		float first = -5 - yezhi.position.x;
		onGround();
		Host.Run(1);
		float second = -5 - yezhi.position.x - first;
		onGround();
		Assert.True(first > 200 && second > first + 40, first + " then " + second);
		Host.Run(1.5f);
		Assert.Equal(-900, yezhi.position.x);
		onGround();
		Host.Touch(new Vector2(Screen.width * 0.25f, 300), 1);
		Host.Run(1);
		Assert.InRange(yezhi.position.x, -700, -600);
		Host.Touch(new Vector2(Screen.width * 0.75f, 300), 0.5f);
		Host.Run(0.5f);
		Assert.InRange(yezhi.position.x, -800, -700);
		onGround();
	}

	// No rocket, no flight; a rocket lifts it off the ground with the smoke's launch, and a stone met on the
	// way down is smashed (pop text) and bounces it up again, so it lands later than a plain 1.6 s flight.
	[Fact]
	public void rocketLiftsItOffTheGroundBouncesOnAStoneAndLands()
	{
		Play.level(2);
		Play.start();
		Host.Key(KeyCode.Space, 0.2f);
		Host.Run(0.2f);
		Assert.Null(Play.find("rocket"));
		Yezhi.main.giveRocket();
		Host.Key(KeyCode.Space, 0.1f);
		Host.Run(0.1f);
		Assert.NotNull(Play.find("rocket"));
		Assert.Null(Play.find("shadow"));
		Assert.Equal("0 x", Play.text("rocketLabel"));
		Assert.True(plays("smoke", 2, 6, 4, 2));
		drop(Game.sharedGame().stoneGenerators[0], -140, 360, 100);
		Host.Run(0.6f);
		Assert.True(yezhi.position.y > ground(yezhi.position.x) + 300);
		Assert.True(plays("smoke", 0, 2, 4, 2));
		// The smash's pop text shows when the stone is hit and goes a second later (DestroyByTimer).
		float popAt = -1, end = Time.time + 1.3f;
		while (Time.time < end - 0.01f) {
			Host.Frame();
			if (popAt < 0 && Play.find("stoneSplash") != null) popAt = Time.time;
		}
		Assert.NotNull(Play.find("rocket"));
		Assert.True(popAt >= 0);
		Host.Run(popAt + 1.2f - Time.time);
		Assert.Null(Play.find("stoneSplash"));
		Host.Run(end + 1 - Time.time);
		Assert.Null(Play.find("rocket"));
		Assert.NotNull(Play.find("shadow"));
		onGround();
	}

	// A helmet picked up is worn; a stone breaks it (its destroy animation, then hidden) and the hedgehog
	// walks on; the next stone kills it: the fail pose, no shadow, no running, a fall off the screen.
	[Fact]
	public void helmetTakesOneStoneAndTheNextStoneKills()
	{
		Play.level(2);
		Play.start();
		Game g = Game.sharedGame();
		Assert.False(Play.find("helmet").renderer.enabled);
		drop(g.helmetGenerator, -300, middle);
		Host.Run(1.5f);
		Assert.True(Play.find("helmet").renderer.enabled);
		Assert.Equal("+300", shown(Play.find("splash")));
		drop(g.stoneGenerators[0], -300, middle);
		Host.Run(1.5f);
		Assert.True(plays("helmet", 2, 5, 4, 2));
		Host.Run(1);
		Assert.False(Play.find("helmet").renderer.enabled);
		Assert.NotNull(Play.find("shadow"));
		onGround();
		drop(g.stoneGenerators[1], -300, middle);
		Host.Run(1.5f);
		Assert.Null(Play.find("shadow"));
		Assert.True(plays("body", 14, 3, 8, 4));
		Host.Key(KeyCode.RightArrow, 1.5f);
		Host.Run(1.5f);
		Assert.Equal(-5, yezhi.position.x, 3);
		Assert.True(yezhi.position.y < -300);
	}

	// The slow motion key needs one in stock and spends it; the hedgehog then still runs its real-time pace.
	[Fact]
	public void slowMotionKeyKeepsTheHedgehogAtRealTimeSpeed()
	{
		Play.level(2);
		Play.start();
		Host.Key(KeyCode.LeftShift, 0.2f);
		Host.Run(0.2f);
		Assert.Equal(1, Time.timeScale);
		Yezhi.main.giveSlowMo();
		Host.Key(KeyCode.LeftShift, 0.2f);
		Host.Run(0.2f);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal("x 0", Play.text("slowMoLabel"));
		Host.Key(KeyCode.RightArrow, 1);
		Host.Run(1);
		Assert.InRange(-5 - yezhi.position.x, 220, 240);
		Host.Run(6); // slow motion runs out before the next test
	}

	// Face and body turn to the bee (fly_1/2 with it ahead, fly_5 behind, look_at_fly). The bee does so every
	// frame, so with it gone the scenario's emotion shows (level 2: naughtiness at 8 s), then its nextAnim, normal.
	[Fact]
	public void faceLooksAtTheBeeAndScenarioEmotionsChainBackToNormal()
	{
		Play.level(2);
		Play.start();
		Host.Frame();
		Assert.True(plays("face", 18, 2, 8, 4));
		Host.Key(KeyCode.RightArrow, 3.5f);
		Host.Run(3.5f);
		Assert.True(plays("face", 22, 1, 8, 4));
		Assert.True(plays("body", 29, 2, 8, 4));
		Host.Key(KeyCode.LeftArrow, 3.5f);
		Host.Run(3.5f);
		Play.find("bee").active = false;
		bool naughty = false;
		for (int i = 0; i < 60; i++, Host.Frame()) naughty |= plays("face", 10, 2, 8, 4) && plays("body", 23, 2, 8, 4);
		Assert.True(naughty);
		Assert.True(plays("face", 2, 2, 8, 4) && plays("body", 4, 4, 8, 4));
	}

	// Coins met are counted with their pop text; one flying over it ends in the kill zone without either;
	// a picked coin goes back to its pool and is the next one out; a bonus coin pops +200.
	[Fact]
	public void coinsArePickedUpWithPopTextAndPooledForReuse()
	{
		Play.level(2);
		Play.start();
		Game g = Game.sharedGame();
		SinusoidalDrop coin = drop(g.coinsGenerator, -300, middle);
		SinusoidalDrop over = drop(g.coinsGenerator, -100, middle + 200);
		Host.Run(1.5f);
		Assert.False(coin.gameObject.active);
		Assert.False(over.gameObject.active);
		Assert.Equal("Coins: 1", Play.text("coinsLabel"));
		Assert.Equal("Score: 100", Play.text("scoreLabel"));
		Assert.Equal("+100", shown(Play.find("splash")));
		Assert.Null(Play.find("splash", 2));
		Assert.Same(coin, drop(g.coinsGenerator, -300, middle));
		Host.Run(1.5f);
		Assert.Equal("Coins: 2", Play.text("coinsLabel"));
		drop(g.gcoinsGenerator, -300, middle);
		Host.Run(1.5f);
		Assert.Equal("+200", shown(Play.find("splash")));
		Assert.Equal("Score: 400", Play.text("scoreLabel"));
	}

	// Where a falling drop turns back up.
	static Vector3 lowest(SinusoidalDrop d)
	{
		Host.Frame();
		Vector3 low = d.transform.position;
		for (int i = 0; i < 150 && d.transform.position.y <= low.y; i++) {
			low = d.transform.position;
			Host.Frame();
		}
		return low;
	}

	// The top edge of the land piece beyond the view, the one whose mesh is built: vertex i at x - i.
	static float top(float x)
	{
		GameObject piece = Game.sharedGame().landBuilder.next;
		Vector3[] v = piece.GetComponent<MeshFilter>().mesh.vertices;
		return piece.transform.TransformPoint(v[(int)(piece.transform.position.x - x) & ~1]).y;
	}

	// In view a drop turns up 92 - radius below the ground line; beyond it, on the built piece, it turns at the
	// piece's top edge while the piece's physics is on, and falls through to that fallback line when off.
	[Fact]
	public void dropsBounceOnTheLandAndOnPiecesWithPhysicsOn()
	{
		Play.level(2);
		Play.start();
		Game g = Game.sharedGame();
		SinusoidalDrop d = drop(g.coinsGenerator, -850, 0);
		d.configurate(200, 200, 3000);
		Vector3 low = lowest(d);
		Assert.InRange(ground(low.x) - low.y, 60, 100);
		CustomPhysX physics = g.landBuilder.next.GetComponent<CustomPhysX>();
		foreach (bool on in new[] { true, false }) {
			g.landBuilder.next.GetComponent<DinamicLand>().onPhysX(on);
			Assert.Equal(on, physics.enabled);
			d = drop(g.coinsGenerator, 1100, 100);
			d.configurate(50, 100, 3000);
			low = lowest(d);
			if (on) Assert.InRange(top(low.x) - low.y, -5, 15);
			else Assert.True(low.y < -70 && low.y < top(low.x) - 20, low + " under " + top(low.x));
		}
	}

	// A label bakes its text into one sprite a glyph, in reading order from its anchor (screen left is +x:
	// the camera looks back along z): Left starts at the anchor, Right ends there, Center straddles it.
	[Fact]
	public void labelsBakeTheirTextIntoGlyphSpritesWithEachAlignment()
	{
		Play.level(2);
		Assert.Equal("COLLECT 4@ TO WIN!", shown(Play.find("splashText")));
		GameObject label = Play.find("timeLabel");
		CustomFont font = label.GetComponent<CustomFont>();
		foreach (CustomFont._CustomFontAlign align in new[] { CustomFont._CustomFontAlign.Left, CustomFont._CustomFontAlign.Center, CustomFont._CustomFontAlign.Right }) {
			font.align = align;
			font.text = "Text " + align;
			Host.Frame();
			Assert.Equal(("Text " + align).ToUpper(), shown(label));
			Vector3[] v = label.GetComponent<MeshFilter>().mesh.vertices;
			float first = (v[4].x + v[6].x) / 2, last = first;
			for (int i = 8; i < v.Length; i += 4) {
				Assert.True((v[i].x + v[i + 2].x) / 2 < last, align + " glyphs out of order");
				last = (v[i].x + v[i + 2].x) / 2;
			}
			if (align == CustomFont._CustomFontAlign.Left) Assert.True(first < 0, "Left starts at " + first);
			if (align == CustomFont._CustomFontAlign.Right) Assert.True(last > 0, "Right ends at " + last);
			if (align == CustomFont._CustomFontAlign.Center) Assert.InRange(first + last, -40, 40);
		}
	}

	// The main sprite's texture rect in pixels of the 512 px art (left, bottom from the top, width, height), then its size.
	static string region(GameObject go)
	{
		Mesh m = go.GetComponent<MeshFilter>().mesh;
		float[] r = { m.uv[1].x * 512, (1 - m.uv[1].y) * 512, (m.uv[3].x - m.uv[1].x) * 512, (m.uv[3].y - m.uv[1].y) * 512,
			m.vertices[2].x - m.vertices[1].x, m.vertices[0].y - m.vertices[1].y };
		return string.Join(",", Array.ConvertAll(r, Mathf.RoundToInt));
	}

	// A tree shows one region of its map at the region's size (boundsFromMap); an effect's icon shows the
	// region its type picks at the icon's own size.
	[Fact]
	public void textureMapRegionsSetTheSpriteUVsAndSize()
	{
		Play.level(4);
		Play.start();
		Assert.Contains(region(Play.find("tree")), new[] { "0,340,170,340,170,340", "170,300,170,300,170,300", "340,380,172,380,172,380" });
		SinusoidalDrop effect = drop(Game.sharedGame().bonusEffectGenerator, -300, 300);
		effect.changeStateByType(3);
		Host.Frame();
		Assert.Equal("288,96,96,96,50,50", region(effect.relatedGameObject));
	}

	// Utils.drawPoly draws each edge of a land polygon and closes it back to the first point.
	[Fact]
	public void polygonIsDrawnAsAClosedOutline()
	{
		Polygon p = new Polygon();
		p.Points.Add(new Vector(0, 0));
		p.Points.Add(new Vector(10, 0));
		p.Points.Add(new Vector(10, 5));
		Host.log.Clear();
		Utils.drawPoly(p);
		Assert.Equal(new[] { "DrawLine (0.0, 0.0, 0.0) (10.0, 0.0, 0.0)", "DrawLine (10.0, 0.0, 0.0) (10.0, 5.0, 0.0)", "DrawLine (0.0, 0.0, 0.0) (10.0, 5.0, 0.0)" },
			Host.log.ConvertAll(l => l.Substring(0, l.IndexOf(" RGBA"))));
	}
}
