using UnityEngine;

public class Rotated : Pausable {
	public float speed = 100.0f;
	
	// Update is called once per frame
	void Update () {
		// Spins about z at speed degrees per second.
		if (isPaused()) return;
		
		gameObject.transform.Rotate(Vector3.forward, Time.deltaTime * speed);
	}
}
