/*
 * For the Landscape type, each due scheduled event switches the land function to the event's info
 * value instead of spawning anything. All other types fall back to the base spawning.
 */
using UnityEngine;

public class LandscapeScenarioController : SinusoidalScenariobasedFactory {
	public override void Start() {
		restart();
	}

	public override void FixedUpdate() {
		if (isPaused() || _isDone) return;

		if (prefabType == _PrefabType.Landscape) {
			_secondsToDrop	-= Time.deltaTime;
			if (_secondsToDrop < 0) {
				DinamicLand.switchFunctor((int)_getInfo());
				_secondsToDrop += _popEvent();	
			}
		} else {
			base.FixedUpdate();
		}
	}
	
}
