/*
 * Runs the main menu: toggles for the share and settings groups, sound and music switches stored
 * in GameConfig, scene navigation, and a swap between the central buttons and the score panel.
 * Each toggle flips a flag and calls updateState, which changes visibility and rotates the
 * matching button only when what is shown differs from the flag. The sound and music buttons show
 * their state by swapping their normal and off textures.
 */
using UnityEngine;

public class Menu : SceneBase {

  private bool _shareMenuOpened;
  private bool _configMenuOpened;

  public GameObject twitterShareButton;
  public GameObject facebookShareButton;
  public GameObject vkontaktShareButton;
  public GameObject youtubeShareButton;

  public GameObject soundButton;
  public GameObject musicButton;

  public GameObject centralButtonGroup;

  public GameObject scoreInfo;

  public GameObject configButton;
  public GameObject shareButton;

  public AudioSource audioSource;

  public TiledTextureMover scoreLine;

  public void openShareMenu () {
    _shareMenuOpened = !_shareMenuOpened;
    updateState();
  }

  public void openConfigMenu () {
    _configMenuOpened = !_configMenuOpened;
    updateState();
  }

  public void turnSound () {
    Button b = soundButton.GetComponent<Button>();

    // Swapping on each call keeps the picture in step with the setting only because Start makes
    // the first swap match GameConfig.
    Texture temp = b.normal;
    b.normal = b.off;
    b.off = temp;
    b.updateNormalView();

    GameConfig.soundIsOn(!GameConfig.soundIsOn());
  }

  public void turnMusic () {
    Button b = musicButton.GetComponent<Button>();

    Texture temp = b.normal;
    b.normal = b.off;
    b.off = temp;
    b.updateNormalView();

    GameConfig.musicIsOn(!GameConfig.musicIsOn());

    if (GameConfig.musicIsOn()){
      audioSource.Play();
    } else {
      audioSource.Stop();
    }
  }

  override public void Start () {
    base.Start();
    updateState();

    if (Screen.height < 512) {
      centralButtonGroup.transform.position = Vector3.zero;
    }

    shareButton.transform.Rotate(0,0,180);
    configButton.transform.Rotate(0,0,-45);

    // The music button's starting textures stand for music off and the sound button's for sound
    // on, so each is swapped at start only in the other state.
    if (GameConfig.musicIsOn()){
      Button b = musicButton.GetComponent<Button>();

      Texture temp = b.normal;
      b.normal = b.off;
      b.off = temp;
      b.updateNormalView();

      audioSource.Play();
    }

    if (!GameConfig.soundIsOn()){
      Button b = soundButton.GetComponent<Button>();

      Texture temp = b.normal;
      b.normal = b.off;
      b.off = temp;
      b.updateNormalView();
    }

    // Two calls leave both groups in their starting visibility, with it now applied to all their
    // children, and reset scoreLine once in either case.
    switchScore();
    switchScore();
  }

  public void updateState () {

    if (twitterShareButton.active != _shareMenuOpened){
      twitterShareButton.active = youtubeShareButton.active = _shareMenuOpened;
      shareButton.transform.Rotate(0,0,180);
    }

    // Opening turns the config button by -45 degrees and closing turns it back by 45, in addition
    // to the -45 applied in Start.
    if (soundButton.active != _configMenuOpened){
      soundButton.active = musicButton.active = _configMenuOpened;
      if (_configMenuOpened) {
        configButton.transform.Rotate(0,0,-45);
      } else {
        configButton.transform.Rotate(0,0,45);
      }
    }

  }

  public void loadLevel () {
    loadScene("LevelScene");
    Application.LoadLevel("LevelScene");
  }

  public void loadLevelMenu () {
    loadScene("LevelMenuScene");
  }

  public void openStats () {
    loadScene("StatsScene");
  }

  public void openFriends () {
    loadScene("HelpScene");
  }

  public void switchScore () {
    if (centralButtonGroup.active) {
      scoreLine.reset();
      centralButtonGroup.SetActiveRecursively(false);
      scoreInfo.SetActiveRecursively(true);
    } else {
      centralButtonGroup.SetActiveRecursively(true);
      scoreInfo.SetActiveRecursively(false);
    }
  }

}
