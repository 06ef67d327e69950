/*
 * Spawns pooled copies of a template at this object's position, raised by the land height under it
 * when a game exists and checkVerticalOffset is set. Start registers the pool once, renaming the
 * template to the name the pool returns, and then calls restart, which subclasses override to set
 * up their timing.
 */
using UnityEngine;

public class PrefabFactory : Pausable {
	
	public int sizeOfObjectPool = 8;
	public GameObject template;
	private bool _poolIsInited;

	public bool checkVerticalOffset = true;

	public virtual void Start() {
		registrateInstances();
		restart();
	}

	public void registrateInstances() {
		if (!_poolIsInited) {
			_poolIsInited	= true;
			if (template) {
				template.name = ObjectPool.sharedPool().registrateInstance(template, sizeOfObjectPool);
			} else {
				Debug.LogWarning("Template not set!");
			}
		}
	}

	public virtual void restart() {
	
	}

	protected float verticalOffsetIfExist(float x = -1.0f) {
		
		// -1 is a sentinel meaning "use this object's x", so a real x of exactly -1 is treated the
		// same way.
		if (x == -1.0f) {
			x = gameObject.transform.position.x;
		}

		if (checkVerticalOffset && Game.sharedGame() != null) {
			return Game.sharedGame().landBuilder.yFromCurrentMeshForOffset(x);
		} else {
			return 0.0f;
		}
	}
	
	public virtual GameObject generate() {
		Vector3 p = transform.position;
		p.y += verticalOffsetIfExist();
		
		var o	= ObjectPool.sharedPool().pop(template);
		// If pop returns null, the null is passed back to the caller without any positioning.
		if (o != null) {
			o.transform.position	= p;
		}
		
		return o;
	}
}
