/*
 * Drives the player character, which other code reaches through the static main set in Awake.
 * Update reads keys and touches to run along x between -900 and -5 and to start flights. In Fly
 * mode it moves y along a sine arc; in Die mode it plays a rise-and-fall, then reports the death.
 * Hits go through kill, which reverses a flight, spends a helmet or switches to Die. FixedUpdate
 * forwards to the base scenario only while _gameIsRunning, and dropNowWithOffset turns each
 * scripted event into a face and body animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Yezhi : SinusoidalScenariobasedFactory {
	private enum _YezhiMode {
		Walk,
		Fly,
		Die
	};
	
	enum _yezhiAnimations {
		Idle,
		Surprise,
		Naughtiness,
		Happy,
		Doltishness,
		LookAtFly,
	}
					
	private float _startPositionX = -5.0f;
	/// <summary>
	/// The speed resets to minSpeed when the direction changes or the character stops, and
	/// otherwise rises by accStep per second. The maxSpeed check comes before the rise, so it can
	/// end slightly above maxSpeed.
	/// </summary>
	private float _speed = 200.0f;
	
	public Animateble rocket;
	public Animateble smoke;
	public SpriteManager shadow;
	private bool _currentDirectionLeft;
	
	public float minSpeed = 200.0f;
	public float maxSpeed = 320.0f;
	public float accStep = 60.0f;
	public float flyFallMultipler = 2.0f;
	
	public static Yezhi main;
	
	public Spline spline;
	public LandBuilder landBuilder;
	
	public Animateble animations;
	
	public int rocketCount = 0;
	public int slowMoCount = 0;
	
	private bool _running = false;
	
	public GameObject helmet;
	public bool locked;
	public bool _gameIsRunning;

	public bool hasAHelmetByDefault;
	
	public int stonesCrashed;
	
	private bool _helmetActive = false;
	private Animateble _helmetAnimation;
	
	private bool _previousLeftMoving = false;
	private bool _previousRightMoving = false;
	private float _upTime = 0.0f;
	
	private bool _isFallDown;
	private _YezhiMode _currentMode = _YezhiMode.Walk;
	private float _flyTime = 0.0f;
	private bool _isReverseFly;
	
	private string _currentFace;
	public string currentFace;
	private string _currentBody;
	public string currentBody;
	
	public Animateble body;
	public Animateble face;
	
	public AudioSource surpriseEmotionSound;
	public AudioSource surpriseNaughtinessSound;
	public AudioSource surpriseDoltishnessSound;
	public AudioSource flySound;
	
	private void Awake() {
		main = this;
	}
	
	public override void Start() {
		gameObject.transform.position = new Vector3(gameObject.transform.position.x-0.0001f,gameObject.transform.position.y, 0);
		
		if (helmet!=null) {
			_helmetAnimation = helmet.GetComponent<Animateble>();
		}
	}
	
	public override void restart() {		
		_count = _startCount;
		
		Vector3 p = transform.position;
		p.x = _startPositionX;
		transform.position = p;
		
		// Needs Start to have run first, since the helmet animation played here is looked up
		// there.
		if (hasAHelmetByDefault) {
			_helmetActive = true;
			helmet.renderer.enabled = _helmetActive;
			_helmetAnimation.playAnimation("idle");
		} else {
			_helmetActive = false;
			helmet.renderer.enabled = _helmetActive;	
		}
		
		rocket.gameObject.SetActiveRecursively(false);
	}
	
	private IEnumerator _giveHelmet() {
		Game.sharedGame().playHelmetEquipSound();
		
		// The helmet appears one frame after the equip sound.
		yield return null;
		
		_helmetActive = true;
		helmet.renderer.enabled = _helmetActive;
		
		_helmetAnimation.playAnimation("idle");
	}
	
	public void giveHelmet(Material material) {
		helmet.renderer.material = material;
		giveHelmet();
	}
	
	public void giveHelmet() {
		StartCoroutine("_giveHelmet");
	}
	
	private IEnumerator _removeHelmet() {
		Game.sharedGame().playHelmetDeleteSound();
		
		// The flag drops at once, so during the one-second destroy animation hasAHelmet is already
		// false and a second hit kills.
		_helmetActive = false;
		_helmetAnimation.playAnimation("destroy");
		
		yield return new WaitForSeconds(1.0f);
		
		helmet.renderer.enabled = _helmetActive;
		
		_helmetAnimation.playAnimation("idle");
	}
	
	public bool kill() {
		Vector3 v = Vector3.zero;
		v.y = float.PositiveInfinity;
		return kill(v);
	}
	
	public bool kill(Vector3 killerPosition) {
		// In Fly the hit only reverses the flight; otherwise a helmet takes it. Every branch
		// returns false.
		if (_currentMode==_YezhiMode.Fly) {
			reverseFly();
		} else if (hasAHelmet()) {
			StartCoroutine("_removeHelmet");
		} else {
			// Body and face change before the mode becomes Die, because changeBody and changeFace
			// accept only normal once isFly is true.
			changeBody("fail");
			changeFace("fail");
			
			spline.offYAlign = true;
			shadow.gameObject.active = false;
			_currentMode = _YezhiMode.Die;
		}
		
		return false;
	}
	
	public bool hasAHelmet() {
		return _helmetActive;
	}
	
	public void gameIsStop() {
		_gameIsRunning = false;
	}	
	
	private float speedMultipler() {
		// Cancels slow motion for the character: at timeScale 0.5, movement and acceleration are
		// doubled, so they stay the same in real time.
		return 1.0f/Time.timeScale;
	}
	
	private void moveLeft() {
		// Left here means increasing x, toward the -5 limit that Update enforces.
		if (!_currentDirectionLeft) {
			_currentDirectionLeft = true;
			_speed = minSpeed;
		}
	
		{
			float x = Time.deltaTime*_speed*speedMultipler() + base.gameObject.transform.position.x;
				base.gameObject.transform.position = new Vector3(x, base.gameObject.transform.position.y, 0);
		}
	}
	
	private void moveRight() {
		if (_currentDirectionLeft) {
			_currentDirectionLeft = false;
			_speed = minSpeed;
		}
		
		{
			float x = -Time.deltaTime*_speed*speedMultipler() + base.gameObject.transform.position.x;
			base.gameObject.transform.position = new Vector3(x, base.gameObject.transform.position.y, 0);
		}
	}
	
	public void gameIsRunning(bool isRunning) {		
		_gameIsRunning = isRunning;
	}
	
	public void Update () {	
		if (locked || isPaused())
			return;
		
		_running = false;
		
		bool leftMoving = false;
		bool rightMoving = false;
			
		if (_currentMode==_YezhiMode.Die) {
			// The death animation rises at 400 units per second for 0.2 s (80 units), then falls
			// at the same rate until y is below -300.
			_upTime += Time.deltaTime;
			if (_upTime < 0.2f) {
				transform.Translate(0.0f, 400.0f*Time.deltaTime, 0.0f);
			} else {
				transform.Translate(0.0f, -400.0f*Time.deltaTime, 0.0f);	
				
				if (transform.position.y < -300) {
					Game.sharedGame().playerKilled();
				}
			}
			return;
		}
		
		// Space starts a flight only from Walk; beginFly would otherwise reverse an ongoing flight
		// on every frame it is held.
		if (Input.GetKey (KeyCode.Space) && _gameIsRunning &&_currentMode!=_YezhiMode.Fly) {
			beginFly();
		}
		
		if (Input.GetKey (KeyCode.LeftShift) && _gameIsRunning) {
			// Called on every frame LeftShift is held, so each such frame with stock left launches
			// again.
			launchSlowMo();
		}
		
		// The right arrow wins over the left, and a single touch counts only when no arrow is
		// held; the right half of the screen means rightMoving. With the game not running, any of
		// these inputs ends the frame here.
		if (Input.GetKey (KeyCode.RightArrow)) {
			if (!_gameIsRunning)
				return;
			
			rightMoving = true;
		} else if (Input.GetKey  (KeyCode.LeftArrow)) {
			if (!_gameIsRunning)
				return;
			
			leftMoving = true;
		} else if (Input.touches.Length == 1) {
			if (!_gameIsRunning)
				return;
				
			if (Input.touches[0].position.x > Screen.width/2.0f) {
				rightMoving = true;
			} else {
				leftMoving = true;
			}
		}
		
		// The Game arrow calls are made only when the direction changes, not on every frame.
		if (leftMoving != _previousLeftMoving || rightMoving != _previousRightMoving) {
			_previousLeftMoving = leftMoving;
			_previousRightMoving = rightMoving;
			
			if (leftMoving) {
				Game.sharedGame().rightArrowLeave();
				Game.sharedGame().leftArrowTake();
			} else if (rightMoving) {
				Game.sharedGame().leftArrowLeave();
				Game.sharedGame().rightArrowTake();
			} else {
				Game.sharedGame().leftArrowLeave();
				Game.sharedGame().rightArrowLeave();
				animations.stopAnimation(true);
			}
		}
		
		if (leftMoving) {
			// Past a limit, x snaps back to it; a move can overshoot by one frame's step before
			// the next frame clamps it.
			if (base.gameObject.transform.position.x < -5.0f) {
				_running = true;
				animations.playAnimation("run");
				moveLeft();
			} else {
				Vector3 position = base.transform.position;
				position.x = -5.0f;
				base.transform.position = position;
			}
		} else if (rightMoving) {
			if (base.gameObject.transform.position.x>-900.0f) {
				_running = true;
				animations.playAnimation("run");
				moveRight();
			} else {
				Vector3 position = base.transform.position;
				position.x = -900.0f;
				base.transform.position = position;
			}
		}
		
		if (!_running) {
			_speed = minSpeed;
		} else if (_speed < maxSpeed) {
			_speed += accStep*Time.deltaTime*speedMultipler();
		}
		
		if (_currentMode==_YezhiMode.Fly) {
			// _flyTime grows by 2 per real second, and sin(_flyTime) peaks near 1.57, so the
			// flight ends past 3.14 after about 1.57 s. At aspect 16/9 the peak height is 600 /
			// 1.78 = 337.5.
			float step = 2.0f*Time.deltaTime*speedMultipler();
			
			// A reversal after the peak walks _flyTime back to 1.56, so the character climbs
			// again, then moves forward as before. Before the peak, a reversal only clears the
			// flag.
			if (_isReverseFly) {
				_isFallDown = false;
				
				if (_flyTime>1.56f) {
					_flyTime-=step;
				} else {
					_isReverseFly = false;
					_flyTime+=step;	
				}
			} else {
				_flyTime += step;
			}
			
			if (!_isFallDown && _flyTime>1.56f) {
				_isFallDown = true;
				changeBody("rocket_end");
			}
			
			if (_flyTime>3.14f) {
				endFly();
			}
			
			Vector3 v = transform.position;
			
			v.y = Mathf.Sin(_flyTime) * (600f/Camera.main.aspect);
			
			transform.position = v;
		}
	}
	
	public bool isFly() {
		// Any mode but Walk counts, which is what locks changeBody and changeFace after death.
		return _currentMode!=_YezhiMode.Walk;
	}
	
	public void reverseFly() {
		playFlySound();
		stonesCrashed++;
		
		_isReverseFly = true;
		smoke.playAnimation("launch");
	}
	
	public void beginFlyByButton() {
		if (_currentMode == _YezhiMode.Walk) {
			beginFly();
		}
	}
	
	public void beginFly() {
		beginFly(false);
	}
	
	public void beginFly(bool force) {
		if (_currentMode==_YezhiMode.Die) {
			return;
		}
		
		if (_currentMode==_YezhiMode.Fly) {
			reverseFly();
			return;
		}
		
		// force launches without spending a rocket. Otherwise one rocket is taken, or nothing
		// happens when none are in stock.
		if (force) {
		} else if (canLaunchRocket()) {
			rocketCount--;
		} else {
			return;
		}
	
		shadow.gameObject.active = false;
		_isFallDown = false;
		smoke.playAnimation("launch");
		rocket.gameObject.SetActiveRecursively(true);
		
		changeBody("rocket");
		changeFace("normal");
	
		spline.offYAlign = true;
		_currentMode = _YezhiMode.Fly;
		_flyTime = 0.0f;
		
		Game.sharedGame().updateRocketCount();
		
		playFlySound();
	}
	
	public void endFly() {
		shadow.gameObject.active = true;
		rocket.gameObject.SetActiveRecursively(false);
		changeBody("normal");
		
		// stonesCrashed counts reversals within one flight, so it restarts at 0 for the next one.
		stonesCrashed = 0;
		
		spline.offYAlign = false;
		_currentMode = _YezhiMode.Walk;
	}
	
	private void updateAnimations() {
		if (_currentFace!=currentFace) {
			changeFace(currentFace);
		}
		
		if (_currentBody!=currentBody) {
			changeBody(currentBody);
		}
	}
	
	public void changeBody(string key) {
		if (!isFly() || key == "normal") {
			_currentBody = key;
			
			body.stopAnimation();
			body.playAnimation(key);
		}
	}
	
	public void changeFace(string key) {
		if (!isFly() || key == "normal") {
			_currentFace = key;
			
			face.stopAnimation();
			face.playAnimation(key);
		}
	}
	
	public void lookToFly(GameObject fly) {
		// The angle is in degrees, from the fly to the character, negated: a fly straight above
		// gives atan2(negative, 0) = -90, so 90 and fly_3. The buckets are below 50 fly_1, 50-80
		// fly_2, 80-100 fly_3, 100-130 fly_4 and above 130 fly_5.
		float angle = Mathf.Atan2(transform.position.y-fly.transform.position.y,transform.position.x-fly.transform.position.x)*180.0f/3.1415f;
		angle = -angle;
		
		if (angle<50f) {
			changeFace("fly_1");	
		} else if (angle>130f) {
			changeFace("fly_5");
		} else if (angle>100f) {
			changeFace("fly_4");
		} else if (angle<80f) {
			changeFace("fly_2");	
		} else {
			changeFace("fly_3");
		}
		
		changeBody("look_at_fly");
	}
	
	public override void FixedUpdate () {
		if (!_gameIsRunning) {
			return;
		}
		
		base.FixedUpdate();
	}
	
	public override void dropNowWithOffset(float offset) {
				// A count at or below -1 marks the scenario done. In Die the event is neither
				// shown nor consumed, since the _popEvent line is skipped.
				if (_count<=-1) {
					_isDone = true;
					return;
				}
				
				if (_currentMode==_YezhiMode.Die) {
					return;
				}
				
				int eventId = (int)_getInfo();
				
				string bodyAnimation = "normal";
				string faceAnimation = "normal";
				
				// Unknown ids keep both animations at normal, which is the one key changeBody
				// accepts mid-flight.
				switch(eventId) {
				case (int)_yezhiAnimations.Idle:
					break;
				case (int)_yezhiAnimations.Surprise:
					faceAnimation = bodyAnimation = "surprise";
					break;
				case (int)_yezhiAnimations.Naughtiness:
					faceAnimation = bodyAnimation = "naughtiness";
					break;
				case (int)_yezhiAnimations.Happy:
					faceAnimation = bodyAnimation = "happy";
					break;
				case (int)_yezhiAnimations.Doltishness:
					faceAnimation = bodyAnimation = "doltishness";
					break;
				case (int)_yezhiAnimations.LookAtFly:
					faceAnimation = bodyAnimation = "look_at_fly";
					break;
				}
				
				changeFace(faceAnimation);
				changeBody(bodyAnimation);
		
		_secondsToDrop += _popEvent();
	}
	
	private void playSurpriseEmotionSound() {
		if (GameConfig.soundIsOn()) {
			// Stop before Play restarts the clip from its beginning even if it is already playing.
			surpriseEmotionSound.Stop();
			surpriseEmotionSound.Play();
		}
	}
	
	private void playSurpriseNaughtinessSound() {
		if (GameConfig.soundIsOn()) {
			surpriseNaughtinessSound.Stop();
			surpriseNaughtinessSound.Play();
		}
	}
	
	private void playSurpriseDoltishnessSound() {
		if (GameConfig.soundIsOn()) {
			surpriseDoltishnessSound.Stop();
			surpriseDoltishnessSound.Play();
		}
	}
	
	private void playFlySound() {
		if (GameConfig.soundIsOn()) {
			flySound.Stop();
			flySound.Play();
		}
	}
	
	private bool canLaunchRocket() {
		return rocketCount>0;
	}

	public int giveRocket() {
		// Both give methods return the new stock count.
		rocketCount++;
		return rocketCount;
	}
	
	private bool canLaunchSlowMo() {
		return slowMoCount>0;
	}
	
	public int giveSlowMo() {
		slowMoCount++;
		return slowMoCount;
	}
	
	private void launchSlowMo() {
		if (canLaunchSlowMo()) {
			// Each launch takes 2 and applyEffect gives 1 back, as it does for a pickup, so a
			// launch costs the one in stock.
			slowMoCount -= 2;		
			Game.sharedGame().updateSlowMoCount();
			
			Game.sharedGame().applyEffect(Game.GameEffects.Slowmotion);
		}
	}
}
