/*
 * Builds each scene's object tree for the host. register binds scene names to builder methods and
 * a Loader prefab. Each builder makes a camera, attaches the scene's script to it and fills that
 * script's fields with sprites, labels, buttons and factories. A button routes taps to a named
 * method on a target component. Templates are handed to Host.Asset as delegates rather than built
 * in place. find and show read the live objects back for Program's command loop.
 */
using System.Collections.Generic;
using UnityEngine;

// The host's scene builders: each makes the objects, components and field values that a scene's
// scripts look up or bind, as the Unity scene holds them. Art is blank placeholder textures.
public static class Scenes
{
	public static void register()
	{
		// The Loader prefab is one full-screen 1024 by 768 sprite at the origin.
		Host.Prefab("Loader", Host.Asset(() => sprite("Loader", null, 0, 0, 0, 1024, 768)));
		Host.Scene("Menu", menu);
		Host.Scene("LevelMenuScene", levelMenu);
		Host.Scene("Intro", intro);
		Host.Scene("LevelScene", level);
		Host.Scene("HelpScene", help);
		Host.Scene("StatsScene", stats);
	}

	// The n-th (from 1) active object of that name.
	public static GameObject find(string name, int n)
	{
		// --n counts down only on name matches, so n of 1 returns the first match in the engine's
		// order, and n of 0 or less never reaches zero and yields null.
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform)))
			if (t.gameObject.name == name && --n == 0) return t.gameObject;
		return null;
	}

	public static List<string> show()
	{
		// The scene name comes first, then one line per labelled or special object in traversal
		// order, then the hedgehog line, and the button list is added last.
		List<string> lines = new List<string> { "scene " + Application.loadedLevelName };
		List<string> buttons = new List<string>();
		foreach (Transform t in Object.FindObjectsOfType(typeof(Transform))) {
			CustomFont font = t.GetComponent<CustomFont>();
			if (font != null && !string.IsNullOrWhiteSpace(font.text)) lines.Add(t.gameObject.name + ": " + font.text);
			// Only Button and Clickable count as buttons, so the policy sprite, which has a
			// FlowButtonZone but neither component, is not listed.
			if (t.GetComponent<Button>() != null || t.GetComponent<Clickable>() != null) buttons.Add(t.gameObject.name);
			LevelMenuButton level = t.GetComponent<LevelMenuButton>();
			if (level != null) {
				// Counts the active coin sprites, from 0 to 3.
				int coins = (level.coin1.active ? 1 : 0) + (level.coin2.active ? 1 : 0) + (level.coin3.active ? 1 : 0);
				// The level number is how many buttons of this object's name have been met so far.
				// Its own name is included, because its Clickable was just counted above, so the
				// third such object met reports level 3.
				lines.Add("level " + (buttons.FindAll(b => b == t.gameObject.name).Count) + (level.lockImage.active ? " locked" : " open, coins " + coins));
			}
			Menu menu = t.GetComponent<Menu>();
			if (menu != null)
				lines.Add("sound " + (GameConfig.soundIsOn() ? "on" : "off") + ", music " + (GameConfig.musicIsOn() ? "on" : "off") + (menu.audioSource.isPlaying ? " (playing)" : " (stopped)"));
		}
		// Coordinates are rounded to whole units. The line appears only when a hedgehog exists.
		if (Yezhi.main != null) {
			Vector3 p = Yezhi.main.transform.position;
			lines.Add("hedgehog x " + Mathf.RoundToInt(p.x) + " y " + Mathf.RoundToInt(p.y) + (Yezhi.main.isFly() ? ", in the air" : ", on the ground") + (Yezhi.main.hasAHelmet() ? ", helmet" : ", no helmet"));
		}
		lines.Add("buttons: " + string.Join(", ", buttons));
		return lines;
	}

	static Material material(string name)
	{
		// Each call makes a new material with its own blank 512 by 512 texture, so no two sprites
		// share one.
		Material m = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
		m.name = name;
		m.mainTexture = new Texture2D(512, 512);
		return m;
	}

	static GameObject obj(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		// With no parent the object is a root, and its local position is its world position.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject sprite(string name, GameObject parent, float x, float y, float z, int w, int h)
	{
		GameObject go = obj(name, parent, x, y, z);
		// The SpriteManager's size is w by h; the renderer and its material are added first.
		go.AddComponent<Renderer>().material = material(name);
		SpriteManager sm = go.AddComponent<SpriteManager>();
		sm.sizeX = w;
		sm.sizeY = h;
		return go;
	}

	static BoxCollider box(GameObject go, float w, float h, float d)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(w, h, d);
		return b;
	}

	static Button button(string name, GameObject parent, float x, float y, float z, Component target, string method)
	{
		// Every button is a 100 by 60 sprite with a matching 100 by 60 by 10 collider. It has
		// blank normal, selected and off textures, and taps go to invokeTarget's method. Some
		// callers pass null for both target and method.
		GameObject go = sprite(name, parent, x, y, z, 100, 60);
		box(go, 100, 60, 10);
		Button b = go.AddComponent<Button>();
		b.normal = new Texture2D(100, 60);
		b.selected = new Texture2D(100, 60);
		b.off = new Texture2D(100, 60);
		b.invokeTarget = target;
		b.invokeMethodName = method;
		return b;
	}

	static CustomFont label(string name, GameObject parent, float x, float y, float z, string text)
	{
		GameObject go = obj(name, parent, x, y, z);
		go.AddComponent<Renderer>();
		CustomFont f = go.AddComponent<CustomFont>();
		// The label's SpriteManager lives on the same object. The font layout is loaded from
		// Resources at Fonts/font. A null text leaves the label empty.
		f.spriteManager = go.AddComponent<SpriteManager>();
		f.fontConfig = (TextAsset)Resources.Load("Fonts/font");
		f.fontMaterial = material("font");
		f.autoBakingString = text;
		return f;
	}

	static Animateble animated(string name, GameObject parent, float x, float y, float z, string sheet, int size)
	{
		GameObject go = obj(name, parent, x, y, z);
		go.AddComponent<Renderer>().material = material(name);
		go.AddComponent<LinkedSpriteManager>();
		Animateble a = go.AddComponent<Animateble>();
		a.manager = go.GetComponent<SpriteManager>();
		// The manager is square, so size sets both sides. The sheet is loaded from Resources under
		// Animations/.
		a.manager.sizeX = a.manager.sizeY = size;
		a.animationConfig = (TextAsset)Resources.Load("Animations/" + sheet);
		return a;
	}

	static TextureMap mapped(GameObject go, string config)
	{
		TextureMap map = go.AddComponent<TextureMap>();
		map.config = (TextAsset)Resources.Load(config);
		// This reads the SpriteManager already on go, so it must follow sprite(); on a bare obj()
		// the manager would be null.
		map.manager = go.GetComponent<SpriteManager>();
		return map;
	}

	static GameObject camera(float x, float y)
	{
		// Every scene camera sits at z 3000, so objects with larger z are nearer to it. It is
		// turned 180 degrees about Y, which puts world +x on the screen's left. That is why help's
		// leftArrow sits at x 420 and rightArrow at x -420. An orthographic size of 384 is half of
		// a 768-unit-high view. A far clip of 6000 reaches down to z -3000.
		GameObject go = obj("Main Camera", null, x, y, 3000);
		go.tag = "MainCamera";
		go.transform.rotation = Quaternion.Euler(0, 180, 0);
		Camera c = go.AddComponent<Camera>();
		c.orthographicSize = 384;
		c.farClipPlane = 6000;
		go.AddComponent<TouchController>();
		return go;
	}

	static Material[] materials(string name, int count)
	{
		Material[] list = new Material[count];
		// Names run name0 to name(count-1), so materials("helmet", 18) ends at helmet17.
		for (int i = 0; i < count; i++) list[i] = material(name + i);
		return list;
	}

	static void share(SceneBase scene, string method, out GameObject shareButton, out GameObject twitter, out GameObject youtube)
	{
		// The three buttons sit at x 450 and go up in steps of 80 from y -330. Only the share
		// button's method is chosen by the caller; the other two call shareTwitter and
		// shareYoutube on the scene.
		shareButton = button("shareButton", null, 450, -330, 2000, scene, method).gameObject;
		twitter = button("twitterButton", null, 450, -250, 2000, scene, "shareTwitter").gameObject;
		youtube = button("youtubeButton", null, 450, -170, 2000, scene, "shareYoutube").gameObject;
	}

	// The menu's camera maps world units to screen pixels (as FlowButtonZone's hit test takes them).
	static void menu()
	{
		// The menu overrides camera()'s placement. With identity rotation at (512, 384), world x
		// from 0 to 1024 and y from 0 to 768 fill the view. So shareButton at (62, 38) sits near
		// the bottom left, and configButton at 962 sits near the bottom right.
		GameObject cam = camera(512, 384);
		cam.transform.position = new Vector3(512, 384, -3000);
		cam.transform.rotation = Quaternion.identity;
		Menu m = cam.AddComponent<Menu>();
		m.audioSource = cam.AddComponent<AudioSource>();
		m.shareButton = button("shareButton", null, 62, 38, 0, m, "openShareMenu").gameObject;
		m.twitterShareButton = button("twitterButton", null, 62, 118, 0, m, "shareTwitter").gameObject;
		m.youtubeShareButton = button("youtubeButton", null, 62, 198, 0, m, "shareYoutube").gameObject;
		m.configButton = button("configButton", null, 962, 38, 0, m, "openConfigMenu").gameObject;
		m.soundButton = button("soundButton", null, 962, 118, 0, m, "turnSound").gameObject;
		m.musicButton = button("musicButton", null, 962, 198, 0, m, "turnMusic").gameObject;
		// The four central buttons are children of one Scalable group, at offsets 100, 20, -60 and
		// -140 from the centre.
		m.centralButtonGroup = obj("centralButtonGroup", null, 512, 384, 0);
		m.centralButtonGroup.AddComponent<Scalable>();
		button("playButton", m.centralButtonGroup, 0, 100, 0, m, "loadLevel");
		button("levelsButton", m.centralButtonGroup, 0, 20, 0, m, "loadLevelMenu");
		button("statsButton", m.centralButtonGroup, 0, -60, 0, m, "openStats");
		button("helpButton", m.centralButtonGroup, 0, -140, 0, m, "openFriends");
		m.scoreInfo = obj("scoreInfo", null, 512, 384, 0);
		m.scoreLine = sprite("scoreLine", m.scoreInfo, 0, 0, 0, 600, 40).AddComponent<TiledTextureMover>();
		// SetActiveRecursively also switches off the scoreLine child, so both start hidden.
		m.scoreInfo.SetActiveRecursively(false);
		button("scoreButton", null, 512, 38, 0, m, "switchScore");
		GameObject policy = sprite("policyButton", null, 812, 54, 0, 100, 60);
		box(policy, 100, 60, 10);
		// The policy zone gets its target through setTarget rather than Button fields, and its UV
		// and texture-size values are set on the component.
		FlowButtonZone zone = policy.AddComponent<FlowButtonZone>();
		zone.setTarget(m, "openPolicy");
		zone.yUVPosition = 1;
		zone.xUVSize = 1;
		zone.yUVSize = 0.5f;
		zone.texXSize = 200;
		zone.texYSize = 100;
		TimerbasedFactory clouds = obj("cloudFactory", null, -100, 600, 50).AddComponent<TimerbasedFactory>();
		clouds.template = Host.Asset(cloud);
		// The cloud factory gets a pool of 4 and starts left of the view at x -100, y 600.
		clouds.sizeOfObjectPool = 4;
		GameObject logo = sprite("logo", null, 512, 664, 10, 600, 150);
		Scalable s = logo.AddComponent<Scalable>();
		s.offsetMethod = Scalable._OffsetMethod.Top;
		s.offsetValue = 20;
		// Has one entry per aspect ratio, written width x height, then either an offset pair or
		// hide.
		logo.AddComponent<MoveInstructionsForDifferentDPI>().moveConfigs = new[] { "16x9:0,30", "8x5:0,20", "3x2:0,10", "5x3:hide" };
	}

	static void levelMenu()
	{
		GameObject cam = camera(0, 0);
		LevelMenu lm = cam.AddComponent<LevelMenu>();
		// The out parameters write straight into the LevelMenu's own fields.
		share(lm, "share", out lm.shareButton, out lm.twitterShareButton, out lm.youtubeShareButton);
		button("backButton", null, -450, -330, 2000, lm, "back");
		lm.container = obj("container", null, 0, 0, 1900);
		// Each level button is a 180 by 180 collider with Clickable, so show lists it. Its
		// children are layered by z: background 0, image 1, lock and coins 2, label 3. With the
		// camera turned, coin1 at x 50 shows leftmost on screen.
		lm.levelMenuButtonPrefab = Host.Asset(() => {
			GameObject go = obj("levelButton", null, 0, 0, 0);
			box(go, 180, 180, 10);
			go.AddComponent<Clickable>();
			LevelMenuButton b = go.AddComponent<LevelMenuButton>();
			b.background = sprite("background", go, 0, 0, 0, 180, 180);
			b.image = sprite("Image", go, 0, 0, 1, 160, 160);
			b.lockImage = sprite("lock", go, 0, 0, 2, 60, 60);
			b.coin1 = sprite("coin1", go, 50, -70, 2, 30, 30);
			b.coin2 = sprite("coin2", go, 0, -70, 2, 30, 30);
			b.coin3 = sprite("coin3", go, -50, -70, 2, 30, 30);
			b.label = label("label", go, 0, 60, 3, null);
			return go;
		});
	}

	static void intro()
	{
		GameObject cam = camera(0, 0);
		Intro i = cam.AddComponent<Intro>();
		i.musicSource = cam.AddComponent<AudioSource>();
		i.step1Material = material("step1");
		i.orange = material("orange");
		i.blackBack = sprite("blackBack", null, 0, 0, 10, 1024, 768);
		i.canvas = sprite("canvas", null, 0, 0, 20, 1024, 768).GetComponent<SpriteManager>();
		i.rise = sprite("rise", null, 0, -200, 30, 1024, 300).GetComponent<SpriteManager>();
		i.particleSystem = obj("particleSystem", null, 0, 0, 40);
		i.yezhi = animated("yezhi", null, 0, -100, 50, "intro_yezhi", 256).manager;
		i.yezhiEyes = animated("yezhiEyes", null, 0, -60, 51, "intro_eyes", 128).manager;
		i.text = label("text", null, 0, 300, 200, null);
		// Every entry is first set to an empty string so none of the 24 is null; only entries 1, 7
		// and 20 carry text.
		i.texts = new string[24];
		for (int n = 0; n < i.texts.Length; n++) i.texts[n] = "";
		i.texts[1] = "A hedgehog family lives in the hills";
		i.texts[7] = "The pantry is empty";
		i.texts[20] = "Yozhik sets off to collect coins";
		i.dot = sprite("dot", null, 0, 0, 100, 1, 1);
		i.lDot = sprite("lDot", null, 0, 0, 100, 1024, 1024);
		i.rDot = sprite("rDot", null, 0, 0, 100, 1024, 1024);
		i.tDot = sprite("tDot", null, 0, 0, 100, 1024, 1024);
		i.bDot = sprite("bDot", null, 0, 0, 100, 1024, 1024);
		i.border = sprite("border", null, 0, 0, 150, 1024, 768);
		i.childs = new SpriteManager[5];
		// The five children sit in a row at x 300, 150, 0, -150 and -300. Their five panic
		// materials are matched by index.
		for (int n = 0; n < 5; n++) i.childs[n] = sprite("child" + n, null, 300 - 150 * n, -250, 60, 100, 100).GetComponent<SpriteManager>();
		i.childsPanicMaterials = materials("panic", 5);
		i.thinks = new PoppedUp[10];
		// The ten thought bubbles step 90 apart, from x 400 down to -410.
		for (int n = 0; n < 10; n++) i.thinks[n] = sprite("think" + n, null, 400 - 90 * n, 150, 70, 80, 80).AddComponent<PoppedUp>();
		i.crow = sprite("crow", null, -300, 200, 80, 200, 200).AddComponent<PoppedUp>();
		i.bangs = new Splash[3];
		// The three bangs sit at x 200, 0 and -200.
		for (int n = 0; n < 3; n++) i.bangs[n] = sprite("bang" + n, null, 200 - 200 * n, 0, 90, 200, 200).AddComponent<Splash>();
		i.hat = sprite("hat", null, 0, 20, 55, 100, 60);
	}

	static void help()
	{
		GameObject cam = camera(0, 0);
		Help h = cam.AddComponent<Help>();
		button("backButton", null, -450, -330, 2000, h, "back");
		h.container = obj("container", null, 0, 0, 1900);
		h.slideView = sprite("slideView", h.container, 0, 40, 0, 700, 450);
		h.leftArrow = button("leftArrow", h.container, 420, 40, 10, h, "prevSlide").gameObject;
		h.rightArrow = button("rightArrow", h.container, -420, 40, 10, h, "nextSlide").gameObject;
		h.slideDescription = label("slideDescription", h.container, 0, -250, 10, null);
		// The three slides pair with the three texts by index.
		h.slides = new Texture2D[] { new Texture2D(700, 450), new Texture2D(700, 450), new Texture2D(700, 450) };
		h.texts = new[] { "Touch left or right side to run", "Collect coins and helmets", "Avoid stones" };
		GameObject walker = animated("walker", null, 0, -330, 1800, "movement", 64).gameObject;
		// The walker is an animated sprite at the bottom, given a MovementController with yLocked
		// set.
		walker.AddComponent<MovementController>().yLocked = true;
	}

	static void stats()
	{
		GameObject cam = camera(0, 0);
		Stats s = cam.AddComponent<Stats>();
		share(s, "share", out s.shareButton, out s.twitterShareButton, out s.youtubeShareButton);
		button("backButton", null, -450, -330, 2000, s, "back");
		button("rateButton", null, -300, -330, 2000, s, "rateYozhik");
		s.container = obj("container", null, 0, 0, 1900);
		s.helmet = sprite("helmet", s.container, 200, 0, 0, 200, 200);
		s.helmetMaterials = materials("helmet", 18);
		s.coinsLabel = label("coinsLabel", s.container, -100, 60, 0, null);
		s.scoreLabel = label("scoreLabel", s.container, -100, 0, 0, null);
		s.balanceLabel = label("balanceLabel", s.container, -100, -60, 0, null);
	}

	// A drop: SinusoidalDrop first, since it is the object's main component, then its pop text and box.
	static GameObject drop(string name, SinusoidalDrop._DropType type, int size, GameObject splash)
	{
		GameObject go = sprite(name, null, 0, 0, 0, size, size);
		// Drops, scenery and birds share layer 8.
		go.layer = 8;
		SinusoidalDrop d = go.AddComponent<SinusoidalDrop>();
		d._dropType = type;
		// The radius is half the size in integer division: 60 gives 30, 40 gives 20 and 50 gives
		// 25.
		d.radius = size / 2;
		go.AddComponent<Kaboomed>().template = splash;
		// The collider is a cube whose side is the sprite size.
		box(go, size, size, size);
		return go;
	}

	// Scenery: moved by its own script, recycled through Kaboomed when it leaves the screen.
	static GameObject scenery(string name, int size)
	{
		// Scenery sits at z -20, behind drops at z 0. Its Kaboomed has no template, and its box is
		// only 10 deep.
		GameObject go = sprite(name, null, 0, 0, -20, size, size);
		go.layer = 8;
		go.AddComponent<Kaboomed>();
		box(go, size, size, 10);
		return go;
	}

	static GameObject cloud()
	{
		// cloud serves both the menu's factory and the level's cloudGenerator, each through its
		// own Host.Asset call.
		GameObject go = scenery("cloud", 200);
		mapped(go, "TextureMaps/clouds");
		go.AddComponent<FlyingObject>();
		return go;
	}

	static T generator<T>(string name, GameObject template, float y, int pool) where T : SinusoidalScenariobasedFactory
	{
		// Every generator starts at x -1100, far left of the level camera at -512, at the given
		// height, with the given template and pool size.
		T g = obj(name, null, -1100, y, 0).AddComponent<T>();
		g.template = template;
		g.sizeOfObjectPool = pool;
		return g;
	}

	static void level()
	{
		Material landMaterial = material("land");
		// The land template is stretched 50 times in y. It has a shared land material and an empty
		// MeshFilter. CustomPhysX registers itself with CustomPsychics when it wakes. The same
		// material is also kept on Game.
		GameObject land = obj("land", null, 999, 0, -10);
		land.transform.localScale = new Vector3(1, 50, 1);
		land.AddComponent<Renderer>().sharedMaterial = landMaterial;
		land.AddComponent<MeshFilter>();
		land.AddComponent<CustomPhysX>();
		land.AddComponent<DinamicLand>();
		LandBuilder landBuilder = obj("landBuilder", null, 0, 0, 0).AddComponent<LandBuilder>();
		landBuilder.template = land;
		// The land template and the builder's width are both 999.
		landBuilder.width = 999;
		GameObject cam = camera(-512, 140);
		GameObject field = obj("playfield", null, -512, 140, -3000);
		// The playfield box matches the camera's x and y and the 1024 by 768 view. ScreenConfig
		// and CameraFollowTo both take it as their frame.
		box(field, 1024, 768, 1);
		cam.AddComponent<ScreenConfig>().target = field;
		Game g = cam.AddComponent<Game>();
		g.levelConfig = (TextAsset)Resources.Load("Levels/level_1_config");
		g.scenarioConfig = (TextAsset)Resources.Load("Scenaries/level_1_scenario");
		// Each game sound gets its own AudioSource on the camera, fourteen in all.
		g.musicTheme = cam.AddComponent<AudioSource>();
		g.stoneCollisionSource = cam.AddComponent<AudioSource>();
		g.silverCoinEatSource = cam.AddComponent<AudioSource>();
		g.goldCoinEatSource = cam.AddComponent<AudioSource>();
		g.gameLostSource = cam.AddComponent<AudioSource>();
		g.scoreCountingSource = cam.AddComponent<AudioSource>();
		g.cashBankOpenSource = cam.AddComponent<AudioSource>();
		g.yezhiMovingSource = cam.AddComponent<AudioSource>();
		g.helmetEquipSource = cam.AddComponent<AudioSource>();
		g.helmetDeleteSource = cam.AddComponent<AudioSource>();
		g.slowMoEffectSource = cam.AddComponent<AudioSource>();
		g.removeStonesEffectSource = cam.AddComponent<AudioSource>();
		g.mutateStonesEffectSource = cam.AddComponent<AudioSource>();
		g.clockTickingSource = cam.AddComponent<AudioSource>();
		g.pauseOnClip = new AudioClip();
		g.pauseOffClip = new AudioClip();
		// The level uses 22 helmet materials, helmet0 to helmet21.
		g.helmets = materials("helmet", 22);
		g.nullTexture = new Texture2D(4, 4);
		g.nextButtonTexture = new Texture2D(100, 60);
		g.okButtonTexture = new Texture2D(100, 60);
		g.playButtonTexture = new Texture2D(100, 60);
		g.landMaterial = landMaterial;
		g.landBuilder = landBuilder;

		g.background1 = sprite("background1", null, -512, 140, -100, 1024, 768);
		g.background2 = sprite("background2", null, -512, 200, -90, 1024, 500);
		// The sky colour script on background1 is linked to background2.
		g.background1.AddComponent<DayLightSkyColor>().relatedObject = g.background2;
		g.flash1 = sprite("flash1", null, -300, 300, -80, 300, 300);
		g.flash1.AddComponent<TiledTextureMover>().animated = true;
		g.flash2 = sprite("flash2", null, -700, 300, -80, 300, 300);
		g.flash2.AddComponent<TiledTextureMover>();
		g.sun = sprite("sun", null, -770, 300, -70, 120, 120).AddComponent<Sun>();
		sprite("sunRays", g.sun.gameObject, 0, 0, -1, 200, 200).AddComponent<Rotated>();

		GameObject y = obj("yezhi", null, -5, 0, 0);
		y.AddComponent<Renderer>().material = material("yezhi");
		BoxCollider body = box(y, 80, 150, 100);
		// The body trigger is 80 by 150, raised 60 so it starts near the feet. The hedgehog's
		// PlatformTrigger is marked as the player; the kill zone's is not.
		body.center = new Vector3(0, 60, 0);
		body.isTrigger = true;
		y.AddComponent<PlatformTrigger>().isPlayer = true;
		Yezhi yz = y.AddComponent<Yezhi>();
		yz.spline = y.AddComponent<Spline>();
		yz.landBuilder = g.landBuilder;
		// body and animations are the same Animateble.
		yz.body = yz.animations = animated("body", y, 0, 50, 1, "yezhi_body", 128);
		yz.face = animated("face", y, 0, 70, 2, "yezhi_face", 64);
		yz.rocket = animated("rocket", y, 0, 20, -1, "rocket", 64);
		yz.smoke = animated("smoke", y, 0, -20, -2, "smoke", 128);
		yz.helmet = animated("helmet", y, 0, 110, 3, "helmet", 64).gameObject;
		yz.shadow = sprite("shadow", y, 0, -10, -3, 100, 20).GetComponent<SpriteManager>();
		yz.surpriseEmotionSound = y.AddComponent<AudioSource>();
		yz.surpriseNaughtinessSound = y.AddComponent<AudioSource>();
		yz.surpriseDoltishnessSound = y.AddComponent<AudioSource>();
		yz.flySound = y.AddComponent<AudioSource>();
		// The camera follows the hedgehog within the playfield box.
		CameraFollowTo follow = cam.AddComponent<CameraFollowTo>();
		follow.target = y;
		follow.limitBox = field;
		sprite("bee", null, -300, 300, 5, 40, 40).AddComponent<Bee>();

		GameObject splash = Host.Asset(() => {
			GameObject go = label("splash", null, 0, 0, 0, null).gameObject;
			go.AddComponent<Splash>();
			return go;
		});
		// Coins, helmets and effects pop a splash label. Stones pop a label that DestroyByTimer
		// removes with timeToDestroy 1.
		GameObject stoneSplash = Host.Asset(() => {
			GameObject go = label("stoneSplash", null, 0, 0, 0, null).gameObject;
			go.AddComponent<DestroyByTimer>().timeToDestroy = 1;
			return go;
		});
		GameObject stone = Host.Asset(() => drop("stone", SinusoidalDrop._DropType.Stone, 60, stoneSplash));
		// All nine stone generators share one stone template, each with a pool of 4.
		g.stoneGenerators = new SinusoidalScenariobasedFactory[9];
		for (int n = 0; n < 9; n++) {
			g.stoneGenerators[n] = generator<SinusoidalScenariobasedFactory>("stoneGenerator" + n, stone, 0, 4);
			g.stoneGenerators[n].prefabType = SinusoidalScenariobasedFactory._PrefabType.Stone;
		}
		// Coins get a pool of 8; the other drop generators get 4.
		g.coinsGenerator = generator<SinusoidalScenariobasedFactory>("coinsGenerator", Host.Asset(() => drop("coin", SinusoidalDrop._DropType.Coin, 40, splash)), 0, 8);
		g.gcoinsGenerator = generator<SinusoidalScenariobasedFactory>("gcoinsGenerator", Host.Asset(() => drop("bonusCoin", SinusoidalDrop._DropType.BonusCoin, 40, splash)), 0, 4);
		g.helmetGenerator = generator<SinusoidalScenariobasedFactory>("helmetGenerator", Host.Asset(() => drop("helmetDrop", SinusoidalDrop._DropType.Helmet, 50, splash)), 0, 4);
		g.helmetGenerator.prefabType = SinusoidalScenariobasedFactory._PrefabType.Hat;
		GameObject effect = Host.Asset(() => {
			GameObject go = drop("effect", SinusoidalDrop._DropType.EffectSlowmotion, 50, splash);
			GameObject icon = sprite("effectIcon", go, 0, 0, 1, 50, 50);
			mapped(icon, "TextureMaps/effects");
			// Both related fields of the effect drop point at its mapped icon child.
			go.GetComponent<SinusoidalDrop>().relatedGameObject = go.GetComponent<SinusoidalDrop>().relatedObject = icon;
			return go;
		});
		g.bonusEffectGenerator = generator<SinusoidalScenariobasedFactory>("bonusEffectGenerator", effect, 0, 4);
		g.bonusEffectGenerator.prefabType = SinusoidalScenariobasedFactory._PrefabType.BonusEffect;

		g.tree = Host.Asset(() => {
			GameObject go = scenery("tree", 200);
			mapped(go, "TextureMaps/trees");
			go.AddComponent<GroundObject>();
			return go;
		});
		// Trees start at height 100, birds at 380, clouds at 440 and grass at 0. Grass has a pool
		// of 6.
		g.treeGenerator = generator<SinusoidalScenariobasedFactory>("treeGenerator", g.tree, 100, 4);
		g.bird = Host.Asset(() => {
			GameObject go = animated("bird", null, 0, 0, -20, "bird", 64).gameObject;
			go.layer = 8;
			go.AddComponent<FlyingObject>().type = FlyingObject.FlyType.Bird;
			go.AddComponent<Kaboomed>();
			box(go, 64, 64, 10);
			return go;
		});
		g.birdsGenerator = generator<SinusoidalScenariobasedFactory>("birdsGenerator", g.bird, 380, 4);
		g.cloudGenerator = generator<SinusoidalScenariobasedFactory>("cloudGenerator", Host.Asset(cloud), 440, 4);
		g.grassGenerator = generator<SinusoidalScenariobasedFactory>("grassGenerator", Host.Asset(() => {
			GameObject go = scenery("grass", 100);
			mapped(go, "Sets/Set1/grass");
			go.AddComponent<GroundObject>();
			return go;
		}), 0, 6);
		// The landscape controller is placed like a generator but is given no template or pool
		// size.
		g.landscapeController = obj("landscapeController", null, -1100, 0, 0).AddComponent<LandscapeScenarioController>();
		g.landscapeController.prefabType = SinusoidalScenariobasedFactory._PrefabType.Landscape;
		GameObject kill = obj("killZone", null, 150, 140, 0);
		// The kill zone is a tall trigger at x 150: 100 wide, 2000 high and 400 deep.
		box(kill, 100, 2000, 400).isTrigger = true;
		kill.AddComponent<PlatformTrigger>();

		// The HUD sits at z 2000. Since the camera at z 3000 faces down z, the HUD draws over the
		// fade (1500), the menus (1600), the final splash (1700), its border (1710) and the
		// congratulation button (1800). Splash text at 2100 is nearest of all.
		g.pauseButton = button("pauseButton", null, -960, 474, 2000, g, "turnGamePauseState");
		g.scoreLabel = label("scoreLabel", null, -150, 480, 2000, null);
		g.timeLabel = label("timeLabel", null, -512, 480, 2000, null);
		g.coinsLabel = label("coinsLabel", null, -350, 480, 2000, null);
		g.levelLabel = label("levelLabel", null, -700, 480, 2000, null);
		g.rocketLabel = label("rocketLabel", null, -100, 400, 2000, null);
		g.slowMoLabel = label("slowMoLabel", null, -100, 360, 2000, null);
		g.rocketIcon = sprite("rocketIcon", null, -30, 400, 2000, 40, 40);
		g.slowMoIcon = sprite("slowMoIcon", null, -30, 360, 2000, 40, 40);
		// The rocket button calls beginFlyByButton on the Yezhi component, not on Game.
		button("rocketButton", null, -940, -180, 2000, yz, "beginFlyByButton");
		// Both arrows have no target or method.
		g.leftArrow = button("leftArrow", null, -80, -180, 1990, null, null);
		g.rightArrow = button("rightArrow", null, -860, -180, 1990, null, null);
		g.effectIndicator = sprite("effectIndicator", null, -20, 444, 2000, 60, 60).GetComponent<SpriteManager>();
		g.goldIndicator = sprite("goldIndicator", null, -20, 444, 2000, 60, 60).GetComponent<SpriteManager>();
		g.threeGoldIndicator = sprite("threeGoldIndicator", null, -20, 444, 2000, 60, 60).GetComponent<SpriteManager>();
		// The three indicators share one spot and all start inactive.
		g.effectIndicator.gameObject.active = g.goldIndicator.gameObject.active = g.threeGoldIndicator.gameObject.active = false;
		g.splashText = label("splashText", null, -512, 240, 2100, null);
		g.splashText.moreThanOneLine = true;
		g.nextTaskButton = button("nextTaskButton", null, -512, 100, 2100, g, "nextTask");

		g.fadeEffect = sprite("fadeEffect", null, -512, 140, 1500, 1024, 768);
		g.pauseMenuContainer = obj("pauseMenuContainer", null, -512, 140, 1600);
		button("resumeButton", g.pauseMenuContainer, 0, 80, 0, g, "turnGamePauseState");
		button("restartButton", g.pauseMenuContainer, 0, 0, 0, g, "restartGameClick");
		button("menuButton", g.pauseMenuContainer, 0, -80, 0, g, "openMainMenu");
		g.scoreMenuContainer = obj("scoreMenuContainer", null, -512, 140, 1600);
		g.bagScores = label("bagScores", g.scoreMenuContainer, 150, 100, 0, null);
		g.stackScores = label("stackScores", g.scoreMenuContainer, -150, 100, 0, null);
		g.levelScores = label("levelScores", g.scoreMenuContainer, 0, 20, 0, null);
		g.bagAnimation = sprite("bagAnimation", g.scoreMenuContainer, 150, 160, 0, 80, 80).GetComponent<SpriteManager>();
		g.coinsAnimation = sprite("coinsAnimation", null, -512, 300, 1600, 80, 80).GetComponent<SpriteManager>();
		g.goldCoins = new Button[3];
		// The gold coins are named goldCoin1 to goldCoin3 and placed at x 100, 0 and -100, with no
		// target.
		for (int n = 0; n < 3; n++) g.goldCoins[n] = button("goldCoin" + (n + 1), g.scoreMenuContainer, 100 - 100 * n, 200, 0, null, null);
		g.scoreNextButton = button("scoreNextButton", g.scoreMenuContainer, -150, -100, 0, g, "next");
		button("scoreRestartButton", g.scoreMenuContainer, 0, -100, 0, g, "restartGameClick");
		button("scoreMenuButton", g.scoreMenuContainer, 150, -100, 0, g, "openMainMenu");
		g.splashWinContainer = obj("splashWinContainer", null, -512, 140, 1600);
		g.winNextButton = button("winNextButton", g.splashWinContainer, 0, -100, 0, g, "next").gameObject;
		g.splashFailContainer = obj("splashFailContainer", null, -512, 140, 1600);
		button("failNextButton", g.splashFailContainer, -80, -100, 0, g, "next");
		button("failRestartButton", g.splashFailContainer, 80, -100, 0, g, "restartGameClick");
		g.finalSplash = sprite("finalSplash", null, -512, 140, 1700, 800, 600);
		g.border = sprite("border", null, -512, 140, 1710, 1024, 768);
		g.winCongratulationButton = button("congratulationButton", null, -512, 0, 1800, g, "next").gameObject;
		// The final splash, its border and the congratulation button all start hidden.
		g.finalSplash.active = g.border.active = g.winCongratulationButton.active = false;
	}
}
