using UnityEngine;

/*
  @class GroundObject
  @desc Объекты на земле, которые движутся справа налево
  (или в другую нужную сторону).
*/
public class GroundObject : Pausable {

/* Public fields */

  public float speed = 100.0f;                //Пикселя/сек

/* Unity specific functions */

  void Update () {
    if (isPaused()) {
      return;
    }

    // Moves along local x; a negative speed moves objects the other way.
    transform.Translate(
      speed*Time.deltaTime,
      0,
      0
    );
  }
}
