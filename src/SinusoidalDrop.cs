/*
 * Moves an object along +x at constant speed while its height follows a cosine of a phase, driven
 * by its own changing speed. A ground hit, found by comparing its y with the land mesh height,
 * turns it back. Every drop adds itself to a static list on Start, and only purge empties it.
 * configureAmplitudeMultipler must run before drops move, since the shared multiplier starts at 0
 * and pins every height to 0.
 */
using UnityEngine;
using System.Collections;

public class SinusoidalDrop : Pausable, Configurable {
	public enum _DropType {
		IgnoreType				= -1,
		Stone					= 0,
		Coin					= 1,
		BonusCoin				= 2,
		Helmet					= 3,
		/// <summary>
		/// Effect types run from 40 (Slowmotion) to 44 (Jump), so changeStateByType can set one as
		/// 40 plus an index.
		/// </summary>
		EffectSlowmotion		= _effectIndex,
		EffectDestroyStones,
		EffectTransformStonesToMoney,
		EffectGodMode,
		EffectJump,
	}
	
	private static ArrayList _allDrops = new ArrayList();
	private const int _effectIndex = 40;
	private const float _defMul = 30f;
	private static float _amplitudeMul = 0f;
	
	public static ArrayList allSinusoidalDrops() {
		return _allDrops;
	}
	
	public static void purge() {
		_allDrops.Clear();
	}
	
	/// <summary>
	/// Returns a new list of matching drops; the registry itself is left unchanged.
	/// </summary>
	public static ArrayList allSinusoidalDropOfTypeAndActive(_DropType type, bool active) {
		ArrayList result = new ArrayList();
		
		foreach (SinusoidalDrop drop in _allDrops) {
			if (drop.gameObject.active==active && type==drop._dropType) {
				result.Add(drop);
			}
		}
		
		return result;
	}
	
	public Kaboomed kaboomed() {
		return gameObject.kaboomedComponent();
	}
	
	public bool release = true;
	public bool lockedParams;
	public bool debugSpeed;
	public float speedDebugCoeficient = 20f;
	
	private float _speedAcceleration = 1f;
	public GameObject relatedGameObject;
	
	private float _currentSpeed;
	private float _previousCollisionTime;
	
	public float radius = 16f;
	
	public bool tendentionUp;
	public _DropType _dropType;
	
	public GameObject relatedObject;
	
	private float speed = 200f;
	private float amplitude = 200f;
	private float phase = 150f;
	private float length = 8000f;
	
	private void OnEnable() {
		restart();
	}
	
	private float randomFromTo(float from, float to) {
		return from + (Random.value * (to-from));
	}
	
	public void configurate(float s, float a, float l, float i = -1) {
		speed = s;
		amplitude = a;
		length = l;
		
		if (_dropType==_DropType.EffectJump) {
			relatedObject.renderer.enabled = transform.renderer.enabled = false;
		} else {
			if (relatedObject!=null)
				relatedObject.renderer.enabled = true;
			transform.renderer.enabled = true;
		}
	}
	
	public void configurate(SinusoidalDrop other) {
		speed = other.speed;
		amplitude = other.amplitude;
		length = other.length;
	}
	
	public void restart(float s=200.0f, float a=300.0f, float l=10000.0f) {
		
		_currentSpeed = speed;
		phase = 150;
		// The acceleration is 17% of speed per second; for speed 200 that is 34 units per second,
		// per second.
		_speedAcceleration = speed * 0.17f;
		
	}
	
	private void Awake() {
		gameObject.setMainComponent(this);
		gameObject.setSinusoidalComponent(this);
	}
	
	private void Start() {
		_allDrops.Add(this);
		transform.Translate(0.0f,0.0f, Random.value);
		restart();
	}
	
	public void OnCollisionEnter(Collision other) {
		customPhysXCollisionEnter();
	}
	
	public void customPhysXCollisionEnter() {
		// A ground hit turns the phase direction around and restores full speed.
		tendentionUp = true;
		_currentSpeed = speed;
		
		switch (_dropType) {
		case _DropType.Stone:
			if (transform.position.x > -1024 && transform.position.x < 0) {
				// The sound plays only for x strictly between -1024 and 0, and at most once per
				// second per drop.
				if (Time.time - _previousCollisionTime > 1.0f) {
					_previousCollisionTime = Time.time;
					Game.sharedGame().playStoneCollisionSound();
				}
			}
			break;
		}
	}
	
	public static void configureAmplitudeMultipler() {
		// If the first value is three quarters of the second, the multiplier is about 1.0; at 9/16
		// it is about 0.75.
		float screenCoef = Camera.main.GetScreenHeight()/Camera.main.GetScreenWidth();
		_amplitudeMul = 1.3333f * screenCoef;
	}
	
	private float currentAmplitude() {
		return amplitude*_amplitudeMul;
	}
	
	private float yOffsetFrom(float v) {
		
		if (v!=0.0f) {
			// The phase rate is |_currentSpeed| / length * 30 per second. With _currentSpeed 200
			// and length 8000, that is 0.75 radians per second.
			v = Mathf.Abs(v/length*Time.deltaTime*_defMul);
			if (tendentionUp) {
				phase += v;
			} else {
				phase -= v;	
			}		
		}

		float ret = Mathf.Cos(phase) * currentAmplitude();
		// Within 2 units of the cosine's peak, the phase direction flips back.
		if (ret>(currentAmplitude()-2.0f)) {
			tendentionUp = false;
		}
		
		return ret;
	}
	
	private void updateSpeedAndRotation() {
		if (tendentionUp) {
			// While tendentionUp is set the speed driving the phase drops, otherwise it rises.
			_currentSpeed -= _speedAcceleration*Time.deltaTime;
		} else {
			_currentSpeed += _speedAcceleration*Time.deltaTime;
		}
		
		switch(_dropType) {
		case _DropType.Stone:		
			transform.Rotate(0,0,-_currentSpeed*Time.deltaTime*1.4f);
			break;
		}
	}
	
	public void changeStateByType(int v) {
		switch(_dropType) {
		case _DropType.Helmet:
			renderer.material = Game.sharedGame().helmets[v];	
			break;
		}
		
		// For any effect type, v selects the effect: for example, v = 2 gives
		// EffectTransformStonesToMoney. The same v is passed on to the related object's
		// Configurable.
		if (_dropType>=_DropType.EffectSlowmotion) {
			_dropType = _DropType.EffectSlowmotion + v;
			
			Configurable conf = relatedGameObject.mainComponent<Configurable>();
			conf.changeStateByType(v);
		}
	}

	private void Update () {
		if (isPaused()) {
			return;
		}
		
		Vector3 p = transform.position;
		
		p.x += speed*Time.deltaTime;
		
		p.y = yOffsetFrom(_currentSpeed);
		transform.position = p;
		
		checkCollision();
		
		updateSpeedAndRotation();
	}
	
	private void checkCollision() {
		Vector3 p = transform.position;
		
		Game g = Game.sharedGame();
				
		float groundY = g.landBuilder.yFromCurrentMeshForOffset(p.x, -2);
		
		// With the default radius of 16, a hit registers once the drop's y is at or below ground
		// height minus 76.
		if (p.y + (92.0f - radius) <= groundY) {
			customPhysXCollisionEnter();
		}
	}
}
