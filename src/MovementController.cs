using UnityEngine;

[RequireComponent (typeof (Animation))]
public class MovementController : Pausable {
	
	public bool yLocked = false;
	public bool xLocked = false;
	public int speed = 100;
	
	private enum Direction {
		Left	= 0,
		Right
	};
	private Direction direction	= Direction.Left;
	private bool moved = false;
	private bool shouldUpdate = true;
	
	private Direction currentInversion = MovementController.Direction.Left;
	
	private float screenHalfWidth;
	
	private Animateble _gameObjectUVAnimation;

	// Use this for initialization
	void Start () {
		_gameObjectUVAnimation = gameObject.GetComponent<Animateble>();
	}

	/// <summary>
	/// moveLeft adds to x and moveRight subtracts, so their names are the reverse of the world
	/// axis; a step that would leave the band is dropped but the facing still changes.
	/// </summary>
	void moveLeft() {
		float distance = Time.deltaTime * speed + gameObject.transform.position.x;
		if (distance < screenHalfWidth && distance > -screenHalfWidth) {
			_gameObjectUVAnimation.playAnimation("moving_left");
			gameObject.transform.position = new Vector3(distance, gameObject.transform.position.y, 0.0f);
			moved	= true;
		}
		currentInversion = Direction.Right;
	}
	
	void moveRight() {
		float distance = -Time.deltaTime * speed + gameObject.transform.position.x;
		if (distance < screenHalfWidth && distance > -screenHalfWidth) {
			_gameObjectUVAnimation.playAnimation("moving_right");
			gameObject.transform.position = new Vector3(distance, gameObject.transform.position.y, 0.0f);
			moved	= true;
		}
		currentInversion = Direction.Left;
	}

	void FixedUpdate () {
		if (isPaused()) return;

		if (shouldUpdate) {
			shouldUpdate		= false;
			// Visible half-width in world units minus a 50 unit margin, e.g. size 300 at aspect
			// 1.5 gives 400.
			screenHalfWidth = Camera.main.orthographicSize * Camera.main.aspect - 50;
		}
		
		// Rotation is cleared so Translate below moves along world up, then restored.
		Quaternion rot = gameObject.transform.rotation;
		gameObject.transform.rotation = Quaternion.identity;
		
		moved = false;
		bool	w = false;
		bool 	r = false;
		if (!xLocked) {
			if (Input.GetKey(KeyCode.RightArrow)) {
				r = true;
			} else if (Input.GetKey(KeyCode.LeftArrow)) {
				w = true;
			} else {
				foreach (Touch t in Input.touches) {
					// A touch on the left half sets w and on the right half sets r; one on each
					// side sets both.
					if (t.position.x/Screen.width < 0.5f) {
						w = true;
					} else {
						r = true;
					}
				}
			}
		}
		if (!w && r) {
			moveRight();
		} else if (w && !r) {
			moveLeft();
		} else if (w && r) {
			moveRight();
		}
		
		if (!yLocked) {
			if (Input.GetKey(KeyCode.DownArrow)) {
				gameObject.transform.Translate(Vector3.up*(-1)*Time.deltaTime * speed);
			} else if (Input.GetKey(KeyCode.UpArrow)) {
				gameObject.transform.Translate(Vector3.up*Time.deltaTime * speed);
			}
		}

		gameObject.transform.rotation = rot;
		
		if (direction != currentInversion) {
			direction = currentInversion;
		}
		// Animation stops on any step without horizontal motion, including a blocked step at the
		// edge.
		if (!moved) {
			_gameObjectUVAnimation.stopAnimation();
		}
		
	}	
}
