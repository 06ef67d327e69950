/*
 * Shows the coins and score collected in the last game, as read from GameConfig. It picks a helmet
 * material from the last completed level and toggles the share buttons like the other menus.
 */
using UnityEngine;

public class Stats : SceneBase {

  public GameObject container;

  public GameObject shareButton;
  public GameObject twitterShareButton;
  public GameObject facebookShareButton;
  public GameObject vkontaktShareButton;
  public GameObject youtubeShareButton;

  public GameObject helmet;
  public Material[] helmetMaterials;

  public CustomFont coinsLabel;
  public CustomFont scoreLabel;
  public CustomFont balanceLabel;


  private bool _shareMenuOpened;
  private int  _coins;
  private int  _score;

  override public void Start () {
    base.Start();
    _coins = GameConfig.collectedCoinsWhileGame();
    _score = GameConfig.collectedScoreWhileGame();

    shareButton.transform.Rotate(0,0,180);
    updateState();

    coinsLabel.text = "" + _coins;
    scoreLabel.text = "" + _score;

    int helmetIndex = 0;

    // Levels pair up onto helmet materials: 0 and 1 share one, 2 and 3 another, and so on, while
    // level 8 has its own. Any other value keeps index 0, and helmetMaterials needs at least 18
    // entries.
    switch (GameConfig.lastDoneLevelNumber()) {
      case 0:
        helmetIndex = 2;
        break;
      case 1:
        helmetIndex = 2;
        break;
      case 2:
        helmetIndex = 14;
        break;
      case 3:
        helmetIndex = 14;
        break;
      case 4:
        helmetIndex = 1;
        break;
      case 5:
        helmetIndex = 1;
        break;
      case 6:
        helmetIndex = 17;
        break;
      case 7:
        helmetIndex = 17;
        break;
      case 8:
        helmetIndex = 13;
        break;
    }

    updateHelmet(helmetIndex);
  }

  private Rect rect (float x, float y, float width, float height) {
    return new Rect(x, y, width, height);
  }

  public void updateState () {

    // Turns the share button only when visibility really changes, on top of the 180-degree turn
    // done in Start.
    if (twitterShareButton.active != _shareMenuOpened){
      twitterShareButton.active = youtubeShareButton.active = _shareMenuOpened;
      shareButton.transform.Rotate(0,0,180);
    }
  }

  override public void back () {
    loadScene("Menu");
  }

  private void share () {
    _shareMenuOpened = !_shareMenuOpened;
    updateState();
  }

  public void rateYozhik () {
    Application.OpenURL(GameConfig.rateYozhikURL());
  }

  /// <summary>
  /// Throws if i is outside helmetMaterials.
  /// </summary>
  public void updateHelmet (int i) {
    helmet.renderer.material = helmetMaterials[i];
  }
}
