using UnityEngine;

/// <summary>
/// Calls within one second of the last boom are ignored.
/// </summary>
public class Kaboomed : Pausable {
	public GameObject	template	= null;
	public float time = 0.0f;

	public void Awake() {
		gameObject.setKaboomedComponent(this);
	}
	
	public void Start() {
		if (template != null) {
			ObjectPool.sharedPool().registrateInstance(template, 1);
		}
	}

	public void boom(bool effect = true, string text = null) {
		var tTime = Time.time;
		if (tTime - time < 1.0f) {
			return;
		}
		time = tTime;
		proceedBoom(effect, text, false);
		// The object is pushed back to the pool only when the boom was not throttled.
		ObjectPool.sharedPool().push(gameObject);
	}
	
	public void proceedBoom(bool effect = true, string text = null, bool shouldCheck = true) {
		if (shouldCheck) {
			var tTime = Time.time;
			if (tTime - time < 1.0f) {
				return;
			}
			time = tTime;
		}
		if (effect && template != null) {
			var t = ObjectPool.sharedPool().pop(template);
			if (t == null) {
				Debug.LogError("NO OBJECT!");
				return;
			}
			var Ccomp = t.customFontComponent();
			if (Ccomp != null && text != null) {
				Ccomp.bakeStringToGameobject(text, t);
			}
			
			Vector3 p = gameObject.transform.position;
			// z is forced to 100 so the effect takes one fixed depth.
			p.z = 100;
			
			t.transform.position = p;		
		}
	}
}
