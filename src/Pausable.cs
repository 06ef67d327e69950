/*
 * Holds a pause flag; the components here check isPaused at the start of their update methods and
 * return early while it is set.
 */
using UnityEngine;

public class Pausable: MonoBehaviour {
	protected bool _paused  = false;

	public virtual void pause() {
		_paused = true;
	}

	public virtual void unpause() {
		_paused = false;
	}

	public virtual bool isPaused() {
		return _paused;
	}
}
