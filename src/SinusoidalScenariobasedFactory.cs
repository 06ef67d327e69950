/*
 * Drops pooled prefabs on a timed schedule. configure turns absolute drop times into gaps stored
 * in reverse, and _popEvent walks them from the end through _count, loading the matching config of
 * speed, amplitude, length and info. Each drop also sets a scale or state by type. FixedUpdate
 * counts _secondsToDrop down and drops once it goes negative, while shiftTimeAndDrop drops every
 * event due within the shift at once. When the events run out the schedule stops, or it starts
 * again from the top if repeateble is set.
 */
using UnityEngine;

public class SinusoidalScenariobasedFactory : PrefabFactory {
	public enum _PrefabType {
		Stone	= 0,
		Hat,
		Other,
		Landscape,
		BonusEffect
	};

	public _PrefabType prefabType = _PrefabType.Other;

	protected float[] _dropEvents;
	protected Vector4[]	_dropConfigs;
	protected Vector4 _currentConfig;
	protected bool _isDone = false;
	protected float _secondsToDrop;
	protected int _count = -1;
	protected int _startCount = -1;
	public bool repeateble = false;
	
	private bool _isTimeShift = false;

	public void shiftTimeAndDrop(float shiftTime) {
		_isTimeShift	= true;
		_secondsToDrop	-= shiftTime;
		while(_secondsToDrop < 0) {
			if (_isDone) {
				if (repeateble) {
					_resetStartCount();
					_isDone = false;
					_secondsToDrop += _popEvent();
					continue;
				} else {
					return;
				}
			}
			// Each drop adds the next gap, so the loop ends once the schedule catches up.
			// -_secondsToDrop is how late this drop is.
			dropNowWithOffset(-_secondsToDrop);
		}
	}

	public virtual void dropNowWithOffset(float offset) {
		// _count is -1 only when there is no schedule, either because configure never ran or
		// because it was given no times.
		if (_count <= -1) {
			_isDone	= true;
			return;
		}
		
		var go = generate();
		
		if (go) {
			Configurable config = null;
			float scale = 0.0f;
			
			
			Vector3 p = go.transform.position;
			
			// Lateness becomes horizontal distance at 300 units per second, so a drop 0.02 s late
			// lands 6 units further toward positive x.
			p.x	+= offset * 300;
			p.y = transform.position.y + verticalOffsetIfExist(p.x);
			// Adds a random 0..1 depth to z.
			p.z	+= Random.value;
			go.transform.position = p;

			config = go.mainComponent<Configurable>();
			switch (prefabType) {
			case _PrefabType.Stone:
				// Stones shrink by a tenth per info unit, so info 3 gives scale 0.7.
				scale = 1.0f - _getInfo() * 0.1f;
				go.transform.localScale = new Vector3(scale, scale, 0);
				break;
			case _PrefabType.Hat:
				config.changeStateByType((int)_getInfo());
				break;
			case _PrefabType.BonusEffect:
				config.changeStateByType((int)_getInfo());
				break;
			case _PrefabType.Other:
				config.changeStateByType((int)_getInfo());
				break;
			}
			
			
			config.configurate(_getSpeed(), _getAmplitude(), _getLength(), _getInfo());
		} else {
			Debug.LogWarning("" +this +": Pool size is too small, can't get new object!!!");
		}
		
		
		_secondsToDrop += _popEvent();
	}

	public void configure(float[] timeArray, Vector4[] configs) {
		_dropConfigs	= new Vector4[configs.Length];
		var previousTime = 0.0f;
		_startCount		= timeArray.Length;
		_resetStartCount();
		_dropEvents		= new float[_startCount];
		// Gaps fill the arrays from the end. Times 1, 3 and 4 put gaps 1, 2 and 1 at indices 2, 1
		// and 0, so _popEvent, which decrements before reading, returns them in time order.
		for (int i = 0; i < timeArray.Length; ++i) {
			var gap = timeArray[i] - previousTime;
			_count--;
			_dropEvents[_count] = gap;
			_dropConfigs[_count] = configs[i];
			previousTime += gap;
		}
		
		if (_startCount == 0) {
			_startCount = -1;
		}

		restart();
	}

	protected float _popEvent() {
		// With no events left, it marks the schedule done and returns a 5 s wait.
		if (_count <= 0) {
			_isDone	= true;
			return 5.0f;
		}
		_count--;
		_currentConfig = _dropConfigs[_count];
		return _dropEvents[_count];
	}
	
	protected float _getLength() {
		return _currentConfig.z;
	}

	protected float _getAmplitude() {
		return _currentConfig.y;
	}

	protected float _getSpeed() {
		return _currentConfig.x;
	}

	protected float _getInfo() {
		return _currentConfig.w;
	}

	public override void restart() {
		// The first restart after a time shift does nothing, so the shifted schedule stands.
		if (!_isTimeShift) {
			_isDone		 = false;
			_resetStartCount();
			// The first gap gets an extra 0.1 s.
			_secondsToDrop  = _popEvent() + 0.1f;
		}
		_isTimeShift	= false;
	}

	private void _resetStartCount() {
		_count			= _startCount;
	}

	public virtual void FixedUpdate() {
		if (isPaused()) return;

		if (_isDone) {
			if (repeateble) {
				_resetStartCount();
				_isDone	= false;
				// The 5 s returned when the events ran out is still in _secondsToDrop, so the
				// first drop of a repeat comes that much later.
				_secondsToDrop	+= _popEvent();
			} else{
				return;
			}
		}
		_secondsToDrop	-= Time.deltaTime;
		if (_secondsToDrop < 0) {
			dropNowWithOffset(-_secondsToDrop);
		}
	}
}
