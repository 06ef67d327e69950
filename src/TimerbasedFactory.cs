/*
 * Generates pooled copies on a repeating timer. The first drop comes after waitTime, or after
 * startSecondsToDrop when waitTime is 0, and later drops come every startSecondsToDrop plus
 * waitTime.
 */
using UnityEngine;

public class TimerbasedFactory : PrefabFactory {

	public float waitTime;
	public float startSecondsToDrop = 5.0f;
	public bool allowDropRatio = true;
	public float dropRatio = 0.6f;

	private float _secondsToDrop;
	
	public override void restart () {
		if(waitTime != 0) {
			_secondsToDrop = waitTime;
		}else {
			_secondsToDrop = startSecondsToDrop;
		}
	}
	
	public void FixedUpdate() {
		if (isPaused()) return;

		_secondsToDrop	-= Time.deltaTime;
		if (_secondsToDrop < 0) {
			_secondsToDrop	+= startSecondsToDrop + waitTime;
			// The timer is refilled before the random skip, so a skipped tick still waits a full
			// period; each tick is kept with probability dropRatio.
			if (allowDropRatio && dropRatio < Random.value ) return;
			generate();
		}
		
	}

}
