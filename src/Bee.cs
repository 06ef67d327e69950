/*
 * Moves the object on a circle of radius 20 to 120 that pulses over time, while the circle's
 * centre drifts back and forth along x. Each frame it also passes itself to Yezhi.main.lookToFly.
 */
using UnityEngine;

public class Bee : MonoBehaviour {

/* Private fields */

  private Vector3 _center;

  private float amplitude = 20.0f;      //в пикселях
  private float speed   = 10.0f;      //в пикселях/сек
  private float globalMultipler = 5.0f;

	void Start () {
    _center = transform.position;
	}

	void Update () {
    Yezhi.main.lookToFly(gameObject);

    // The centre's speed along x runs from -50 to 50 units per second as PingPong swings between 0
    // and 20.
    _center.x += (Mathf.PingPong(Time.time, speed*2)-speed)*Time.deltaTime*globalMultipler;

    float angle = Time.time * globalMultipler;
    float scaleAmplitude = Mathf.PingPong(Time.time*globalMultipler, 5)+1;

    Vector3 pos = _center;

    pos.x += Mathf.Sin(angle) * amplitude * scaleAmplitude;
    pos.y += Mathf.Cos(angle) * amplitude * scaleAmplitude;

    transform.position = pos;
	}
}
