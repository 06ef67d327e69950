/*
 * Moves the object horizontally from the arrow keys or touches and vertically from the up and down
 * keys, then plays or stops its UV animation. Horizontal steps stay inside a band derived from the
 * main orthographic camera. Rotation is zeroed while moving so that Translate uses unrotated axes,
 * and it is restored afterwards.
 */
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

	void moveLeft() {
		// moveLeft adds to x and moveRight subtracts from it. A step that would leave the
		// ±screenHalfWidth band is dropped entirely rather than clamped, but the inversion is
		// still recorded.
		float newX = Time.deltaTime * speed + gameObject.transform.position.x;
		if (newX < screenHalfWidth && newX > -screenHalfWidth) {
			_gameObjectUVAnimation.playAnimation("moving_left");
			gameObject.transform.position = new Vector3(newX, gameObject.transform.position.y, 0.0f);
			moved	= true;
		}
		currentInversion = Direction.Right;
	}
	
	void moveRight() {
		float newX = -Time.deltaTime * speed + gameObject.transform.position.x;
		if (newX < screenHalfWidth && newX > -screenHalfWidth) {
			_gameObjectUVAnimation.playAnimation("moving_right");
			gameObject.transform.position = new Vector3(newX, gameObject.transform.position.y, 0.0f);
			moved	= true;
		}
		currentInversion = Direction.Left;
	}

	void FixedUpdate () {
		if (isPaused()) return;

		if (shouldUpdate) {
			shouldUpdate		= false;
			// Computed once, on the first unpaused step: orthographicSize times aspect is half the
			// visible width, less a 50-unit margin. For example, size 320 with aspect 1.5 gives
			// 430.
			screenHalfWidth = Camera.main.orthographicSize * Camera.main.aspect - 50;
		}
		
		Quaternion rot = gameObject.transform.rotation;
		gameObject.transform.rotation = Quaternion.identity;
		
		moved = false;
		bool	leftPressed = false;
		bool 	rightPressed = false;
		if (!xLocked) {
			if (Input.GetKey(KeyCode.RightArrow)) {
				rightPressed = true;
			} else if (Input.GetKey(KeyCode.LeftArrow)) {
				leftPressed = true;
			} else {
				foreach (Touch t in Input.touches) {
					// A touch on the left half sets leftPressed and on the right half sets
					// rightPressed; one on each side sets both.
					if (t.position.x/Screen.width < 0.5f) {
						leftPressed = true;
					} else {
						rightPressed = true;
					}
				}
			}
		}
		if (!leftPressed && rightPressed) {
			moveRight();
		} else if (leftPressed && !rightPressed) {
			moveLeft();
		} else if (leftPressed && rightPressed) {
			// Touches on both sides at once resolve to moveRight.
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
		// The animation stops on any step without a horizontal move, including steps with only
		// vertical movement and blocked steps.
		if (!moved) {
			_gameObjectUVAnimation.stopAnimation();
		}
		
	}	
}
