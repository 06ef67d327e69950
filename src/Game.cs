/*
 * Runs one level of a side-scrolling coin-collecting game inside a Unity scene. Start reads a
 * level JSON config and a scenario JSON, loads textures from a resource set chosen by level
 * number, and gives each spawn generator a sorted table of times and parameters. Update drives a
 * countdown, timed bonus effects, indicator flashes and a small machine of runtime, level and
 * stage states; _updateState switches the UI containers whenever one of those states changes. When
 * time runs out, endGame checks the coins against the requirement and saves progress on a win; a
 * fatal hit fails the level directly. A staged score animation, stepped from Update while paused,
 * counts the coins into the bag and then into points, and static setters choose the assets for the
 * next scene load.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Game : SceneBase
{
	/// <summary>
	/// Signature of one score-animation stage; _stepScoreAnimation is pointed at each stage method
	/// in turn and invoked from Update with Time.deltaTime while the game is paused.
	/// </summary>
	private delegate void StepScoreAnimationDelegate(float dt);

	//possible effects 
	public enum GameEffects
	{
		/// <summary>
		/// None marks that no effect is running and is what stopEffect resets _currentEffect to;
		/// Jump is handled in applyEffect without a timer or indicator.
		/// </summary>
		None = 0,
		Slowmotion = 1,				
		DestroyStones = 2,
		TransformStonesToMoney = 3,
		GodMode = 4,
		Jump = 5
	}
	
	/// <summary>
	/// A level number equal to this makes _setPath load art from Sets/Debug/ instead of a numbered
	/// set.
	/// </summary>
	const int SATAN_VALUE = 666;

	/// <summary>
	/// Points each coin is worth when stage 3 of the score animation converts the stack into score.
	/// </summary>
	private int _coinCost		= 100;
	/// <summary>
	/// Remaining level time in seconds; Update counts it down, and restartGame resets it to
	/// _timerStartTime, or to 5999 in infinity mode, which runtimePlayed shows as 99:59.
	/// </summary>
	private float _timer		= 60;
	/// <summary>
	/// startScoreAnimation turns this into a progress rate of 1/1.5 per second, so the coin
	/// countdown reaches the bottom after 1.5 seconds.
	/// </summary>
	private float _scoreAnimationTime = 1.5f;
	/// <summary>
	/// Coin total the score animation starts from; startScoreAnimation overwrites it with _coins.
	/// </summary>
	private int _scoreFull	= 100;	
	
	//sounds
	
	public AudioSource musicTheme;
	public AudioSource stoneCollisionSource;
    public AudioSource silverCoinEatSource;
    public AudioSource goldCoinEatSource;
    public AudioSource gameLostSource;
    public AudioSource scoreCountingSource;
    public AudioSource cashBankOpenSource;
	public AudioSource yezhiMovingSource;

	public AudioClip pauseOnClip;
	public AudioClip pauseOffClip;
	
	//score animation values
	private float _pauseTime	= 1f;	
	
	//effects labels
	
	public CustomFont rocketLabel;
	public CustomFont slowMoLabel;
	
	//internal variables
	private bool _effectOn 	= false;
	/// <summary>
	/// Remaining seconds of the current timed effect, counted in real time; once it drops below
	/// zero Update calls stopEffect.
	/// </summary>
	private float _effectTimer = 0;
	/// <summary>
	/// Slow motion's own countdown. stopEffect never touches it, so slow motion still expires and
	/// time scale is restored even after another effect has replaced it in _currentEffect.
	/// </summary>
	private float _slowMotionTimer = 0;
	/// <summary>
	/// The effect stopEffect undoes next; only GodMode has any undo work there.
	/// </summary>
	private GameEffects _currentEffect = GameEffects.None;
	
	/// <summary>
	/// Visible indicator objects in display order. compactIndicators places them at x = -20, -148,
	/// -276 and so on in list order, so every Add or Remove here is followed by a call to it.
	/// </summary>
	private ArrayList _activeIndicators		= new ArrayList();
	
	public GameObject winNextButton;
	public GameObject winCongratulationButton;
	
	/// <summary>
	/// The player's shared material, captured at the end of Start; God mode pulses its _TintColor
	/// alpha, and stopEffect sets it back to gray at half alpha.
	/// </summary>
	private Material _yezhiMaterial;
	
	/// <summary>
	/// GUI rect scale, below 1 only when the screen is under 768 pixels high; a 600-pixel screen
	/// gives 0.78125.
	/// </summary>
	private float scaleFactor  = 1;	

	public Material[] helmets;
	/// <summary>
	/// Bound to the land material's third texture slot on levels up to 3, in place of the drops
	/// texture.
	/// </summary>
	public Texture2D nullTexture;
	
	public	CustomFont splashText;
	
	/// <summary>
	/// While true, killPlayer ignores hits and Update pulses the player's tint.
	/// </summary>
	public bool isAGod;
	/// <summary>
	/// Makes restartGame start the timer at 5999 seconds instead of the configured level time.
	/// </summary>
	public bool isInfinity;

	/// <summary>
	/// Dirty flags so runtimePlayed rewrites the score and coin labels only after a change.
	/// </summary>
	private bool _scoreChanged			= true;
	/// <summary>
	/// Set by restartGenerators when play actually begins and cleared in restartGame, so the
	/// countdown waits through the start splash.
	/// </summary>
	private bool _timerOn				= false;
	private bool _coinsChanged			= true;
	
	/// <summary>
	/// Coins needed to pass, from the level config; endGame fails the level when _coins is below
	/// it.
	/// </summary>
	private int requiredCoinsToWin;
	/// <summary>
	/// Level length from the optional level_time key; restartGame copies it into _timer.
	/// </summary>
	private float _timerStartTime;
	
	/// <summary>
	/// Sets the score animation to stage 0 with a one-second pause and the whole coin count on the
	/// stack. Update then steps it each frame while paused. scoreMenu calls this whenever
	/// _updateState shows the score screen.
	/// </summary>
	public void startScoreAnimation(){
		_stepScoreAnimation  = stepScoreAnimationStage0;
		levelScores.text		= "" + _score;
		_pauseTime					= 1;
		_scoreFull					= _coins;
		_scoreAnimationCoinsStack	= _scoreFull;
		_scoreAnimationFixedStep	= 1 / _scoreAnimationTime;
		_scoreAnimationRun			= true;
		bagScores.text				= requiredCoinsToWin + "@";
		scoreNextButton.gameObject.active		= false;
		coinsAnimation.gameObject.active	= false;
		stackScores.text			= "" + _scoreFull;
		levelScores.text			= "" + _score;
	}
	
	/// <summary>
	/// Waits out _pauseTime, then plays the bank sound, shows the coin animation and hands over to
	/// stage 1. The test is strictly below zero, so the wait ends on the first frame after the
	/// pause passes 0.
	/// </summary>
	public void stepScoreAnimationStage0(float dt)
	{
		if(_pauseTime < 0){
			playCashBankOpenSound();
			_stepScoreAnimation		= stepScoreAnimationStage1;
			coinsAnimation.gameObject.active = true;
		}else{
			_pauseTime	-= dt;
		}
	}
	
	/// <summary>
	/// Drains the stack linearly with _scoreAnimationCurrentStep and derives the bag count as the
	/// coins still missing from the requirement. Example: 30 coins, 20 required; at progress 0.5
	/// the stack is 15 and the bag is 20+15-30 = 5. The bag hits 0 at a stack of 10, and stage 2
	/// takes over with 10 coins left stacked. With fewer coins than required, the bag stays above
	/// zero until the stack reaches 0, which ends the animation.
	/// </summary>
	public void stepScoreAnimationStage1(float dt){
		if (_scoreAnimationCoinsStack <= 0)
		{
			stopScoreAnimation();
		}
		_scoreAnimationCurrentStep	+= dt * _scoreAnimationFixedStep;
		coinsAnimation.LateUpdateDeltaTime(dt);
		// The cast to int truncates, so the stack falls in whole coins; the next line keeps it
		// from going negative once progress passes 1.
		_scoreAnimationCoinsStack	= (int)(_scoreFull * (1 - _scoreAnimationCurrentStep));
		_scoreAnimationCoinsStack	= (_scoreAnimationCoinsStack < 0) ? 0 : _scoreAnimationCoinsStack;
		_scoreAnimationCoinsBag		= requiredCoinsToWin + _scoreAnimationCoinsStack - _scoreFull;
		// At the bag's bottom the bag sprite is hidden, another second of pause is set, and the
		// coin animation stops before stage 2.
		if(_scoreAnimationCoinsBag <= 0)
		{
			_scoreAnimationCoinsBag = 0;
			bagAnimation.applyOpacity(0);
			_pauseTime=1;
			_scoreAnimationTime = 1;
			_stepScoreAnimation		= stepScoreAnimationStage2;
			coinsAnimation.gameObject.active	= false;
		}
		stackScores.text			= "" + _scoreAnimationCoinsStack;
	}
	
	/// <summary>
	/// Second pause, before the surplus coins turn into points; it uses the same countdown as stage
	/// 0 and then moves to stage 3.
	/// </summary>
	public void stepScoreAnimationStage2(float dt)
	{
		if(_pauseTime < 0){
			playCashBankOpenSound();
			_stepScoreAnimation		= stepScoreAnimationStage3;
		}else{
			_pauseTime	-= dt;
		}
	}
	
	/// <summary>
	/// Keeps advancing the same progress value, so the stack goes on falling from where stage 1
	/// left it, and turns each coin removed into _coinCost points. Score and labels change only
	/// when the truncated stack changes; a drop from 10 to 8 in one frame adds 2*100 = 200 points.
	/// </summary>
	public void stepScoreAnimationStage3(float dt)
	{
		_scoreAnimationCurrentStep	+= dt * _scoreAnimationFixedStep;
		if (_scoreAnimationCoinsStack <= 0)
		{
			stopScoreAnimation();
		}
		int newStack = (int)(_scoreFull * (1 - _scoreAnimationCurrentStep));
		newStack					= newStack <0 ? 0 : newStack;
		string text = "" + newStack;
		if(text != stackScores.text){
			stackScores.text			= text;
			_score +=  (_scoreAnimationCoinsStack - newStack)*_coinCost;
			_scoreAnimationCoinsStack	= newStack;
			levelScores.text			= "" + _score;
		}
	}

	/// <summary>
	/// Stops the per-frame stepping and shows the next button. After a win it runs updateScores
	/// again, so the best score saved includes the points added in stage 3.
	/// </summary>
	public void stopScoreAnimation(){
		_scoreAnimationRun = false;
		coinsAnimation.gameObject.active 	= false;
		scoreNextButton.gameObject.active 	= true;
		if(_levelState == _LevelState.Success) updateScores();
	}
	
	/// <summary>
	/// The first two are handed out by the static accessors below; _gray is the color whose alpha
	/// God mode animates on the player material.
	/// </summary>
	private static Color _tintColorBegin 	= new Color(1,1,1,1);	
	private static Color _tintColor 		= new Color(0.5f,0.5f,0.5f,1);	
	private static Color _gray = Color.gray;
	
	/// <summary>
	/// Set when slow motion expires; while it is true, the end of Update raises Time.timeScale back
	/// toward 1.
	/// </summary>
	private static bool _returnEffectMode = false;
	
	//name constants for config parsing	
	private static string NodeLevelConfigNumber   				= "level_number"; 
	/// <summary>
	/// Keys read from the level config JSON. hide_flash, generate_background2, trees_generator_off
	/// and birds_generator_off act by presence alone, because configurateWith only calls
	/// containsKey on them and never reads their values.
	/// </summary>
	private static string NodeLevelConfigBackgroundLevel1	 	= "background_l1"; 
	private static string NodeLevelConfigBackgroundLevel2 		= "background_l2"; 
	private static string NodeLevelConfigForeground 			= "foreground"; 
	private static string NodeLevelConfigForegroundDots 		= "foreground_dots"; 
	private static string NodeLevelConfigForegroundDrops 		= "foreground_drops"; 
	private static string NodeLevelConfigRequiredCoinsToWin 	= "number_of_required_coins";
	private static string NodeLevelConfigHideFlash				= "hide_flash";
	private static string NodeLevelConfigGenerateBackground2	= "generate_background2";
	private static string NodeLevelConfigGenerateTrees			= "trees_generator_off";
	private static string NodeLevelConfigGenerateBirds			= "birds_generator_off";
	private static string NodeLevelConfigBirdTexture			= "bird_texture";
	private static string NodeLevelConfigTreeTexture			= "tree_texture";
	private static string NodeLevelConfigLevelTime				= "level_time";
	private static string NodeLevelConfigGrassConfig			= "grass_set_config";
	private static string NodeLevelConfigGrassTexture			= "grass_set_texture";
	private static string NodeLevelConfigLandscape				= "landscape";
	
	/// <summary>
	/// Static, so an asset chosen through setLevelAsset or setLevelScenarioAsset survives the scene
	/// load; Start falls back to the inspector assets while these are null.
	/// </summary>
	private static TextAsset _selectedLevelConfig = null;
	private static TextAsset _selectedLevelScenario = null;
	private static Game __shared = null;
	
	public static Color tintColorBegin(){
		return _tintColorBegin;
	}
	
	public static Color tintColor(){
		return _tintColor;
	}
	
	/// <summary>
	/// Returns the instance registered in Start; this is null before any Game has started.
	/// </summary>
	public static Game sharedGame(){
		return __shared;
	}
	
	/// <summary>
	/// Ends the running effect before starting the new one, so only one timed effect holds the
	/// indicator. Slow motion and God mode set a five-second timer. Stone removal and stone
	/// transformation act at once and set no new _effectTimer value, so Update stops them once the
	/// value already left in _effectTimer drops below zero.
	/// </summary>
	public void applyEffect(GameEffects effect){
		stopEffect();
		_currentEffect = effect;
		switch(effect)
		{
			case GameEffects.Slowmotion:
				Yezhi.main.giveSlowMo();
				updateSlowMoCount();
				playSlowMoEffectSound();
				playClockTickSound();
				// Slow motion halves the global time scale for 5 unscaled seconds, and Update
				// counts that time in real seconds; its indicator shows as long.
				Time.timeScale = 0.5f;
				_effectTimer = _slowMotionTimer = 5;
				break;		
			case GameEffects.DestroyStones:
				playRemoveStonesEffectSound();
				destroyStonesOnScene();
				break;
			case GameEffects.TransformStonesToMoney:
				playMutateStonesEffectSound();
				transformStonesOnScene();
				break;
			case GameEffects.GodMode:
				playClockTickSound();
				isAGod = true;
				_effectTimer = 5;
				break;
			case GameEffects.Jump:
				// Jump uses up a rocket, updates the label with the count that giveRocket returns
				// and starts the flight, then returns before _effectOn and the indicator are
				// touched.
				rocketLabel.text = "" + Yezhi.main.giveRocket() + " x";
				Yezhi.main.beginFly(true);
				return;				
		}
		_effectOn = true;
		effectIndicator.gameObject.active = true;
		// stopEffect above removed the indicator from the list, so it is listed once here.
		_activeIndicators.Add(effectIndicator.gameObject);
		compactIndicators();
	}	
	
	/// <summary>
	/// Hides the next-level button, both the object and its renderer, and shows the congratulation
	/// button in its place for the final splash.
	/// </summary>
	private void turnOnCongratulationButton(){
		winNextButton.active = false;		
		winNextButton.renderer.enabled = false;	
		winCongratulationButton.active = true;
		winCongratulationButton.renderer.enabled = true;
	}
	
	
	/// <summary>
	/// These refresh the counters beside the rocket and slow-motion icons from the player's current
	/// stock.
	/// </summary>
	public void updateRocketCount(){
		rocketLabel.text = "" + Yezhi.main.rocketCount + " x";
	}
	
	public void updateSlowMoCount(){
		slowMoLabel.text = "x " + Yezhi.main.slowMoCount;
	}
	
	/// <summary>
	/// Explodes every active drop with no score label, then calls SinusoidalDrop.purge.
	/// </summary>
	public void clearPlayground(){
		foreach(SinusoidalDrop drop in SinusoidalDrop.allSinusoidalDrops())
		{
			if(drop.gameObject.active){
				drop.kaboomed().boom(true, null);
			}
		}
		SinusoidalDrop.purge();
	}
	
	
	/// <summary>
	/// Awards 100 points per active stone and explodes each one with a "100" label; four stones on
	/// screen give 400 points.
	/// </summary>
	private void destroyStonesOnScene(){
	
		ArrayList stones = SinusoidalDrop.allSinusoidalDropOfTypeAndActive(SinusoidalDrop._DropType.Stone, true);
		
		foreach(SinusoidalDrop stone in stones)
		{			
			addScores(100);			
			stone.kaboomed().boom(true, "100");
		}
	}
	
	/// <summary>
	/// Pairs each active stone with an inactive coin from the pool: the coin moves to the stone, is
	/// switched on, tagged "hack" and configured from the stone, and then the stone explodes.
	/// Stones beyond the pool stay as they are; with 5 stones and 3 free coins, 3 stones become
	/// coins.
	/// </summary>
	private void transformStonesOnScene(){
	 	ArrayList coinsVoidItems = SinusoidalDrop.allSinusoidalDropOfTypeAndActive(SinusoidalDrop._DropType.Coin, false);
		int i = 0; 		
		ArrayList stones = SinusoidalDrop.allSinusoidalDropOfTypeAndActive(SinusoidalDrop._DropType.Stone, true);
		
		foreach(SinusoidalDrop stone in stones)
		{	
			if(i >= coinsVoidItems.Count) break;
			SinusoidalDrop coin = (SinusoidalDrop)coinsVoidItems[i];
			coin.transform.position = stone.transform.position;
			
			coin.gameObject.active = true;
			coin.tag = "hack";
			coin.configurate(stone);
			
			stone.kaboomed().boom(true, null);
			i++;
		}
	}
	
	/// <summary>
	/// Undoes the running effect and hides its indicator. Only God mode has undo work: it clears
	/// isAGod, clears the clock tick's loop, and sets the player tint back to gray at half alpha.
	/// Slow motion is not undone here, because its time scale comes back through the
	/// _slowMotionTimer path in Update. endGame, openLevels and openMainMenu also call this when no
	/// effect is running, and then it only hides the indicator.
	/// </summary>
	private void stopEffect(){
		switch(_currentEffect)
		{
		case GameEffects.GodMode:
			isAGod = false;
			stopClockTickSound();
			_gray.a = 0.5f;
			_yezhiMaterial.SetColor("_TintColor", _gray);
		break;			
		}
	
		_currentEffect = GameEffects.None;
		_effectOn = false;
		effectIndicator.applyOpacity(0.5f);
		effectIndicator.gameObject.active = false;
		_activeIndicators.Remove(effectIndicator.gameObject);
		compactIndicators();
	}	
	
	/// <summary>
	/// Only x changes; y and z keep the values lateInit gave each indicator.
	/// </summary>
	private void compactIndicators(){
		int x = -20;
		foreach(GameObject indicator in _activeIndicators){
			Vector3 fixedVector = indicator.transform.position;
			fixedVector.x = x;
			indicator.transform.position = fixedVector;
			x -= 128;
		}
	}
	
	/// <summary>
	/// Called before loading LevelScene so that the next Game's Start reads this asset; openLevels
	/// uses it to pick the following level.
	/// </summary>
	public static void setLevelAsset(TextAsset slc)
	{
		_selectedLevelConfig = slc;
	}
	
	public static	void setLevelScenarioAsset(TextAsset sls)
	{
		_selectedLevelScenario = sls;
	}
	
	/// <summary>
	/// Hides the pause button by moving it along z rather than deactivating it: z is 1000 when
	/// hidden and 2000 when shown.
	/// </summary>
	private void _hidePauseButton(bool hide)
	{
		Vector3 vector	= pauseButton.gameObject.transform.position;
		vector.z			= hide ? 1000 : 2000;
		pauseButton.gameObject.transform.position = vector;
	}
	
	/// <summary>
	/// The last displayed seconds and minutes, so timeLabel is rewritten only when the shown value
	/// changes.
	/// </summary>
	private int _sec;
	private int _min;

	public SpriteManager goldIndicator;
	public	SpriteManager threeGoldIndicator;
	/// <summary>
	/// These keep a gold indicator flashing for one second after the latest bonus coin.
	/// </summary>
	private bool _goldEffectOn;
	private float _goldStartTime;
	/// <summary>
	/// Time of the last accepted back press; back ignores presses within one second of it.
	/// </summary>
	private float _prevTime;
	
	// audio sources
	public AudioSource helmetEquipSource;
	public AudioSource helmetDeleteSource;
	public AudioSource slowMoEffectSource;
	public AudioSource removeStonesEffectSource;
	public AudioSource mutateStonesEffectSource;

	public	AudioSource clockTickingSource;

	
	/// <summary>
	/// While true, Update steps the score animation even though the game is paused.
	/// </summary>
	private bool _scoreAnimationRun	= false;
	/// <summary>
	/// Progress of the coin countdown, growing by _scoreAnimationFixedStep per second; the stage
	/// methods clamp the counts it produces at zero.
	/// </summary>
	private float _scoreAnimationCurrentStep;
	private float _scoreAnimationFixedStep;
	private int _scoreAnimationCoinsBag;
	private int _scoreAnimationCoinsStack;
	
	private StepScoreAnimationDelegate _stepScoreAnimation;

	//controls
	
	public CustomFont bagScores;
	public CustomFont stackScores;
	public CustomFont levelScores;
	public CustomFont levelLabel;
	
	public SpriteManager effectIndicator;
	public Button leftArrow;
	public Button rightArrow;
	public Button scoreNextButton;
	/// <summary>
	/// Three score-screen coins, lit one per bonus coin; scoreMenu reads indices 0 to 2, so the
	/// array needs at least three entries.
	/// </summary>
	public Button[] goldCoins;
	public GameObject pauseMenuContainer;
	public GameObject scoreMenuContainer;
	public GameObject splashWinContainer;
	public GameObject splashFailContainer;
	public GameObject fadeEffect;
	public SpriteManager coinsAnimation;
	public SpriteManager bagAnimation;

	private Texture2D backgroundImage;
	private Texture2D backgroundImage2;
	private Texture2D foregroundTile;
	private Texture2D foregroundDots;
	private Texture2D foregroundDrops;
	
	/// <summary>
	/// Zero-based level index from the config. Three levels share a set, so level 4 uses Sets/Set2/
	/// and is labelled "Level 2-2" (4/3+1 and 4%3+1).
	/// </summary>
	private int levelNumber;
	
	public GameObject background1;
	public GameObject background2;
	public GameObject flash1;
	public GameObject flash2;
	public Material landMaterial;

	//sinusoidal generators
	public SinusoidalScenariobasedFactory treeGenerator;
	public SinusoidalScenariobasedFactory birdsGenerator;
	public SinusoidalScenariobasedFactory cloudGenerator;
	public SinusoidalScenariobasedFactory grassGenerator;
	
	/// <summary>
	/// Nine stone generators, one for each last digit of scenario types 100 to 199;
	/// configurateScenario configures indices 0 to 8.
	/// </summary>
	public SinusoidalScenariobasedFactory[] stoneGenerators;	
	public SinusoidalScenariobasedFactory coinsGenerator;
	public SinusoidalScenariobasedFactory gcoinsGenerator;
	public SinusoidalScenariobasedFactory helmetGenerator;
	public SinusoidalScenariobasedFactory bonusEffectGenerator;
	public LandscapeScenarioController landscapeController;
	
	public GameObject tree;
	public GameObject bird;
	
	public Button pauseButton;
	public CustomFont scoreLabel;
	public CustomFont timeLabel;
	public CustomFont coinsLabel;

	/// <summary>
	/// Cleared in Start; the first unpaused Update sets it and runs lateInit once.
	/// </summary>
	private bool _inited = false;	

	/// <summary>
	/// Bonus coins already saved for this level, read in endGame; updateScores writes a new count
	/// only when it is higher.
	/// </summary>
	private int _savedBonusCoins = 0;
	
	/// <summary>
	/// Coin bank read from PlayerPrefs in endGame, before updateScores writes the new total.
	/// </summary>
	private int _bankedCoins = 0;
	
	public TextAsset levelConfig;
	public TextAsset scenarioConfig;
	
	/// <summary>
	/// Current states next to the values last shown; Update calls _updateState whenever any current
	/// value differs from its previous copy.
	/// </summary>
	private _RuntimeState _runtimeState;
	private _LevelState _levelState;
	private _StageState _stageState;
	
	private _RuntimeState _prevRuntimeState;
	private _LevelState _prevLevelState;
	private _StageState _prevStageState;
	
	/// <summary>
	/// True for level 0, which walks through the tutorial pages in splashTexts before play starts.
	/// </summary>
	private bool _isFirstLevel;
	
		
	public LandBuilder landBuilder;
	public Sun sun;
	/// <summary>
	/// Index into splashTexts, since Stage1 is 0; nextTask advances it.
	/// </summary>
	private	_SplashStage _splashStage;
	
	public	GameObject finalSplash;
	public	GameObject border;
	public	Button nextTaskButton;
	public	Texture2D nextButtonTexture;
	public	Texture2D okButtonTexture;
	public	Texture2D playButtonTexture;
	public	GameObject rocketIcon;
	public	GameObject slowMoIcon;
	
	/// <summary>
	/// Tutorial pages shown in order on level 0; restartGame shows the first, and nextTask shows
	/// the following ones.
	/// </summary>
	private string[] splashTexts	= new string[] {	"Collect 1 coin", 
										 "to buy food for yozhik's family",
										 "and open new level!",
										 "How to play...|Touch left side of screen to go left|Touch right side of screen to go right|Avoid stones|Collect coins"};

    /// <summary>
    /// Resource folder for the level's art: levels 0-2 use Sets/Set1/, levels 3-5 use Sets/Set2/,
    /// and SATAN_VALUE maps to Sets/Debug/.
    /// </summary>
    private	string _setPath ()
	{
		if (levelNumber == SATAN_VALUE)
		{
			return "Sets/Debug/";
		}
		else 
		{
			return "Sets/Set" + (levelNumber / 3 + 1) + "/";
		}
	}
	
	/// <summary>
	/// Loads a resource of type T relative to the set folder; the result goes through object
	/// because Resources.Load returns a UnityEngine.Object, and a missing resource comes back null.
	/// </summary>
	private	T loadResourceAtPathOfType<T>(string path)
	{	return (T)(object)Resources.Load(_setPath() + path, typeof(T)); }
	
	/// <summary>
	/// Applies the level config: reads the level number and coin target, loads textures from the
	/// set folder, binds them to the background and land materials, and switches optional scenery
	/// on or off. It ends by reading the scenario, so those generators are already activated or
	/// cloned when the scenario configures them.
	/// </summary>
	public void configurateWith(TextAsset lc){
		JsonData jsonTree = JsonMapper.ToObject(lc.text);
		if (jsonTree != null)
		{
			// This must be read first, because _setPath uses it for every texture load that
			// follows.
			levelNumber				= (int)jsonTree[NodeLevelConfigNumber];
			_isFirstLevel			= levelNumber == 0;
			backgroundImage 		= loadResourceAtPathOfType<Texture2D>((string)jsonTree[NodeLevelConfigBackgroundLevel1]);
			backgroundImage2 		= loadResourceAtPathOfType<Texture2D>((string)jsonTree[NodeLevelConfigBackgroundLevel2]);
			foregroundTile 			= loadResourceAtPathOfType<Texture2D>((string)jsonTree[NodeLevelConfigForeground]);
			foregroundDots 			= loadResourceAtPathOfType<Texture2D>((string)jsonTree[NodeLevelConfigForegroundDots]); 
			foregroundDrops 		= loadResourceAtPathOfType<Texture2D>((string)jsonTree[NodeLevelConfigForegroundDrops]); 
			requiredCoinsToWin = (int)jsonTree[NodeLevelConfigRequiredCoinsToWin];
			
			background1.renderer.material.SetTexture("_MainTex", backgroundImage);
			landMaterial.SetTexture("_1Tex", foregroundTile);
			landMaterial.SetTexture("_2Tex", foregroundDots);
			// The drops layer is used only above level 3; lower levels get nullTexture in that
			// slot.
			if(levelNumber > 3) landMaterial.SetTexture("_3Tex", foregroundDrops);
			else						 landMaterial.SetTexture("_3Tex", nullTexture);
		    

			// Both flashes follow hide_flash: when the key is present, they are hidden.
			flash1.active = flash2.active =	!jsonTree.containsKey(NodeLevelConfigHideFlash);
			
			if(jsonTree.containsKey(NodeLevelConfigGenerateBackground2))
				background2.active 	= false;
			else {
				background2.active 	= true;
				background2.renderer.material.SetTexture("_MainTex", backgroundImage2);
			}
			
			cloudGenerator.gameObject.active = true;			
			   
			birdsGenerator.gameObject.active = !jsonTree.containsKey(NodeLevelConfigGenerateBirds);
			treeGenerator.gameObject.active =  !jsonTree.containsKey(NodeLevelConfigGenerateTrees);
			
			// The bird object is cloned and becomes the generator's template under the old
			// template's name; a bird texture, when one loads, is set on the clone.
			if(birdsGenerator.gameObject.active){
				bird = Instantiate(bird) as GameObject;
				bird.name 	= birdsGenerator.template.name;
				birdsGenerator.template 	= bird;
				Texture2D birdsTexture = loadResourceAtPathOfType<Texture2D>((string)jsonTree[NodeLevelConfigBirdTexture]);
				if(birdsTexture != null){
					bird.renderer.material.SetTexture("_MainTex", birdsTexture);
				}
			}
			if(treeGenerator.gameObject.active){
				tree 	= Instantiate(tree) as GameObject;
				tree.name 	= treeGenerator.template.name;
				treeGenerator.template 	= tree;
				Texture2D treeTexture = loadResourceAtPathOfType<Texture2D>((string)jsonTree[NodeLevelConfigTreeTexture]);
				if(treeTexture != null){
					tree.renderer.material.SetTexture("_MainTex", treeTexture);
				}
			}
			
			// Grass is enabled only when grass_set_config is present. Its cloned template must
			// carry a TextureMap component, which gets the config from the set folder, and the
			// template gets the grass texture.
			if(jsonTree.containsKey(NodeLevelConfigGrassConfig)) {
				GameObject grass = Instantiate(grassGenerator.template) as GameObject;	
				grass.name 			= grassGenerator.template.name;
				grassGenerator.template 	= grass;
				grassGenerator.gameObject.active 		= true;
				TextureMap map = grassGenerator.template.GetComponent<TextureMap>();	
				map.config 								= loadResourceAtPathOfType<TextAsset>((string)jsonTree[NodeLevelConfigGrassConfig]);
				grassGenerator.template.renderer.material.SetTexture("_MainTex",
					loadResourceAtPathOfType<Texture2D>((string)jsonTree[NodeLevelConfigGrassTexture]));
				
			} else {
				grassGenerator.gameObject.active 			= false;
			}
			
			// level_time is read as an int and becomes both the start value and the current
			// countdown.
			if(jsonTree.containsKey(NodeLevelConfigLevelTime) ){
				_timerStartTime		= (int)jsonTree[NodeLevelConfigLevelTime];
				_timer				= _timerStartTime;
			}
			
			if(jsonTree.containsKey(NodeLevelConfigLandscape) ){
				configurateLandscapeMaterial(jsonTree[NodeLevelConfigLandscape]);
			}
		}
		
		configurateScenario(_selectedLevelScenario);	
	}

    /// <summary>
    /// Sets scale and offset for the land slots _1Tex to _3Tex from keys t1x/t1y and o1x/o1y
    /// through t3x/t3y and o3x/o3y; all twelve keys are read.
    /// </summary>
    private void configurateLandscapeMaterial(JsonData data){
		for (int i = 0; i < 3; i++) {
			landMaterial.SetTextureScale("_" + (i + 1) + "Tex", new Vector2((float)data["t" + (i + 1) + "x"], (float)data["t" + (i + 1) + "y"]));
			landMaterial.SetTextureOffset("_" + (i + 1) + "Tex", new Vector2((float)data["o" + (i + 1) + "x"], (float)data["o" + (i + 1) + "y"]));
		}
	}
	
	/// <summary>
	/// A scenario entry given as a bare string counts as type 0, a plain coin; for any other entry
	/// the type key is read.
	/// </summary>
	private int convertType(JsonData data)
	{
		if(data.IsString){
			return 0;
		}else{
		 	return (int)data[NodeLevelScenarioType];
		 }
	}

	/// <summary>
	/// Keys of the scenario JSON; velocity, amplitude and length at the top level are defaults that
	/// each entry may override.
	/// </summary>
	private static string NodeLevelScenarioVelocity						= "velocity";
	private static string NodeLevelScenarioAmplitude						= "amplitude";
	private static string NodeLevelScenarioLength							= "length";
	private static string NodeLevelScenarioData							= "scenario";
	private static string NodeLevelScenarioTime							= "time";
	private static string NodeLevelScenarioType							= "type";		
	
	

	/// <summary>
	/// Reads the default wave parameters, may switch the land function by type % 100 (type 203
	/// selects 3), sends each timed entry to a generator bucket by its numeric type, and then
	/// configures every generator. A generator with no entries still gets configured, with empty
	/// arrays.
	/// </summary>
	public void configurateScenario(TextAsset lc){
		JsonData jsonTree = JsonMapper.ToObject(lc.text);
		if(jsonTree != null){
			float amplitude		= (float)jsonTree[NodeLevelScenarioAmplitude];
			float velocity 		= (float)jsonTree[NodeLevelScenarioVelocity];
			float length			= (float)jsonTree[NodeLevelScenarioLength];
			
			if(jsonTree.containsKey(NodeLevelScenarioType)){
				DinamicLand.switchFunctor((int)jsonTree[NodeLevelScenarioType] % 100);
			}			
			
			ArrayList coins = new ArrayList();
			ArrayList gcoins = new ArrayList();
			ArrayList helmetItems = new ArrayList();
			ArrayList landscape = new ArrayList();
			ArrayList grass = new ArrayList();
			ArrayList clds = new ArrayList();
			ArrayList trees = new ArrayList();
			ArrayList birds = new ArrayList();
			ArrayList effects = new ArrayList();
			ArrayList	armor = new ArrayList();
			// One bucket per stone generator, indexed by the last digit of types 100 to 199.
			ArrayList[]	stonesPortion = new ArrayList[9];
			for (int j = 0; j  < 9; j++)
			{
			   stonesPortion [j]  = new ArrayList();
			 }

			

			
			for(int i = 0; i < jsonTree[NodeLevelScenarioData].Count; i++){
				JsonData scenario = jsonTree[NodeLevelScenarioData][i];
				int type = convertType(scenario);
				float time 	= (float)scenario[NodeLevelScenarioTime];
				float	amp	= amplitude;
				float vel = velocity;
				float len = length;
				if(scenario.containsKey(NodeLevelScenarioAmplitude)){
					amp		= (float)scenario[NodeLevelScenarioAmplitude];
				}
			
			

				if(scenario.containsKey(NodeLevelScenarioVelocity)){
					vel	= (float)scenario[NodeLevelScenarioVelocity];				
				}
				
				if(scenario.containsKey(NodeLevelScenarioLength)){
					len		=  (float)scenario[NodeLevelScenarioLength];
				}
				
				
				
				// configurateGeneratorWithConfigArray takes w as the entry's time and x, y, z and
				// s as its values; s is filled in below for the types that need it.
				Vector5 vec = new Vector5(vel,amp,len,time,0);

				// Type ranges: 0 is a coin, 1 a gold coin, and 2 to 23 are helmets with subtype
				// type-2. For 100 to 199 the last digit picks the stone generator and the tens
				// digit the subtype, so 153 goes to generator 3 with subtype 5. Each hundred from
				// 200 to 899 is one generator with subtype type % 100. Entries of any other type
				// are dropped.
				if(type == 0)
				{
					coins.Add(vec);
				}else if(type == 1){
					gcoins.Add(vec);
				}else if(type >= 2 && type <=23){
				 	vec.s 	= type - 2;
					helmetItems.Add(vec);
				}else  if(type >= 100 && type < 200)
				 {
				 	int typeindex = type % 10;
				 	vec.s  = (type % 100) / 10;
				 	stonesPortion[typeindex].Add(vec);
				 }else if(type >= 200 && type < 300){
				 	vec.s 	= type % 100;
				 	landscape.Add(vec);
				 }else if(type >= 300 && type < 400){
				 	vec.s 	= type % 100;
				 	grass.Add(vec);
				 }else if(type >= 400 && type < 500){
				 	vec.s 	= type % 100;
				 	clds.Add(vec);
				 }else if(type >= 500 && type < 600){
				 	vec.s 	= type % 100;
				 	trees.Add(vec);
				 }else if(type >= 600 && type < 700){
				 	vec.s 	= type % 100;
				 	birds.Add(vec);
				}else if(type >= 700 && type < 800){
				    vec.s 	= type % 100;
				    effects.Add(vec);
				}else if(type >= 800 && type < 900){
				    vec.s 	= type % 100;
				    armor.Add(vec);
				}
			}
			
			configurateGeneratorWithConfigArray(coinsGenerator, coins);
			configurateGeneratorWithConfigArray(gcoinsGenerator, gcoins);
			configurateGeneratorWithConfigArray(helmetGenerator, helmetItems);
			configurateGeneratorWithConfigArray(grassGenerator, grass);
			configurateGeneratorWithConfigArray(cloudGenerator, clds);
			configurateGeneratorWithConfigArray(treeGenerator, trees);
			configurateGeneratorWithConfigArray(birdsGenerator, birds);
			configurateGeneratorWithConfigArray(bonusEffectGenerator, effects);
			
			for (int j = 0; j  < 9; j++){
			   configurateGeneratorWithConfigArray(stoneGenerators [j] , stonesPortion [j]);
			 }
		   
            configurateGeneratorWithConfigArray(landscapeController, landscape);
            configurateGeneratorWithConfigArray(Yezhi.main, armor);
		}		
	}
	
	/// <summary>
	/// Sorts the entries with ArrayList.Sort, which needs Vector5 to be comparable, then splits
	/// them into parallel arrays: times from w and Vector4 values from x, y, z and s.
	/// </summary>
	public	void configurateGeneratorWithConfigArray(SinusoidalScenariobasedFactory generator, ArrayList rules){
		rules.Sort();
		int length					= rules.Count;
		float[] times					= new float[length];
		Vector4[] values					= new Vector4[length];
		
		for(int i = 0; i < length; i++){
			Vector5 vec5				= (Vector5)rules[i];
			times[i]				= vec5.w;
			values[i]				= new Vector4(vec5.x, vec5.y, vec5.z, vec5.s);
		}
		
		
		generator.configure(times, values);
	}
	
	/// <summary>
	/// Registers the singleton, picks the chosen or inspector assets, applies config and scenario,
	/// and then restartGame puts the level into its waiting-to-start state. _levelState still holds
	/// its default InProgress when unpauseGame runs here, so that call goes through. The scenery
	/// generators are started after restartGame.
	/// </summary>
	public override void Start(){
		base.Start();
		// Only one Game may exist at a time. __shared is static and never cleared, but a Game destroyed
		// with its scene compares equal to null, so only a second Game in the same scene throws.
		if(__shared != null){
			throw new System.InvalidOperationException("Singleton already has");
		}
		__shared = this;
		
		if(_selectedLevelConfig == null)  _selectedLevelConfig = levelConfig;
		if(_selectedLevelScenario == null) _selectedLevelScenario = scenarioConfig;

		configurateWith(_selectedLevelConfig);
		
		if(GameConfig.musicIsOn()){
			musicTheme.Play();
		}
		
		unpauseGame();

		// Objects on layer 8 no longer collide with each other.
		Physics.IgnoreLayerCollision(8 , 8);
		
		if(Screen.height < 768){
			scaleFactor = Screen.height / 768f;
		}
		
		_inited = false;
		restartGame();
		_yezhiMaterial = Yezhi.main.renderer.sharedMaterial;
		
		// Trees are switched off for the first three levels no matter what the config says, and
		// where the config turns them off; birds and grass start only where it left them on.
		if(levelNumber <=2 || !treeGenerator.gameObject.active){
		treeGenerator.gameObject.active = false;
		}else{
		treeGenerator.gameObject.active = true;
		treeGenerator.registrateInstances();
		treeGenerator.shiftTimeAndDrop(3);
		}
		cloudGenerator.gameObject.active = true;
		cloudGenerator.registrateInstances();
		cloudGenerator.dropNowWithOffset(3);
		
		if(birdsGenerator.gameObject.active){
		birdsGenerator.registrateInstances();
		birdsGenerator.dropNowWithOffset(3);
		}
		
		if(grassGenerator.gameObject.active){
		grassGenerator.registrateInstances();
		grassGenerator.dropNowWithOffset(3);
		}

	}
	
	private void showFinalSplash(){
		border.active 				= true;
		finalSplash.active 			= true;
		turnOnCongratulationButton();
	}
	
	/// <summary>
	/// True only once, after a win on level 8; otherwise next either loads the level menu or starts
	/// the following level.
	/// </summary>
	private bool shouldShowFinalSplash(){
		return !finalSplash.active && levelNumber == 8 && _levelState == _LevelState.Success;
	}
	
	/// <summary>
	/// Runs once, on the first unpaused Update. It maps the top-left screen corner to world space
	/// and places HUD items by that y: the pause button and level and time labels 50 below, the
	/// indicators 80 below, and the final splash 384 below.
	/// </summary>
	private void lateInit()
	{	
		Vector3 point			= camera.ScreenToWorldPoint(new Vector3(0, Screen.height, camera.nearClipPlane));
		// 524 is treated as the designed top of the world. shortfall is how far the real screen top falls
		// short, and clouds and birds are shifted down by it.
		float shortfall		= 524 - point.y ;
		cloudGenerator.gameObject.transform.Translate(0, -shortfall, 0);
		birdsGenerator.gameObject.transform.Translate(0, -shortfall, 0);
		pauseButton.gameObject.transform.position		= new Vector3(pauseButton.gameObject.transform.position.x,
																	point.y - 50,
																		pauseButton.gameObject.transform.position.z);
		effectIndicator.gameObject.transform.position	= new Vector3(effectIndicator.gameObject.transform.position.x,
																	point.y - 80,
																		effectIndicator.gameObject.transform.position.z);
        // Both gold indicators take their x and z from effectIndicator, so all three start at the
        // same spot until compactIndicators spreads them.
        goldIndicator.gameObject.transform.position 	= new Vector3(effectIndicator.gameObject.transform.position.x, 
        													point.y - 80,
        														effectIndicator.gameObject.transform.position.z);
        
		threeGoldIndicator.gameObject.transform.position 	= new Vector3(effectIndicator.gameObject.transform.position.x,
																	point.y - 80,
																		effectIndicator.gameObject.transform.position.z);

		levelLabel.gameObject.transform.position		= new Vector3(levelLabel.gameObject.transform.position.x,
																	point.y - 50,
																		pauseButton.gameObject.transform.position.z);
		timeLabel.gameObject.transform.position			= new Vector3(timeLabel.gameObject.transform.position.x,
																	point.y - 50,
																		timeLabel.gameObject.transform.position.z);
		// The arrows move down by half of shortfall plus 48; a shortfall of 100 moves them 74.
		leftArrow.gameObject.transform.Translate(0, -(shortfall + 48) / 2, 0);
		rightArrow.gameObject.transform.Translate(0, -(shortfall + 48) / 2, 0);
		finalSplash.transform.position					= new Vector3(finalSplash.transform.position.x,
																	point.y - 384,
																		finalSplash.transform.position.z);
		_updateState();
		// coinsAnimation is parented to the score menu so that it is toggled together with that
		// container.
		coinsAnimation.gameObject.transform.parent			= scoreMenuContainer.transform;
	}
	
	/// <summary>
	/// Pauses every Pausable in the scene, swaps the pause button textures, and sets the click
	/// sound for the button's next press.
	/// </summary>
	public	void pauseGame(){
		_runtimeState = _RuntimeState.Paused;
		foreach(Pausable pausable in FindObjectsOfType (typeof(Pausable)))
		{
			pausable.pause();
		}
		turnPauseButtonTexture();
		pauseButton.clickSound = pauseOnClip;
	}
	
	/// <summary>
	/// Does nothing once the level is won or lost, so the end screens stay paused.
	/// </summary>
	public	void unpauseGame(){
		if(_levelState != _LevelState.InProgress) return;
		
		_runtimeState = _RuntimeState.Played;
		foreach(Pausable pausable in FindObjectsOfType (typeof(Pausable))) pausable.unpause();
		turnPauseButtonTexture();
		pauseButton.clickSound = pauseOffClip;
	}
	
	private int _coins;
	private int _bonusCoins;
	private int _score;
	
	/// <summary>
	/// Collected coins count toward requiredCoinsToWin; the label refreshes on the next played
	/// frame.
	/// </summary>
	public void addCoin(){
		_coins++;
		_coinsChanged = true;
	}
	
	/// <summary>
	/// Each gold coin restarts the one-second indicator flash. The first shows the single-gold
	/// indicator and the third or later adds the three-gold one; the second adds no indicator.
	/// </summary>
	public void addBonusCoin(){
		_bonusCoins++;
		_goldStartTime					= Time.time;
		_goldEffectOn					= true;
		
			if(_bonusCoins >= 3) {
				threeGoldIndicator.gameObject.active = true;
				_activeIndicators.Add(threeGoldIndicator.gameObject);
			}else if(_bonusCoins == 1) {
				goldIndicator.gameObject.active = true;
				_activeIndicators.Add(goldIndicator.gameObject);
			}
			compactIndicators();
	}
	
	public void addScores(int scores){
		_score += scores;
		_scoreChanged = true;
	}	
	
	/// <summary>
	/// Arrow press and release handlers only drive the move sound and the buttons' pressed look.
	/// </summary>
	public  void leftArrowTake(){
		yezhiStartMoving();
		leftArrow.turnState(false);
	}
	
	public  void leftArrowLeave(){
		yezhiStopMoving();
		leftArrow.turnState(true);
	}
	
	public  void rightArrowTake(){
		yezhiStartMoving();
		rightArrow.turnState(false);
	}

	public void rightArrowLeave(){
		yezhiStopMoving();
		rightArrow.turnState(true);
	}
	
	/// <summary>
	/// On level 0 each press shows the next tutorial page and sets the button texture, and the last
	/// page also moves the button down 80. A later press, or the first press on any other level,
	/// hides the button and starts play. The arrow hints show only on levels 0 to 3, at opacity
	/// 0.5/(levelNumber+1), which is 0.25 on level 1.
	/// </summary>
	public	void nextTask(){
		if(_isFirstLevel && _splashStage != _SplashStage.Stage4){
			_splashStage ++;
			splashText.text			= splashTexts[(int)_splashStage];
			
			if(_splashStage == _SplashStage.Stage1){
				nextTaskButton.normal	= nextButtonTexture;
			}else if(_splashStage == _SplashStage.Stage2){
				nextTaskButton.normal	= nextButtonTexture;
			}else if(_splashStage == _SplashStage.Stage3){
				nextTaskButton.normal	= okButtonTexture;
			}else if (_splashStage == _SplashStage.Stage4){
				nextTaskButton.normal	= playButtonTexture;
				nextTaskButton.gameObject.transform.Translate(0,-80,0);
			}
			nextTaskButton.updateNormalView();
		}else{
			nextTaskButton.gameObject.active = false;
			leftArrow.gameObject.active		= levelNumber < 4;
			leftArrow.applyOpacity(0.5f / (levelNumber + 1));
			rightArrow.gameObject.active	= levelNumber < 4;
			rightArrow.applyOpacity(0.5f / (levelNumber + 1));
			
		 
			restartGenerators();
			updateRocketCount();
			updateSlowMoCount();
			rocketIcon.active					= true;
			slowMoIcon.active					= true;
			Yezhi.main.gameIsRunning(true);
		}
	}
	
	/// <summary>
	/// Activates and restarts every gameplay generator, starts the countdown and hides the start
	/// splash text.
	/// </summary>
	public void restartGenerators(){
		foreach(SinusoidalScenariobasedFactory generator in stoneGenerators){
			generator.gameObject.active = true;
			generator.restart();
		}
		landscapeController.gameObject.active = true;
		landscapeController.restart();
		coinsGenerator.gameObject.active = true;
		coinsGenerator.restart();
		gcoinsGenerator.gameObject.active = true;
		gcoinsGenerator.restart();
		helmetGenerator.gameObject.active = true;
		helmetGenerator.restart();
		bonusEffectGenerator.gameObject.active = true;
		bonusEffectGenerator.restart();
		
		_timerOn = true;
		splashText.gameObject.active = false;
		
	}
	
	/// <summary>
	/// Reloads the scene; the static level assets persist, so the same level is loaded again.
	/// </summary>
	public void restartGameClick() {
		loadScene("LevelScene");
	}
	
	/// <summary>
	/// Puts the level into its pre-start state: gameplay generators off, counters zeroed, timer
	/// reset, states InProgress and Stage0. The start splash shows either the first tutorial page
	/// or the coin target, such as "Collect 20@ to win!".
	/// </summary>
	private void restartGame(){
		Yezhi.main.gameIsStop();
		levelLabel.text		= "Level " + (levelNumber / 3 + 1) + "-" + (levelNumber % 3 + 1);
		
		//level timer
 		scoreLabel.text		=  null;
		timeLabel.text		=  null;
		coinsLabel.text		=  null;

		_timerOn = false;
		
		foreach(SinusoidalScenariobasedFactory generator in stoneGenerators){
			generator.gameObject.active = false;
		}
		coinsGenerator.gameObject.active = false;
		gcoinsGenerator.gameObject.active = false;
		helmetGenerator.gameObject.active = false;
		bonusEffectGenerator.gameObject.active = false;
		landscapeController.gameObject.active = false;
		splashText.gameObject.active = true;
		
		if(isInfinity){
			_timer = 5999;
		}else{
			_timer=	_timerStartTime;
		}
		_coins				= 0;
		_bonusCoins			= 0;
		_score				= 0;
	
		_levelState 		= _LevelState.InProgress;
		_stageState 		= _StageState.Stage0;

		unpauseGame();
	
		_splashStage		= _SplashStage.Stage1;
		if(_isFirstLevel){
			splashText.text		= splashTexts[0];
		
			nextTaskButton.normal	= nextButtonTexture;
			nextTaskButton.updateNormalView();
		}else{
			splashText.text= "Collect " + requiredCoinsToWin +"@ to win!";
		}
		
		Yezhi.main.restart();
		
		sun.setPosition(levelNumber % 3);
		SinusoidalDrop.configureAmplitudeMultipler();
	}
		
	/// <summary>
	/// After a win on any level other than 8, it selects the following level's assets and reloads
	/// LevelScene; file names use levelNumber + 2, so a win on level 3 loads level_5_config. In
	/// every other case it returns to the level menu.
	/// </summary>
	private void openLevels() {
		stopEffect();
		if(levelNumber == 8 || _levelState != _LevelState.Success){
			loadScene("LevelMenuScene");
		}else {
			Game.setLevelAsset((TextAsset)Resources.Load("Levels/level_" + (levelNumber + 2) + "_config"));
			Game.setLevelScenarioAsset((TextAsset)Resources.Load("Scenaries/level_" + (levelNumber + 2) + "_scenario"));
			loadScene("LevelScene");
		}
	}
	
	private void openMainMenu(){
		stopEffect();
		loadScene("Menu");
	}

	/// <summary>
	/// GUI rect helpers scaled by scaleFactor. vCentredRect scales y about the middle of the screen
	/// as y*s + H/2*(1-s); with H = 600, s = 0.78125 and y = 100 that gives 78.125 + 65.625 =
	/// 143.75.
	/// </summary>
	private Rect rightCentredRect(float width, float height, float y){
		width  *= scaleFactor;
		height *= scaleFactor;
		return new Rect(Screen.width - (10 + width),  y, width, height);
	}
	private Rect vCentredRect(float width, float height, float y){
		width  	*= scaleFactor;
		height 	*= scaleFactor;
		y 		= y * scaleFactor + Screen.height / 2f - Screen.height / 2f * scaleFactor;
		return new Rect(Screen.width / 2 - width / 2, y, width, height);
	}
	private Rect centerCenterRect(float width, float height){
		width  *= scaleFactor;
		height *= scaleFactor;
		return new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);
	}
	private Rect rect(float x, float y, float width, float height){
		return new Rect(x, y, width, height);
	}

	

	/// <summary>
	/// Advances the end-of-level stage. Past Stage1 it shows the final splash or leaves the scene,
	/// then steps back, so the stage never stays above Stage1.
	/// </summary>
	private void next(){
		_stageState				= _stageState + 1;
		if(_stageState > _StageState.Stage1){
			if(shouldShowFinalSplash()){
				showFinalSplash();
			}else {
				openLevels();
			}
			_stageState--;
		}
	}

	private void turnGamePauseState(){
		if(_runtimeState == _RuntimeState.Paused){
			unpauseGame();
		}else{
			pauseGame();
		}
	}
	
	/// <summary>
	/// Swaps the normal and off textures, so each call flips the icon.
	/// </summary>
	private void turnPauseButtonTexture(){
		Texture temp		= pauseButton.normal;
		pauseButton.normal		= pauseButton.off;
		pauseButton.off			= temp;
		pauseButton.updateNormalView();
	}

	/// <summary>
	/// Formats the remaining time as mm:ss, so 75.4 seconds shows as "01:15", and writes the time
	/// label only when the shown second changes; the coin and score labels refresh only when their
	/// flags are set.
	/// </summary>
	private void runtimePlayed() {
		if(_timer > 0){
			int sec = (int)_timer % 60;
			string text;
			int min	= (int)_timer / 60;
			if(min < 10){
				text 	= "0" + min;
			}else{
				text	= "" + (min);
			}
				
			if(sec < 10){
				text 	+= ":0" + sec;
			}else{
				text 	+= ":" + sec;
			}
			if(_sec != sec || _min != min){
				_sec = sec;
				_min = min;
				timeLabel.text = text;
			}
		}
		if(_coinsChanged){
			_coinsChanged 				= false;
			coinsLabel.text				= "Coins: " + _coins;
		}
		
		if(_scoreChanged){
			_scoreChanged				= false;
			scoreLabel.text				= "Score: " + _score;
		}
	}
	
	/// <summary>
	/// While paused, only the score animation runs. While playing, it runs lateInit on the first
	/// frame, counts down the timer, times effects in real seconds and flashes the gold indicators.
	/// After either branch it applies any UI state change, pulses God mode and ramps the time scale
	/// back after slow motion.
	/// </summary>
	public override void Update(){
		
		base.Update();
		
		if(_runtimeState == _RuntimeState.Paused){
			if(_scoreAnimationRun){
				_stepScoreAnimation.Invoke(Time.deltaTime);
			}
		}else{
			if(!_inited){
				_inited = true;
				lateInit();
			}
			
			if(_timerOn){
				_timer		-= Time.deltaTime;
				// endGame pauses the game, so from the next frame this branch no longer runs.
				if(_timer< 0){
					endGame();
				}
   			    runtimePlayed();
			}
			
			if(_effectOn || _slowMotionTimer > 0){
				// 0.01 seconds of scaled frame time at a scale of 0.5 counts as 0.02 real seconds.
				float dt = Time.deltaTime / Time.timeScale;
				_effectTimer -= dt;
				_slowMotionTimer-= dt;
				if(_effectTimer <0){
					stopEffect();
				}else if(_effectTimer < 3 || _slowMotionTimer < 3){
					effectIndicator.applyOpacity(Mathf.PingPong(Time.time * 2, 0.5f));
				}
				// When slow motion runs out in this step, timeScale is not reset at once;
				// _returnEffectMode ramps it back to 1 in the block at the end of Update.
				if(_slowMotionTimer <= 0 && _slowMotionTimer + dt > 0){
					stopClockTickSound();
					_returnEffectMode = true;
				}
			}
			
			if(_goldEffectOn){
				if(Time.time - _goldStartTime > 1.0f){
					goldIndicator.gameObject.active 		= false;
					threeGoldIndicator.gameObject.active 	= false;
					_goldEffectOn							= false;
					_activeIndicators.Remove(goldIndicator.gameObject);
					_activeIndicators.Remove(threeGoldIndicator.gameObject);
					compactIndicators();
					
				}
				float opacityValue = Mathf.PingPong(Time.time, 0.5f);
				goldIndicator.applyOpacity(opacityValue);	
				threeGoldIndicator.applyOpacity(opacityValue);
				
			}
		}
		
		if(_prevRuntimeState != _runtimeState ||
			_prevLevelState != _levelState ||
				_prevStageState != _stageState)
					_updateState();
		
		if(isAGod){
			// The alpha |sin(3t)|*0.5 swings between 0 and 0.5 about once every 1.05 seconds.
			float alwaysChanging = Mathf.Sin(Time.time * 3);
			_gray.a = Mathf.Abs(alwaysChanging) * 0.5f;
			_yezhiMaterial.SetColor("_TintColor",_gray);
		}
		
		if(_returnEffectMode){
			if(Time.timeScale < 1){
				// deltaTime is itself scaled, so the scale grows in proportion to its own value;
				// from 0.5 it reaches 1 after about 0.7 real seconds.
				Time.timeScale += Time.deltaTime;
			}else{
				Time.timeScale = 1;
				_returnEffectMode = false;
			}
		}		
	}
	
	private enum _RuntimeState {	 Played, Paused}
	private enum _LevelState {		 InProgress, Success, Failed}
	private enum _PlayerState {		 Alive, Dead}
	/// <summary>
	/// Stage0 is the score screen and Stage1 the win or fail splash; next never leaves the stage
	/// above Stage1.
	/// </summary>
	private enum _StageState {		 Stage0, Stage1, Stage2, Stage3, Stage4, Stage5}
	private enum _SceneState       {	 Level, Menu}
	private enum _SplashStage	   {	 Stage1, Stage2, Stage3, Stage4}

	/// <summary>
	/// Records the states as shown, hides every menu container, then turns on the one for the
	/// current state: the pause menu when paused mid-level, the score menu with its animation at
	/// Stage0 after a win or loss, and the win or fail splash at Stage1. The fade and the level
	/// label show whenever play is not running.
	/// </summary>
	private void _updateState () {
		//here the ui is turned on and off to represent the state
		_prevRuntimeState	= _runtimeState;
		_prevLevelState		= _levelState;
		_prevStageState		= _stageState;

		fadeEffect.active   = _runtimeState != _RuntimeState.Played;
		splashWinContainer.SetActiveRecursively(false);
		splashFailContainer.SetActiveRecursively(false);
		pauseMenuContainer.SetActiveRecursively(false);
		scoreMenuContainer.SetActiveRecursively(false);
		levelLabel.gameObject.active		= _runtimeState != _RuntimeState.Played;
		_hidePauseButton(_levelState != _LevelState.InProgress);
		switch(_stageState){
		case _StageState.Stage0:
		default:
			switch(_levelState)
			{
			case _LevelState.InProgress:
				switch(_runtimeState){
				case _RuntimeState.Paused:
					pauseMenuContainer.SetActiveRecursively(true);
					break;
				case _RuntimeState.Played:
					break;
				default:
					return;
				}
				break;
			case _LevelState.Success:
				scoreMenu(true);
				break;
			case _LevelState.Failed:
				scoreMenu(false);
				break;
			}
		break;
		case _StageState.Stage1:
			switch(_levelState){
				case _LevelState.Success:
					splashWinContainer.SetActiveRecursively(true);
				break;
				case _LevelState.Failed:
					
					splashFailContainer.SetActiveRecursively(true);
					playGameLostSound();
				break;
			}
			break;
		}
	}

	
	/// <summary>
	/// Shows the score container, lights one gold coin per bonus coin up to three, and starts the
	/// score count.
	/// </summary>
	private void scoreMenu(bool isWinner){
		if(isWinner){
			scoreMenuContainer.SetActiveRecursively(true);
			
		}
		else{
			scoreMenuContainer.SetActiveRecursively(true);
		}
		for(int i = 0; i < 3; i++){
			goldCoins[i].turnState(i < _bonusCoins);
		}
		startScoreAnimation();
	}
	
	/// <summary>
	/// Called when the countdown expires. It restores normal time scale, ends any effect, and reads
	/// the coin bank and saved bonus coins. Then it marks the level failed below
	/// requiredCoinsToWin, or saves progress and marks it won; the pause that follows leads Update
	/// to show the score screen.
	/// </summary>
	private void endGame(){

		musicTheme.Stop();
		Time.timeScale = 1;
		stopEffect();
		//looking at configs
		_bankedCoins = PlayerPrefs.GetInt("userCollectedCoins", 0);
		_savedBonusCoins = GameConfig.collectedBonusCoinsForLevel(levelNumber);
		if(_coins < requiredCoinsToWin){
			_levelState = _LevelState.Failed;
		}else{
			updateScores();
			_levelState = _LevelState.Success;
		}
		
		pauseGame();
	}
	
	/// <summary>
	/// Moves the furthest finished level forward only, stores the bonus coin count only when it
	/// beats the saved one, and hands the score to GameConfig's best-score update; _savedBonusCoins
	/// is read again afterwards, so a second call compares against the new value.
	/// </summary>
	private void updateScores(){
			int lastDoneLevel = GameConfig.lastDoneLevelNumber();
		if(lastDoneLevel < levelNumber){
			GameConfig.setLastDoneLevelNumber(levelNumber);
		}
		// The coin bank only gains the surplus above the level's requirement. Example: _bankedCoins =
		// 40, 25 coins collected, 20 required stores 45. This method runs both in endGame and again in
		// stopScoreAnimation; _bankedCoins keeps the bank read in endGame, so the second call stores
		// the same sum and the surplus is banked once.
		PlayerPrefs.SetInt("userCollectedCoins", 	_bankedCoins + _coins - requiredCoinsToWin);
		
		if(_savedBonusCoins < _bonusCoins ){
			PlayerPrefs.SetInt("level" + levelNumber + "CollectedBonusCoins", _bonusCoins);
		}
		GameConfig.updateBestScoreForLevel(levelNumber, _score);
		_savedBonusCoins = GameConfig.collectedBonusCoinsForLevel(levelNumber);
	}
	
	/// <summary>
	/// Ignored in God mode; otherwise the level fails only when Yezhi.main.kill reports the hit as
	/// fatal.
	/// </summary>
	public	void killPlayer(GameObject killer) {
		if(!isAGod){
			if(Yezhi.main.kill(killer.transform.position)){
				playerKilled();
			}
		}
	}
	
	/// <summary>
	/// Goes straight to Stage1, the fail splash, so neither the score screen nor endGame's saving
	/// runs.
	/// </summary>
	public	void playerKilled() {
		_levelState = _LevelState.Failed;
		_stageState = _StageState.Stage1;
		pauseGame();
		musicTheme.Stop();
	}

	/// <summary>
	/// Allows one pause toggle per second of scaled game time.
	/// </summary>
	public override void back() {
		if(Time.time - _prevTime > 1.0f){
			_prevTime = Time.time;
			turnGamePauseState();
		} 
	}	

	/// <summary>
	/// Each play helper restarts its source from the beginning so repeated events retrigger it, and
	/// plays nothing while sound is off.
	/// </summary>
	public void	playStoneCollisionSound(){
		if(GameConfig.soundIsOn()){
			stoneCollisionSource.Stop();
			stoneCollisionSource.Play();
		}
	}
		
	public void playSilverCoinEatSound(){
		if(GameConfig.soundIsOn()){
			silverCoinEatSource.Stop();
			silverCoinEatSource.Play();
		}
	}
	
	public void playGoldCoinEatSound(){
		if(GameConfig.soundIsOn()){
			goldCoinEatSource.Stop();
			goldCoinEatSource.Play();
		}
	}		
	
	public void	playGameLostSound(){
		if(GameConfig.soundIsOn()){
			gameLostSource.Stop();
			gameLostSource.Play();
		}
	}
	
	public void	playScoreCountingSound(){
		if(GameConfig.soundIsOn()){
			scoreCountingSource.Stop();
			scoreCountingSource.Play();
		}
	}	
	
	public	void	playCashBankOpenSound(){
		if(GameConfig.soundIsOn()){
			cashBankOpenSource.Stop();
			cashBankOpenSource.Play();
		}
	}
	
	public	void	yezhiStopMoving(){
	}

	
	public	void	yezhiStartMoving(){
		if(GameConfig.soundIsOn()){
			yezhiMovingSource.Play();
		}

	}
	
	public	void playHelmetEquipSound(){
		if(GameConfig.soundIsOn()){
			helmetEquipSource.Stop();
			helmetEquipSource.Play();
		}
 	}

 	public	void	playHelmetDeleteSound(){
		if(GameConfig.soundIsOn()){
			helmetDeleteSource.Stop();
			helmetDeleteSource.Play();
		}
 	}
 
 	public	void playSlowMoEffectSound(){
 		if(GameConfig.soundIsOn()){
			slowMoEffectSource.Stop();
			slowMoEffectSource.Play();
 		}
 	}
 
	public	void playRemoveStonesEffectSound(){
 		if(GameConfig.soundIsOn()){
			removeStonesEffectSource.Stop();
			removeStonesEffectSource.Play();
		}
	}
 
 	public	void playMutateStonesEffectSound(){
 		if(GameConfig.soundIsOn()){
			mutateStonesEffectSource.Stop();
 			mutateStonesEffectSource.Play();
 		}
 	}
	
	/// <summary>
	/// The tick loops until stopClockTickSound clears loop, after which Unity stops it at the end
	/// of the current cycle.
	/// </summary>
	public	void playClockTickSound(){
		if(GameConfig.soundIsOn()){
			clockTickingSource.loop = true;
			clockTickingSource.Play();
		}
	}
	
	public	void stopClockTickSound(){
		clockTickingSource.loop = false;
	}
	
}
