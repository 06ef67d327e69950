/*
 * Pulses a material's brightness up and down on each unpaused fixed step. It turns a fixed hue and
 * saturation plus the changing value into an RGB colour, then copies that colour to the optional
 * related object's _TintColor. Start must run before FixedUpdate, because it caches the material
 * that FixedUpdate writes to.
 */
using UnityEngine;

public class DayLightSkyColor : Pausable {
	private Material _mainMat;
	public GameObject relatedObject = null;
	private float _speed = 0.1f;
	private bool _sunshine = true;
	
	private float _hue = 50f/360f; 
	private float _saturation	= 0.41f;
	private float _value	= 0.52f;
	
	
	/// <summary>
	/// HSV to RGB conversion: h in 0..1 is scaled into six sectors, and the fractional part blends
	/// the two channels that are not pinned at v. For example, h=50/360 gives scaledHue 0.833 and
	/// sector 0, so red is v, green is v*(1-s*0.167) and blue is v*(1-s). An h of exactly 1 gives
	/// sector 6, which falls through to the final branch.
	/// </summary>
	public static Color HSVToColor( float h, float s, float v) {
		float scaledHue = h * 6.0f;
		float sector = Mathf.Floor(scaledHue);
		
		float calcForV = v * (1.0f - s);
		float calcForX = v * (1.0f - s * (scaledHue - sector));
		float calcForY = v * (1.0f - s * (1.0f - (scaledHue - sector)));
		if (sector == 0)
			return new Color(v, calcForY, calcForV, 1.0f);
		if (sector == 1)
			return new Color(calcForX, v, calcForV, 1.0f);
		if (sector == 2)
			return new Color(calcForV, v, calcForY, 1.0f);
		if (sector == 3)
			return new Color(calcForV, calcForX, v, 1.0f);
		if (sector == 4)
			return new Color(calcForY, calcForV, v, 1.0f);
		return new Color(v, calcForV, calcForX, 1.0f);
	}
	
	// Use this for initialization
	void Start () {
		_mainMat = renderer.material;
	}
	
	void FixedUpdate () {
		if (isPaused()) return;

		// The value ping-pongs between about 0.52 and 0.77, and the flag flips only on the step
		// after a bound is crossed, so it can overshoot by one step: 0.769 plus 0.1*0.02 gives
		// 0.771.
		if (_sunshine) {
			if (_value < 0.77f) {
				_value += _speed * Time.deltaTime;
			} else {
				_sunshine	= false;
			}
		} else {
			if (_value > 0.52f) {
				_value -= _speed * Time.deltaTime;
			} else {
				_sunshine = true;
			}
		}
		
		_mainMat.color	= HSVToColor(_hue , _saturation, _value);
		if (relatedObject != null) {
			relatedObject.renderer.material.SetColor("_TintColor", _mainMat.color);
		}
	}
}
