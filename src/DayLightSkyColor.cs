using UnityEngine;

/// <summary>
/// Value swings between 0.52 and 0.77 at _speed per second at a fixed hue and saturation, so one
/// rise takes about 2.5 seconds.
/// </summary>
public class DayLightSkyColor : Pausable {
	private Material _mainMat;
	public GameObject relatedObject = null;
	private float _speed = 0.1f;
	private bool _sunshine = true;
	
	private float _hue = 50f/360f; 
	private float _beginSat	= 0.41f;
	private float _beginValue	= 0.52f;
	
	
	/// <summary>
	/// Converts HSV in 0..1 to RGB: h*6 picks one of six sectors, e.g. h=50/360 gives 0.83, sector
	/// 0.
	/// </summary>
	public static Color ColorToHSV( float h, float s, float v) {
		float magicH = h * 6.0f;
		float fractH = Mathf.Floor(magicH);
		
		float calcForV = v * (1.0f - s);
		float calcForX = v * (1.0f - s * (magicH - fractH));
		float calcForY = v * (1.0f - s * (1.0f - (magicH - fractH)));
		if (fractH == (float)0)
			return new Color(v, calcForY, calcForV, 1.0f);
		if (fractH == (float)1)
			return new Color(calcForX, v, calcForV, 1.0f);
		if (fractH == (float)2)
			return new Color(calcForV, v, calcForY, 1.0f);
		if (fractH == (float)3)
			return new Color(calcForV, calcForX, v, 1.0f);
		if (fractH == (float)4)
			return new Color(calcForY, calcForV, v, 1.0f);
		return new Color(v, calcForV, calcForX, 1.0f);
	}
	
	// Use this for initialization
	void Start () {
		_mainMat = renderer.material;
	}
	
	void FixedUpdate () {
		if (isPaused()) return;

		if (_sunshine) {
			if (_beginValue < 0.77f) {
				_beginValue += _speed * Time.deltaTime;
			} else {
				_sunshine	= false;
			}
		} else {
			if (_beginValue > 0.52f) {
				_beginValue -= _speed * Time.deltaTime;
			} else {
				_sunshine = true;
			}
		}
		
		_mainMat.color	= ColorToHSV(_hue , _beginSat, _beginValue);
		if (relatedObject != null) {
			// Copies the colour into the tint of a second material so both follow one cycle.
			relatedObject.renderer.material.SetColor("_TintColor", _mainMat.color);
		}
	}
}
