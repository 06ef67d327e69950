/*
 * Shows a level button as locked or open, and for open levels shows up to three coin images, one
 * per collected coin.
 */
using UnityEngine;

public class LevelMenuButton : MonoBehaviour {

/* Public fields */

  public GameObject   background;
  public GameObject   image;
  public GameObject   lockImage;

  public GameObject   coin1;
  public GameObject   coin2;
  public GameObject   coin3;

  public CustomFont   label;

  public object   level;
  public bool     done;
  public int      coinsCollected;

/* Private helpers */

  private bool isDone () {
    return done;
  }

/* Unity specific functions */

  void Start () {
    // Reads done and coinsCollected only here, so they must be set before Start runs; with two
    // coins, coin1 and coin2 show and coin3 stays hidden.
    if (isDone()) {
      lockImage.active = false;
      coin3.active = coinsCollected >= 3;
      coin2.active = coinsCollected >= 2;
      coin1.active = coinsCollected >= 1;
    } else {
      lockImage.active = true;
      coin3.active = false;
      coin2.active = false;
      coin1.active = false;
    }
  }

/* Public API */

  public void setLabel (string text) {
    label.bakeStringToGameobject(text, null, 0.0f, 0.0f);
  }
}
