/*
 * After all Update calls each frame, glides the camera toward a point above and behind the object
 * tagged "Camera Follow", then turns it to face that object. "Behind" is taken along the flattened
 * horizontal line from the camera to the target plus offset. The camera therefore trails from
 * whatever side it already sits on, not from behind the target's facing.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	[SerializeField]
	private float _distanceAway;
	[SerializeField]
	private float _distanceUp;

	[SerializeField]
	private float _smoothing;
	[SerializeField]
	private Vector3 _cameraOFFSet;

	//target transform
	private Transform _targetObject;

	private Vector3 _targetPosition;
	private Vector3 _lookDirection;
	private Vector3 _velocityCamSmooth;
	private float _camSmoothDampTime;

	// Use this for initialization
	void Start () {
		_targetObject = GameObject.FindGameObjectWithTag ("Camera Follow").GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		Vector3 characterOFFSet = _targetObject.transform.position + _cameraOFFSet;
		_lookDirection = characterOFFSet - transform.position;
		_lookDirection.y = 0;
		_lookDirection.Normalize ();

		Debug.DrawRay (this.transform.position, _lookDirection, Color.red);

		_targetPosition = _targetObject.position + _targetObject.up * _distanceUp - _lookDirection * _distanceAway;
		smoothMove (transform.position, _targetPosition);
		transform.LookAt (_targetObject);
	}

	private void smoothMove (Vector3 _fromPosition, Vector3 _targetPosition) {
		transform.position = Vector3.SmoothDamp (_fromPosition, _targetPosition, ref _velocityCamSmooth, _smoothing);
	}
}
