/*
 * Serves as the shared base for menu scenes. On Start, it creates a loader overlay and, in debug
 * builds, a watermark, rescales UI elements, and hides the loader a moment later. loadScene clears
 * the shared pools, resets the time scale, shows the loader and loads the target scene
 * asynchronously through a coroutine. Pressing Escape calls the overridable back, which quits by
 * default.
 */
using UnityEngine;
using System.Collections;

public class SceneBase : Main {

  protected GameObject _loader;
  /// <summary>
  /// This field is static, so it survives the scene load and tells the next scene's Start which
  /// scene was requested; it is null before any loadScene call.
  /// </summary>
  static string _sceneName;

  override public void Start () {
    base.Start();
    Vector3 loaderPos;
    // In LevelScene, the loader starts far off screen and is moved to the camera 0.01 seconds
    // later.
    if (_sceneName == "LevelScene") {
      loaderPos = new Vector3(10000, 10000, 2200);
    } else{
      loaderPos = new Vector3(Camera.mainCamera.transform.position.x, Camera.mainCamera.transform.position.y, 2200);
    }

    _loader = (GameObject) Instantiate(
        Resources.Load("Loader"),
        loaderPos,
        Quaternion.identity
    );

    levelLoadingBegin();

    if (GameConfig.isDebug()) {
      GameObject watermark = (GameObject) Instantiate(
          Resources.Load("Watermark"),
          loaderPos,
          Quaternion.identity
      );

      watermark.transform.position = new Vector3(Camera.mainCamera.transform.position.x, Camera.mainCamera.transform.position.y, 2201);
    }

    // The delayed call hides the loader through levelLoadingDone in every scene.
    Invoke("updateLoaderPositionRelativeToCamera", 0.01f);

    resizeUIElements();
  }

  private void updateLoaderPositionRelativeToCamera () {
    if (_sceneName == "LevelScene") {
      _loader.transform.position = new Vector3(Camera.mainCamera.transform.position.x, Camera.mainCamera.transform.position.y, 2200);
    }
    levelLoadingDone();
  }

  public void clearMemory () {
    ObjectPool.sharedPool().purge();
    SinusoidalDrop.purge();
    CustomPsychics.purge();
    UnityExtensions.purge();
  }

  public void loadScene (string sceneName) {
    // Ignores a request while a level is already loading, so repeated presses do not start a
    // second load.
    if (Application.isLoadingLevel) { return; }

    clearMemory();
    Time.timeScale = 1.0f;
    levelLoadingBegin();
    _sceneName = sceneName;
    StartCoroutine("startScene");
  }

  IEnumerator startScene () {
    AsyncOperation async = Application.LoadLevelAsync(_sceneName);
    yield return async;
    levelLoadingDone();
  }

  public void levelLoadingBegin () {
    if (_loader) {
      _loader.SetActiveRecursively(true);
    }
  }

  public void levelLoadingDone () {
    if (_loader) {
      _loader.SetActiveRecursively(false);
    }
  }

  virtual public void Update () {
    if (Input.GetKey(KeyCode.Escape)) {
      back();
      return;
    }
  }

  public void shareTwitter () {
    Application.OpenURL(GameConfig.twitterURL());
  }

  public void shareFacebook () {
    Application.OpenURL(GameConfig.facebookURL());
  }

  public void shareYoutube () {
    Application.OpenURL(GameConfig.youTubeURL());
  }

  public void shareVK () {
    Application.OpenURL(GameConfig.vkURL());
  }

  virtual public void back () {
    Application.Quit();
  }

  virtual public void resizeUIElements () {
    float m = GameConfig.resizeMultipler();

    if (m != 1.0f) {
      // Every Scalable in the scene is scaled by the multiplier when it differs from 1.
      Scalable[] scalables = (Scalable[]) FindSceneObjectsOfType(typeof(Scalable));

      foreach (Scalable s in scalables)
      {
        s.scaleFor(m);
      }
    }
  }

  public void openPolicy () {

    Application.OpenURL(GameConfig.policyURL());

  }

}
