using UnityEngine;

/// <summary>
/// Scales from startScale up to maxScale, back down to normalScale, then pauses itself; fadeout
/// shrinks to zero.
/// </summary>
public class PoppedUp : Pausable {

	private enum PoppedUpState {
		FadeInBeforePeak = 0,
		FadeInAfterPeak,
		Normal,
		FadeOut
	};

	public float popTime = 1.0f;
	public float startScale = 0.3f;
	public float maxScale = 1.2f;
	public float maxPeakPercentage = 0.8f;
	public float normalScale = 1.0f;

	private float _peakMul;
	private float _peakTime = 1.0f;
	private float _afterPeakTime;
	private float _currentTime = 0.0f;

	private PoppedUpState _currentState = PoppedUpState.FadeInBeforePeak;

	// Use this for initialization
	void Start () {
		restart();
	}

	public void restart() {
		_currentTime = 0.0f;
		// The lerp factor runs from 0 to 1 over the phase, which ends at popTime*maxPeakPercentage,
		// so the scale reaches maxScale as the phase ends.
		_peakMul = 1.0f/(popTime * maxPeakPercentage);
		_peakTime = popTime * maxPeakPercentage;
		// Length of the after-peak phase, e.g. popTime 1 and 0.8 gives 0.2 seconds; fadeout reuses
		// it.
		_afterPeakTime = popTime - _peakTime;
		_currentState = PoppedUpState.FadeInBeforePeak;
		transform.localScale = new Vector3(startScale , startScale, 1.0f);
	}

	public void fadeout() {
		_currentTime = 0.0f;
		_currentState = PoppedUpState.FadeOut;
	}

	// Update is called once per frame
	void Update () {
		if (isPaused()) return;


		float curScale = normalScale;
		_currentTime += Time.deltaTime;
		switch (_currentState) {
		case PoppedUpState.FadeInBeforePeak:
			if (_currentTime < _peakTime) {
				curScale = Mathf.Lerp(startScale, maxScale, _currentTime* _peakMul);
			} else {
				_currentState = _currentState + 1;
				curScale = maxScale;
				_currentTime = 0.0f;
			}
			break;
		case PoppedUpState.FadeInAfterPeak:
			if (_currentTime < _afterPeakTime) {
				curScale = Mathf.Lerp(maxScale, normalScale, (_currentTime/_afterPeakTime));
			} else {
				_currentState = _currentState + 1;
			}
			break;
		case PoppedUpState.Normal:
			// In the Normal state it pauses itself, so restart alone does not resume; unpause is
			// needed.
			pause();
			break;
		case PoppedUpState.FadeOut:
			if (_currentTime < _afterPeakTime) {
				curScale = Mathf.Lerp(maxScale, 0.0f, (_currentTime/_afterPeakTime));
			} else {
				// After fadeout the state moves past the enum and it pauses itself at zero scale.
				_currentState = _currentState + 1;
				curScale = 0.0f;
				pause();
			}
			break;
		
		}

		transform.localScale = new Vector3(curScale , curScale, 1.0f);
	}
}
