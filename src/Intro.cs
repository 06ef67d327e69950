/*
 * Plays a timed intro as a chain of steps. Each frame, Update counts _timer down, and when it
 * passes zero nextStep advances stepState, runs that step's one-off setup, resets _timer from the
 * _timerStart chosen there, and picks the per-frame delegate from _steps and the caption from
 * texts. The per-frame delegates fade, reveal or shake the scene based on how much of the step's
 * time has passed. After the last step, endScene runs a five-second closing iris, and the next
 * expiry loads LevelScene.
 */
using UnityEngine;

public class Intro : SceneBase {

  public delegate void StepDelegate ();

  /// <summary>
  /// StepN has the value N-1, which indexes _steps and texts directly.
  /// </summary>
  public enum StepState {
    Step1,
    Step2,
    Step3,
    Step4,
    Step5,
    Step6,
    Step7,
    Step8,
    Step9,
    Step10,
    Step11,
    Step12,
    Step13,
    Step14,
    Step15,
    Step16,
    Step17,
    Step18,
    Step19,
    Step20,
    Step21,
    Step22,
    Step23
  }

  public Material step1Material;
  public Material orange;

  public GameObject blackBack;
  public GameObject hat;

  /// <summary>
  /// Per-frame actions indexed by stepState; its 25 entries outnumber the 23 enum names, and
  /// reaching index 24 ends the scene instead of running an entry.
  /// </summary>
  private StepDelegate[] _steps;

  public StepState stepState;
  public StepDelegate currentStep;

  public SpriteManager canvas;
  public SpriteManager rise;
  public GameObject particleSystem;
  public SpriteManager yezhi;
  public SpriteManager yezhiEyes;

  public CustomFont text;
  public string[] texts;

  public GameObject dot;
  public GameObject lDot;
  public GameObject rDot;
  public GameObject tDot;
  public GameObject bDot;

  public GameObject border;

  public AudioSource musicSource;

  public SpriteManager[] childs;
  public Material[]      childsPanicMaterials;

  /// <summary>
  /// Length in seconds of the current step; nextStep overwrites it before copying it into _timer,
  /// and the step delegates divide by it to get progress.
  /// </summary>
  private float _timerStart = 2.0f;

  public PoppedUp[] thinks;
  public PoppedUp crow;
  public Splash[] bangs;

  /// <summary>
  /// Set by endScene so that the next timer expiry loads LevelScene.
  /// </summary>
  private bool _isDone = false;

  private float _timer;
  /// <summary>
  /// Depth used by moveIris for every dot; endScene raises it to 300 for the closing iris.
  /// </summary>
  private float _z = 100.0f;
  /// <summary>
  /// Set once the LevelScene load starts, after which Update does nothing.
  /// </summary>
  private bool _stopped;

  /// <summary>
  /// Hides everything that appears later: the children are made fully transparent, the thought
  /// bubbles, crow and bangs are paused with their renderers off, and the hat is hidden. nextStep
  /// reveals them one by one.
  /// </summary>
  void Awake () {
    _steps   = new StepDelegate[] {
      new StepDelegate(step1),
      new StepDelegate(step2),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(step6),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(step15),
      new StepDelegate(step16),
      new StepDelegate(step17),
      new StepDelegate(step18),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy),
      new StepDelegate(dummy)
    };

    foreach (SpriteManager child in childs){
      child.applyOpacity(0.0f);
    }

    foreach (PoppedUp think in thinks) {
      think.pause();
      think.renderer.enabled = false;
    }

    crow.pause();
    crow.renderer.enabled = false;

    foreach (Splash bang in bangs) {
      bang.pause();
      bang.renderer.enabled = false;
    }

