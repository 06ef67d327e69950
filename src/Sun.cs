/*
 * Moves the object on a radius-300 circle around (-470, 0) as _angle grows 0.01 radians per
 * second, or, if isStatic, spins it about z instead. setPosition sets _angle to 180 + 90 *
 * position.
 */
using UnityEngine;

public class Sun : Pausable {
	private float _angle = 180.0f;
	public bool isStatic = false;
	
	private void _setAngle(float a) {
		_angle = a;
	}
	
	public void setPosition(int position) {
		_setAngle(180.0f + 90.0f * position);
	}
	
	private void FixedUpdate() {
		if (isPaused()) {
			return;
		}
		
		_angle += Time.deltaTime*0.01f;
		
		if (!isStatic) {
			Vector3 p = transform.position;
			p.x = Mathf.Sin(_angle)*-300 - 470;
			p.y = Mathf.Cos(_angle)*300;
			transform.position = p;
		} else {
			transform.Rotate(0,0,_angle/1000f);
		}
	}
}
