/*
 * Builds a 3x3 level grid from levelMenuButtonPrefab and wires each button's Clickable to one of
 * the levelButtonNPressed methods by name. Before switching scenes, it loads the chosen level's
 * config and scenario text assets. Progress from GameConfig decides which levels are open and how
 * many coins each button shows. The share toggle shows or hides the Twitter and YouTube buttons
 * and turns the share button by 180 degrees.
 */
using UnityEngine;

public class LevelMenu : SceneBase {

  public bool debug = false;

  public GameObject shareButton;
  public GameObject twitterShareButton;
  public GameObject facebookShareButton;
  public GameObject vkontaktShareButton;
  public GameObject youtubeShareButton;

  public float      scaleFactor = 1.0f;

  private bool _shareMenuOpened;
  public  GameObject container;

  public  int        lastDoneLevelNumber;
  public  GameObject levelMenuButtonPrefab;
  private LevelMenuButton[] buttons;

/* Unity specific functions */

  private void levelButton0Pressed () {
    selectLevel(0);
  }

  private void levelButton1Pressed () {
    selectLevel(1);
  }

  private void levelButton2Pressed () {
    selectLevel(2);
  }

  private void levelButton3Pressed () {
    selectLevel(3);
  }

  private void levelButton4Pressed () {
    selectLevel(4);
  }

  private void levelButton5Pressed () {
    selectLevel(5);
  }

  private void levelButton6Pressed () {
    selectLevel(6);
  }

  private void levelButton7Pressed () {
    selectLevel(7);
  }

  private void levelButton8Pressed () {
    selectLevel(8);
  }

  /// <summary>
  /// Levels are zero-based here and one-based in resource paths: with lastDoneLevelNumber 2, levels
  /// 0 to 3 open, and level 3 loads Levels/level_4_config. The debug flag opens every level, and
  /// level 0 goes to the Intro scene instead of LevelScene.
  /// </summary>
  private void selectLevel (int level) {
    if (level <= lastDoneLevelNumber + 1 || debug){
      Game.setLevelAsset((TextAsset) Resources.Load("Levels/level_"+(level+1)+"_config"));
      Game.setLevelScenarioAsset((TextAsset) Resources.Load("Scenaries/level_"+(level+1)+"_scenario"));

      if (level == 0){
        loadScene("Intro");
      } else {
        loadScene("LevelScene");
      }
    }
  }

  override public void Start () {
    base.Start();

    lastDoneLevelNumber = GameConfig.lastDoneLevelNumber();
    buttons = new LevelMenuButton[9];

    int buttonIndex = 0;
    for (int i = 0; i < 3; i++){
      for (int j = 0; j < 3; j++){

        // Columns run x = 200, 0, -200 and rows y = 200, 0, -200, so buttonIndex counts left to right, top
        // to bottom in this order.
        GameObject g = (GameObject) Instantiate(
                              levelMenuButtonPrefab,
                              new Vector3(-200*j+200, -200*i+200, levelMenuButtonPrefab.transform.position.z),
                              Quaternion.identity
        );

        g.transform.parent = container.transform;

        Clickable c = g.GetComponent<Clickable>();

        c.invokeTarget = this;
        // Stores the handler name as a string, so index 4 gives levelButton4Pressed; only indices
        // 0 to 8 have handlers.
        c.invokeString = "levelButton"+buttonIndex+"Pressed";

        buttons[buttonIndex] = g.GetComponent<LevelMenuButton>();

        GameObject img = g.transform.Find("Image").gameObject;
        // Builds a new material on the named shader, copies the Image's current properties into
        // it, then sets the texture Splashes/levelN_image with N one-based.
        Material mat = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
        mat.CopyPropertiesFromMaterial(img.renderer.material);
        mat.mainTexture = (Texture2D) Resources.Load("Splashes/level"+(buttonIndex+1)+"_image", typeof(Texture2D));
        img.renderer.material = mat;

        buttonIndex++;
      }
    }

    // On screens wider than 3:2, the container rises by half the height beyond 600 pixels; a
    // 640-pixel-high screen gives y = 40 and a container y of 20.
    float h= 600.0f;
    float y = 0.0f;
    if (Camera.main.aspect > 1.5f) {
      y = Screen.height - h;
    }

    container.transform.position = new Vector3(0.0f, y/2, 0.0f);

    for (int i = 0; i < 9; i++) {
      // This is the same unlock rule as selectLevel, set here before each button's Start reads it.
      buttons[i].done = i <= lastDoneLevelNumber + 1;

      buttons[i].coinsCollected = GameConfig.collectedBonusCoinsForLevel(i);

      buttons[i].setLabel("" + (i+1));
    }

    if (Screen.height < 768) {
      // Shrinks only below 768 pixels; a 600-pixel screen gives 600 / 768 = 0.78125.
      scaleFactor = Screen.height / 768.0f;
    }

    shareButton.transform.Rotate(0,0,180);

    updateState();
  }

  private Rect rect (float x, float y, float width, float height) {
    return new Rect(x, y, width, height);
  }

  private void share () {
    _shareMenuOpened = !_shareMenuOpened;
    updateState();
  }

  public void updateState () {

    // Acts only when visibility differs from the flag, so the share button turns 180 degrees once
    // per real change.
    if (twitterShareButton.active != _shareMenuOpened){
      twitterShareButton.active = youtubeShareButton.active = _shareMenuOpened;
      shareButton.transform.Rotate(0,0,180);
    }
  }

  override public void back () {
    loadScene("Menu");
  }
}
