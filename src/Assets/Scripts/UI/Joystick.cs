using UnityEngine;

/**
 * This script should be attached to a UI object that will 
 * act as analog stick for player control
 */ 

public class Joystick : MonoBehaviour {
	[SerializeField]
	private float _stickClampingPosition;

	[SerializeField]
	private float _senstivity;
	private float _clampingDistance;

	/**
	 * Analog Stick variable
	 */
	private Transform _stick;	//stick game obejct component	
	private UICamera.MouseOrTouch _touch;	//the current touch event on the joystick
	public static Vector2 _joyStickOutput;		//joystick output value vector

	private Vector3 _touchDelta;	//touch position

	private bool _touchStatus;

	// Use this for initialization
	void Start () {
		_touchStatus = false;
		_touch = null;
		_joyStickOutput = Vector2.zero;
		this._stick = transform.GetChild(0).transform;
		// The reach is the diagonal of (p, p, 0), that is p·√2; for example, p = 50 gives about
		// 70.7. Output is divided by it, so full deflection reads magnitude 1, and p must not be
		// zero.
		_clampingDistance = Vector3.Distance(
			Vector3.zero,
			new Vector3(_stickClampingPosition, _stickClampingPosition, 0)
			);
	}
	
	// Update is called once per frame
	void Update () {
		if (_touch != null) {

			// The first frame after a press only arms the flag and skips the move, so the press
			// frame's delta never shifts the stick.
			if (!_touchStatus) {
				_touchStatus = true;
				return;
			}

			_stick.transform.localPosition += new Vector3(_touch.delta.x * _senstivity, _touch.delta.y * _senstivity, 0);
			clampStickAndOutput ();
		}

		// This runs with no touch as well, so after release resets the stick the output drops to
		// zero.
		joyStickOutput ();
	}

	private void clampStickAndOutput () {
		_stick.transform.localPosition = Vector3.ClampMagnitude (_stick.transform.localPosition, _clampingDistance);
	}

	private Vector2 normalizeOutPut (float _x, float _y) {
		return new Vector2 (_x / _clampingDistance, _y / _clampingDistance);
	}

	private void joyStickOutput () {
		_joyStickOutput = normalizeOutPut (_stick.localPosition.x, _stick.localPosition.y);
	}

	public void stickPressed () {
		_touch = UICamera.currentTouch;
	}

	public void stickReleased () {
		_touch = null;
		_stick.transform.localPosition = Vector3.zero;
		_touchStatus = false;
	}
}
