/*
 * Shows a slide show of textures with captions from the parallel slides and texts arrays.
 * nextSlide and prevSlide move the index only within bounds, and updateState redraws the arrows,
 * the texture and the caption.
 */
using UnityEngine;

public class Help : SceneBase {

  public GameObject slideView;
  public GameObject leftArrow;
  public GameObject rightArrow;
  public GameObject container;
  public CustomFont slideDescription;

  public Texture2D[] slides;
  public string[] texts;

  private int _index;

  override public void Start () {
    base.Start();

    Vector3 pos = container.transform.position;
    pos.y = 60.0f;
    container.transform.position = pos;

    updateState();
  }

  void nextSlide () {
    if ( _index < slides.Length - 1 ) {
      _index++;
      updateState();
    }
  }

  void prevSlide () {
    if ( _index > 0 ) {
      _index--;
      updateState();
    }
  }

  override public void back () {
    loadScene("Menu");
  }

  /// <summary>
  /// Hides the left arrow on the first slide and the right arrow on the last; texts needs at least
  /// as many entries as slides.
  /// </summary>
  void updateState () {
    leftArrow.active  = _index > 0;
    rightArrow.active = _index < slides.Length - 1;
    slideView.renderer.material.SetTexture("_MainTex", slides[_index]);
    slideDescription.text = texts[_index];
  }
	
}