    hat.renderer.enabled = false;
  }

  override public void Start () {
    base.Start();
    if (GameConfig.soundIsOn()) {
      musicSource.Play();
    }

    stepState    = StepState.Step1;
    _timer       = _timerStart;
    currentStep  = new StepDelegate(step1);

    rise.gameObject.active = false;
    yezhi.gameObject.active = false;
    yezhiEyes.gameObject.active = false;
    rDot.active = false;
    lDot.active = false;
    bDot.active = false;
    tDot.active = false;
    particleSystem.active = false;

    // Shuffling makes thinks[0..9] pop up in a different order each run; thinks must hold at least
    // ten entries for steps 8 to 13.
    Utils.Shuffle<PoppedUp>(thinks);
    Screen.sleepTimeout = 30;
  }

  /// <summary>
  /// The timer is checked before currentStep runs, so on the frame a step changes, the new delegate
  /// runs at once with a full _timer. When _isDone is set, skip starts loading LevelScene and
  /// nextStep still runs once more past the end of _steps, which leaves currentStep as
  /// endSceneLoop.
  /// </summary>
  override public void Update () {
    if (_stopped){
      return;
    }
    _timer -= Time.deltaTime;
    if (_timer < 0){
      if (_isDone) {
        skip();
      }
      nextStep();
    }
    currentStep();
  }

  private void skip () {
    _stopped = true;
    loadScene("LevelScene");
  }

  /// <summary>
  /// Fades the canvas out linearly: with _timerStart 2, at _timer 1.5 the opacity is 0.75, reaching
  /// 0 as the step ends.
  /// </summary>
  private void step1 () {
    canvas.applyOpacity(_timer/_timerStart);
  }

  /// <summary>
  /// Scales the central dot to v*3000 and places the four side dots at half of the sum of that size
  /// and 512 horizontally or 386 vertically, so they move outward as the dot grows. For v = 0.5,
  /// the size is 1500 and the side dots sit at x = ±1006 and y = ±943.
  /// </summary>
  private void moveIris (float v) {
    float size = v * 3000;
    rDot.active = true;
    lDot.active = true;
    bDot.active = true;
    tDot.active = true;

    dot.transform.localScale = new Vector3(size, size, 1.0f);
    dot.transform.position   = new Vector3 (    0.0f,          0.0f, _z);
    rDot.transform.position  = new Vector3 ((512+size)/-2, 0.0f, _z);
    lDot.transform.position  = new Vector3 ((512+size)/2, 0.0f, _z);
    bDot.transform.position  = new Vector3 (    0.0f, (386+size)/-2, _z);
    tDot.transform.position  = new Vector3 (    0.0f, (386+size)/2,  _z);
  }

  /// <summary>
  /// Eases in with the square of elapsed progress, halved, so v runs from 0 to 0.5. With
  /// _timerStart 1 and half the step gone, v = 0.25 / 2 = 0.125, giving opacity 0.125 and iris size
  /// 375.
  /// </summary>
  private void step2 () {
    float v = (_timerStart - _timer) / _timerStart;
    v *= v;
    v /= 2;

    rise.applyOpacity(v);
    yezhi.applyOpacity(v);
    yezhiEyes.applyOpacity(v);
    text.applyOpacity(v);
    moveIris(v);
  }

  /// <summary>
  /// Uses the same eased curve as step2 to fade the children in up to half opacity.
  /// </summary>
  private void step6 () {
    float v = (_timerStart - _timer) / _timerStart;
    v *= v;
    v /= 2;
    foreach (SpriteManager child in childs){
      child.applyOpacity(v);
    }
  }

  /// <summary>
  /// Shakes the camera and the border by the same vertical offset of 2*sin(_timer*1800) each frame,
  /// so the border keeps its place in view.
  /// </summary>
  private void step15 () {
    float v = Mathf.Sin(_timer * 1800) * 2;
    Camera.mainCamera.transform.Translate(0, v, 0, Space.World);
    border.transform.Translate(0, v, 0, Space.World);
  }

  /// <summary>
  /// Same shake as step15 with an amplitude of 3.
  /// </summary>
  private void step16 () {
    float v = Mathf.Sin(_timer * 1800) * 3;
    Camera.mainCamera.transform.Translate(0, v, 0, Space.World);
    border.transform.Translate(0, v, 0, Space.World);
  }

  private void step17 () {
    float v = Mathf.Sin(_timer * 1800) * 2;
    Camera.mainCamera.transform.Translate(0, v, 0, Space.World);
    border.transform.Translate(0, v, 0, Space.World);
  }

  /// <summary>
  /// Shakes only while more than one second remains of its 3.8-second step, leaving the last second
  /// still.
  /// </summary>
  private void step18 () {
    if (_timer > 1.0f) {
      float v = Mathf.Sin(_timer * 1800) * 2;
      Camera.mainCamera.transform.Translate(0, v, 0, Space.World);
      border.transform.Translate(0, v, 0, Space.World);
    }
  }

  private void dummy () {
  }

  /// <summary>
  /// Swaps the first five children to their panic materials by index; both childs and
  /// childsPanicMaterials need at least five entries.
  /// </summary>
  private void replaceChilds () {
    for (int i = 0; i < 5; i++){
      childs[i].gameObject.renderer.material = childsPanicMaterials[i];
    }
  }

  private void popupThink (PoppedUp think) {
    think.unpause();
    think.renderer.enabled = true;
  }

  /// <summary>
  /// Advances stepState and applies the one-off setup for the step being entered. Each case that
  /// sets _timerStart fixes the step's length, which is copied into _timer below; a case without an
  /// assignment reuses the previous duration.
  /// </summary>
  private void nextStep () {
    stepState = stepState + 1;
    switch (stepState) {
      case StepState.Step1:
        break;
      case StepState.Step2:
        // Entering Step2 swaps the canvas to step1Material, shows the hero, eyes, rise, particles
        // and caption, and turns the background orange.
        canvas.gameObject.renderer.material = step1Material;
        _timerStart = 1.0f;

        rise.gameObject.active = true;
        yezhi.gameObject.active = true;
        yezhiEyes.gameObject.active = true;

        particleSystem.active = true;
        text.gameObject.active = true;

        blackBack.renderer.material = orange;
        yezhi.gameObject.GetComponent<Animateble>().playAnimation("look");

        break;
      case StepState.Step3:
        _timerStart = 0.8f;
        yezhi.gameObject.GetComponent<Animateble>().playAnimation("idle");
        break;
      case StepState.Step4:
        yezhi.gameObject.GetComponent<Animateble>().playAnimation("look");
        _timerStart = 0.3f;
        break;
      case StepState.Step5:
        yezhiEyes.gameObject.GetComponent<Animateble>().playAnimation("right");
        _timerStart = 2.0f;
        break;
      case StepState.Step6:
        _timerStart = 1.0f;
        break;
      case StepState.Step7:
        _timerStart = 1.0f;
        break;
      case StepState.Step8:
        _timerStart = 1.0f;
        // The thought bubbles pop up in their shuffled order, two or three at a time from Step11
        // onward.
        popupThink(thinks[0]);
        break;
      case StepState.Step9:
        _timerStart = 1.0f;
        popupThink(thinks[1]);
        break;
      case StepState.Step10:
        _timerStart = 0.4f;
        popupThink(thinks[2]);
        break;
      case StepState.Step11:
        _timerStart = 0.3f;
        popupThink(thinks[3]);
        popupThink(thinks[6]);
        break;
      case StepState.Step12:
        _timerStart = 0.3f;
        popupThink(thinks[4]);
        popupThink(thinks[7]);
        break;
      case StepState.Step13:
        _timerStart = 0.3f;
        popupThink(thinks[5]);
        popupThink(thinks[8]);
        popupThink(thinks[9]);
        yezhi.gameObject.GetComponent<Animateble>().playAnimation("wtf");
        yezhiEyes.gameObject.GetComponent<Animateble>().playAnimation("wtf");
        break;
      case StepState.Step14:
        _timerStart = 1.0f;
        break;
      case StepState.Step15:
        // Steps 15 and 16 last 0.1 s each, giving short shake bursts.
        _timerStart = 0.1f;
        replaceChilds();
        // Every thought bubble is hidden at once as the first bang appears; their PoppedUp
        // components are left unpaused.
        foreach (PoppedUp think in thinks) {
          think.renderer.enabled = false;
        }
        bangs[0].unpause();
        bangs[0].renderer.enabled = true;
        break;
      case StepState.Step16:
        _timerStart = 0.1f;
        bangs[1].unpause();
        bangs[1].renderer.enabled = true;
        break;
      case StepState.Step17:
        _timerStart = 1.5f;
        bangs[2].unpause();
        bangs[2].renderer.enabled = true;

        crow.unpause();
        crow.renderer.enabled = true;

        break;
      case StepState.Step18:
        _timerStart = 3.8f;
        break;
      case StepState.Step19:
        _timerStart = 0.5f;
        crow.pause();
        crow.renderer.enabled = false;
        break;
      case StepState.Step20:
        _timerStart = 2.5f;
        yezhi.gameObject.GetComponent<Animateble>().playAnimation("look");
        yezhiEyes.gameObject.GetComponent<Animateble>().playAnimation("idle");
        break;
      case StepState.Step21:
        _timerStart = 1.0f;
        hat.renderer.enabled = true;
        break;
      case StepState.Step22:
        break;
      case StepState.Step23:
        break;
    }

    // Index 24 equals _steps.Length - 1, so entering it starts the closing iris instead of a
    // normal step; texts therefore needs entries up to index 23.
    if ((int) stepState == _steps.Length - 1) {
      endScene();
    } else {
      _timer = _timerStart;
      // This guard covers the extra nextStep call that follows skip, when stepState is already
      // past the end of _steps.
      if ((int) stepState < _steps.Length) {
        currentStep = _steps[(int) stepState];
        text.text   = texts[(int) stepState];
      }
    }
  }

  /// <summary>
  /// v falls from 2.5 to 0 over the five-second timer, so the iris shrinks from size 7500. It stops
  /// updating once v drops to 0.2 (_timer 0.4), which leaves it at size 600.
  /// </summary>
  private void endSceneLoop () {
    float v = _timer/2.0f;

    if (v > 0.2f) {
      moveIris(v);
    }

  }

  /// <summary>
  /// Creates a copy of dot at its current transform, pushes every dot to depth 300, and sets
  /// _isDone so the next timer expiry, five seconds later, loads LevelScene.
  /// </summary>
  private void endScene () {
    Instantiate(dot);
    _z = 300;
    _isDone = true;
    _timer = 5.0f;
    currentStep = new StepDelegate(endSceneLoop);
  }
}
