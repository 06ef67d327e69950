/*
 * Moves a cloud or bird along its local x axis on each unpaused frame, at a random starting speed
 * of 60 to 100 units per second, with birds going 1.5 times faster; configuration calls are passed
 * on to the object's Animateble when one is found in Awake.
 */
using UnityEngine;

/*
  @class FlyingObject
  @desc Летающие объекты.
*/
public class FlyingObject : Pausable, Configurable {

/* Public fields */
  
  public enum FlyType {
    Cloud,
    Bird
  }
  
  public FlyType type;

/* Private fields */

  private float _speed = 1.0f;                //Пикселя/сек

  private Animateble _animateble;

/* Configurable interface */

  public void configurate (float s, float a, float l, float i) {
    if (_animateble != null) {
      _animateble.configurate(s, a, l, i);
    }

    // Clouds keep their random speed; every other type takes the configured value s.
    if (type != FlyType.Cloud) {
      _speed = s;
    }
  }

  public void changeStateByType (int v) {
    if (_animateble != null) {
      _animateble.changeStateByType(v);
    }
  }

/* Unity specific functions */

  void Awake () {
    // Random.value in [0, 1] gives a speed between 60 and 100.
    _speed = 60 + Random.value * 40;
    Animateble component = UnityExtensions.mainComponent<Animateble>(gameObject);
    if (component != null) {
      _animateble = component;
    }
    UnityExtensions.setMainComponent(gameObject, this, true);
  }

  void Update () {
    if (isPaused()) {
      return;
    }

    float tx;

    if (type == FlyType.Cloud){
      tx = _speed*Time.deltaTime;
    } else {
      tx = _speed*Time.deltaTime*1.5f;
    }

    transform.Translate(
      tx, 0, 0
    );
  }
}
