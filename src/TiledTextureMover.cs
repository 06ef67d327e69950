/*
 * Scrolls a material's main texture offset along one axis at _speed per second, and when animated,
 * reverses direction every timer seconds. A correction value, when nonzero, replaces that axis's
 * texture tiling at Start.
 */
using UnityEngine;

public class TiledTextureMover : Pausable {
	public enum MoveDirection {
		Left	= 0,
		Right,
		Up,
		Down
	};
	
	public float materialCorrectionX	= 0.0f;
	public float materialCorrectionY	= 0.0f;
	public float _speed = 0.01f;
	public bool animated = false;
	public float timer = 1.0f;
	private float _internalTimer = 0;
	
	private float _offset = 0.0f;
	private Material _mainMat;
	private MoveDirection _internalDirection = MoveDirection.Right;
	
	
	public MoveDirection direction = MoveDirection.Right;
	
	// Use this for initialization
	void Start () {
		_internalDirection = direction;
		_internalTimer = timer;
		_mainMat = renderer.material;
		// Zero leaves that axis's existing tiling unchanged.
		if (materialCorrectionX != 0.0f) {
			_mainMat.mainTextureScale = new Vector2(materialCorrectionX, _mainMat.mainTextureScale.y);
		}
		if (materialCorrectionY != 0.0f) {
			_mainMat.mainTextureScale = new Vector2(_mainMat.mainTextureScale.x, materialCorrectionY);
		}
	}
	
	public void reset() {
		_internalDirection = direction;
		// reset also restarts the reversal timer, as Start does.
		_internalTimer = timer;
		_offset	= 0;
		// reset may run before Start, when no material is cached yet.
		if (_mainMat) {
			_mainMat.mainTextureOffset = new Vector2(0.0f, 0.0f);
		}
	}
	
	private void reverse() {
		_internalTimer 	= timer;
		switch (_internalDirection) {
		case MoveDirection.Left:
			_internalDirection	= MoveDirection.Right;
			break;
		case MoveDirection.Right:
			_internalDirection	= MoveDirection.Left;
			break;
		case MoveDirection.Up:
			_internalDirection	= MoveDirection.Down;
			break;
		case MoveDirection.Down:
			_internalDirection = MoveDirection.Up;
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isPaused()) return;

		if (animated) {
			_internalTimer	-= Time.deltaTime;
			// Reversing restarts the countdown, and any overshoot past zero is discarded.
			if (_internalTimer < 0) {
				reverse();
			}
		}
		
		float x = 0.0f;
		float y	= 0.0f;
		// Wrapping happens before the step, so the offset can sit just outside 0..1 for one frame;
		// for example, 1.005 becomes 0.005 on the following frame.
		if(_offset > 1.0f) {
			_offset--;
		} else if (_offset < 0.0f) {
			_offset++;
		}
		// Left and Down add to the offset, while Right and Up subtract. A single _offset serves
		// both axes, and the unused axis is written as 0 every frame.
		switch (_internalDirection) {
		case MoveDirection.Left:
			_offset += _speed * Time.deltaTime;
			x = _offset;
			break;
		case MoveDirection.Right:
			_offset -= _speed * Time.deltaTime;
			x = _offset;
			break;
		case MoveDirection.Up:
			_offset -= _speed * Time.deltaTime;
			y= _offset;
			break;
		case MoveDirection.Down:
			_offset += _speed * Time.deltaTime;
			y = _offset;
			break;
		}
		
		_mainMat.mainTextureOffset = new Vector2(x,y);
	}
}
