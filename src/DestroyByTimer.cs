/*
 * Counts timeToDestroy down on unpaused fixed steps, then hands the object back to the shared pool
 * rather than destroying it.
 */
using UnityEngine;

public class DestroyByTimer : Pausable {
	public float timeToDestroy = 0.04f;
	
	void FixedUpdate () {
		if (isPaused()) return;
		timeToDestroy -= Time.deltaTime;
		if (timeToDestroy < 0) {
			ObjectPool.sharedPool().push(gameObject);
		}
	}

}
