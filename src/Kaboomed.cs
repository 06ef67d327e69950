/*
 * Explodes an object by placing a pooled effect copy at its position, with text baked into it when
 * the effect has a custom font, and then returning the object to the pool. Both boom and
 * proceedBoom share the time field, which limits them to one accepted call per second.
 */
using UnityEngine;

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

	/// <summary>
	/// boom runs the one-second check itself, so it calls proceedBoom with shouldCheck false;
	/// otherwise the time just stored would reject the call.
	/// </summary>
	public void boom(bool effect = true, string text = null) {
		var now = Time.time;
		if (now - time < 1.0f) {
			return;
		}
		time = now;
		proceedBoom(effect, text, false);
		ObjectPool.sharedPool().push(gameObject);
	}
	
	public void proceedBoom(bool effect = true, string text = null, bool shouldCheck = true) {
		if (shouldCheck) {
			var now = Time.time;
			if (now - time < 1.0f) {
				return;
			}
			time = now;
		}
		if (effect && template != null) {
			var effectObject = ObjectPool.sharedPool().pop(template);
			if (effectObject == null) {
				Debug.LogError("NO OBJECT!");
				return;
			}
			var font = effectObject.customFontComponent();
			if (font != null && text != null) {
				font.bakeStringToGameobject(text, effectObject);
			}
			
			Vector3 p = gameObject.transform.position;
			// The effect is placed at z 100, whatever the object's own depth is.
			p.z = 100;
			
			effectObject.transform.position = p;		
		}
	}
}
