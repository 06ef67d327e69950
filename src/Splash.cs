using UnityEngine;

/// <summary>
/// Pooled score pop-up: it drifts up, fades in during the first fifth of its life, fades out during
/// the last fifth, then returns itself to the pool.
/// </summary>
public class Splash : Pausable {
	public float timeToDestroy = 1.0f;
	public float translateSpeed = 10.0f;
	
	private float _fadeStep;
	private float _timeLeft;
	
	private float _opacity;
	
	private void Start() {
		restart();
	}
	
	public void restart() {
		_timeLeft = timeToDestroy;
		_fadeStep = timeToDestroy/5.0f;
	}
	
	private void Update () {
		if (isPaused()) {
			return;
		}
		
		_timeLeft -= Time.deltaTime;
		
		transform.Translate(0, translateSpeed*Time.deltaTime, 0);
		
		if (_timeLeft > (timeToDestroy - _fadeStep)) {
			// _opacity accumulates as fadeStep*dt, so the peak alpha depends on timeToDestroy. With
			// the default 1 s it peaks near 0.04*2.5 = 0.1.
			_opacity += _fadeStep*Time.deltaTime;
			applyOpacity(_opacity);
		} else if (_timeLeft < 0.0f) {
			// restart() resets the countdown only. _opacity carries over into the next use of the
			// pooled object.
			ObjectPool.sharedPool().push(gameObject);
			restart();
		} else if (_timeLeft < (timeToDestroy/5.0f)) {
			_opacity -= _fadeStep*Time.deltaTime;
			applyOpacity(_opacity);
		}
	}
	
	private void applyOpacity(float opacity) {
		Color c = renderer.material.GetColor("_TintColor");
		c.a = opacity *2.5f;
	
		renderer.material.SetColor("_TintColor", c);
	}
}
