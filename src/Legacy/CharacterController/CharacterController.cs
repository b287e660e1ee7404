/*
 * Drives a Rigidbody-and-Animator player from the static joystick output. Each FixedUpdate turns
 * the stick into camera-relative Speed and Direction parameters, turns the body, handles footsteps
 * and matches running action animations to grip points. Update checks the ground, reads the F, C
 * and Space keys and pushes the body by hand during jump states. Trigger volumes and a forward ray
 * set _currentAction and _acting; vault() then starts that action, and public completion methods
 * clear the shared flags afterwards.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour {
	//public variables (SerializeField)
	[SerializeField] private float _speed;

	/// <summary>
	/// Both values are overwritten from Joystick._joyStickOutput at the start of every FixedUpdate,
	/// so inspector values last only until the first physics step. The joystick clamps its stick
	/// inside a circle, so each component stays within -1..1.
	/// </summary>
	[SerializeField] private float _horizontalValue;
	[SerializeField] private float _verticalValue;

	/// <summary>
	/// Footsteps start only once the running offset has grown from 0 to this start value. For
	/// example, a start of 0.5 and an increment of 2 give a quarter second of movement before the
	/// first footstep.
	/// </summary>
	[SerializeField] private float _playerRunningSoundStartOffset;
	[SerializeField] private float _playerRunningSoundOffsetIncrement;
	[SerializeField] private float _directionSpeed;
	[SerializeField] private float _rotationDegreesPerSecond;
	[SerializeField] private float _rotationalSmoothing;

	[SerializeField] private CapsuleCollider _standingCollider;
	[SerializeField] private CapsuleCollider _crouchingCollider;
	[SerializeField] private CapsuleCollider _swimmingCollider;
	[SerializeField] private float _directionalDampingTime = 0.25f;

	//vault - climb variables
	[SerializeField] 
	private float _minVaultingDistance;
	/// <summary>
	/// Forward-ray hits on "Vault" colliders count only when their distance lies between the
	/// minimum above and this maximum. The ray is 2 units long, so a limit above 2 changes nothing;
	/// the same holds for the jump range.
	/// </summary>
	[SerializeField]
	private float _maxVaultingDistance;
	[SerializeField]
	private float _minJumpingDistance;
	[SerializeField]
	private float _maxJumpingDistance;
	[SerializeField]
	private float _vaultingStartTime;
	[SerializeField]
	private float _vaultingEndTime;
	[SerializeField]
	private float _climbingStartTime;
	[SerializeField]
	private float _climbingEndTime;
	[SerializeField]
	private float _ladderClimbingJoystickThreshHold;
	[SerializeField]
	private float _yOffset;
	[SerializeField]
	private LayerMask _actionMask;

	//jumpping special parameters
	[SerializeField]
	private float _jumpForce;

	private bool _isGrounded = true;

	[SerializeField]
	private ParticleSystem _waterSplashLeft;
	[SerializeField]
	private ParticleSystem _waterSplashRight;

	/// <summary>
	/// Only the part above normal gravity is added while airborne. A multiplier of 3 adds twice
	/// Physics.gravity, for triple gravity in total; 1 adds nothing, and 0 cancels gravity.
	/// </summary>
	[Range(0f, 1000f)]
	[SerializeField]
	private float _gravityMultiplier;

	/**
	 * Component Reference section 
	 * */
	private Rigidbody _localRigidBody;
	private Transform _mainCamera;
	private Animator _localAnimator;
	private float _localRunningSoundOffsetValue;
	[HideInInspector]
	public CharacterController _localInstance;
	[HideInInspector]
	public PlayerAudioManager _localPlayerAudioManagerInstance;
	private float _directionOut;
	private AnimatorStateInfo _stateInfo; 	//local reference to the state info of the animation
	//script local information section
	private Vector3 _localMoveDirection;
	private Vector3 _localGripPosition;
	/// <summary>
	/// True while the body overlaps a "Hurdle Border" trigger; only then does FixedUpdate cast the
	/// forward action ray.
	/// </summary>
	private bool _raycast;
	/// <summary>
	/// _acting means an action is selected and vault() may start it. _doingAction means one is
	/// playing, which blocks turning, footsteps and new ray selections until a completion method
	/// clears it.
	/// </summary>
	private bool _acting;
	private bool _crouching;
	private bool _doingAction;
	private bool _ladderMount;
	private bool _pipeMount;
	/// <summary>
	/// On a pipe, the vertical flag decides which switch a "Top Changing Position" trigger fires.
	/// The switch flag stops that trigger from firing again on each physics step until
	/// SwitchToHorizontal or SwitchToVertical clears it.
	/// </summary>
	private bool _pipeVerticalMountState;
	private bool _pipeSwitchState;
	private bool _swimming;
	private Transform _ladderGripPosition;
	private Transform _ladderTopGripPosition;
	private Transform _ladderExitPosition;
	private Transform _pipeGripPosition;
	private Transform _pipeTopGripPosition;
	private Transform _pipeExitPosition;
	private Transform _targetRotation;
	private Actions _currentAction;
	private bool _inpipe;

	public enum Actions {
		Vault,
		ClimbJump,
		MountLadder,
		DismountLadder,
		MountPipe,
		DismountPipe,
		None
	};

	// Use this for initialization
	void Start () {
		// Camera.main must exist here; it is null when no camera carries the MainCamera tag, and
		// every later input conversion reads this transform.
		this._localRigidBody = GetComponent<Rigidbody> ();
		this._localInstance = this;
		this._localPlayerAudioManagerInstance = GetComponent<PlayerAudioManager> ();
		this._localAnimator = GetComponent<Animator> ();
		this._mainCamera = Camera.main.transform;
	}

	/// <summary>
	/// Input becomes animator parameters first, then the forward ray may select an action, then any
	/// running action animation is matched to its grip point.
	/// </summary>
	void FixedUpdate () {
		processControlInputs ();
		if (this._raycast) {
			this.actionCasting ();
		}
		this.positionMatching ();
	}

	// Update is called once per frame
	void Update () {
		this.checkGroundedStatus ();

		if (Input.GetKeyDown (KeyCode.F)) {
			this.vault ();
		}

		if (Input.GetKeyDown (KeyCode.C)) {
			this.crouch ();
		}

		if (Input.GetKeyDown (KeyCode.Space)) {
			this.OnJump ();
		}

		HandleAnimator ();
	}

	// Manual Physics Handling
	void HandleAnimator () {
		// Jump motion is applied from the state's normalizedTime. Before 0.85 the body gets an
		// upward velocity of _jumpForce and is also moved up by that amount per second. From 0.65
		// on it moves forward at 8 × _speed per second, so both happen between 0.65 and 0.85. With
		// _speed at 0.5 that is 4 units per second; with the stick released the jump goes straight
		// up.
		AnimatorStateInfo currentStateInfo = _localAnimator.GetCurrentAnimatorStateInfo (0);
		if (currentStateInfo.IsName ("Jump")) {
			if (currentStateInfo.normalizedTime < 0.85f) {
				this._localRigidBody.velocity = new Vector3 (this._localRigidBody.velocity.x, this._jumpForce, this._localRigidBody.velocity.z);
				this.transform.position = this.transform.position + this.transform.up * (this._jumpForce * Time.deltaTime);
			}

			if (currentStateInfo.normalizedTime > 0.65f) {
				this.transform.position = this.transform.position + this.transform.forward * (8 * this._speed * Time.deltaTime);
			}
		}

		if (currentStateInfo.IsName ("Jump Move")) {
			if (currentStateInfo.normalizedTime < 0.85f) {
				this._localRigidBody.velocity = new Vector3 (this._localRigidBody.velocity.x, this._jumpForce, this._localRigidBody.velocity.z);
				this.transform.position = this.transform.position + this.transform.up * (this._jumpForce * Time.deltaTime);
			}

			if (currentStateInfo.normalizedTime >= 0.65f) {
				this.transform.position = this.transform.position + this.transform.forward * (8 * this._speed * Time.deltaTime);
			}
		}

		if (currentStateInfo.IsName ("Airborne.Jump Falling")) {
			this.transform.position = this.transform.position + this.transform.forward * (8 * this._speed * Time.deltaTime);
		}
	}

	#region Animator Input Handling (private)
	/**
	 * process control inputs is responsible for handling input change and update
	 * the animator current parameters on the go. This method is called 
	 * within the fixed update method
	 * */
	private void processControlInputs () {
		if (_localAnimator) {
			this.touchInput (); //handle mannual input (joystick control)
			// On a ladder or pipe only the vertical stick counts, with a dead zone: 0.3 becomes 0
			// and -0.7 stays -0.7. The return below skips turning, speed and footsteps.
			if (this._ladderMount || this._pipeMount) {
				//ladder climbing handling.
				this._localAnimator.SetFloat (AnimatorHashes._ladderClimb, (Mathf.Abs(_verticalValue) >= 0.5f ? _verticalValue : 0));

				RaycastHit ladderHit;

				// Pushing down while a downward ray finds the action mask within 0.15 units
				// selects DismountLadder and starts it at once through vault(). This happens on a
				// pipe as well as on a ladder.
				if (this._verticalValue < 0 && Physics.Raycast(this.transform.position, -this.transform.up, out ladderHit, Mathf.Infinity, this._actionMask)) {
					if (ladderHit.distance <= 0.15f) {
						this._acting = true;
						this._currentAction = Actions.DismountLadder;
						this.vault ();
					}
				}
				return;
			}

			this.controllerToWorldSpace (this.transform, this._mainCamera, 
				ref this._directionOut, ref this._speed);
			// Speed and Direction are written only while grounded, so in the air the animator
			// keeps the last grounded values.
			if (_localAnimator.GetBool (AnimatorHashes._grounded)) {
				this._localAnimator.SetFloat (AnimatorHashes._speedParameter, this._speed);
				this._localAnimator.SetFloat (AnimatorHashes._directionParameter,
					this._directionOut, this._directionalDampingTime, Time.deltaTime);
			}
			processRotation ();
			handleFootStepsSound ();

		}
	}

	/*
	 * handle touch input update (joystick)
	 * */
	private void touchInput () {
		this._horizontalValue = Joystick._joyStickOutput.x;
		this._verticalValue = Joystick._joyStickOutput.y;
	}

	/*
	 * handle keyboard input update
	 * */
	private void keyboardInput () {
		this._horizontalValue = Input.GetAxis ("Horizontal");
		this._verticalValue = Input.GetAxis ("Vertical");
	}
		
	/*
	 * checks the current ground status of the player
	 * */
	private void checkGroundedStatus () {
		// The downward ray has no length limit; when it hits nothing, neither Grounded nor Ground
		// Distance changes. The 1-unit test is measured from the raised start, so with _yOffset at
		// 0.5 the feet must be within 0.5 units of the ground.
		RaycastHit hitInfo;
		Vector3 raycastStart = this.transform.position + new Vector3(0, this._yOffset, 0);
		if (Physics.Raycast(raycastStart, Vector3.down, out hitInfo, Mathf.Infinity, this._actionMask)) {
			Debug.DrawLine (raycastStart, hitInfo.point, Color.red);
			if (hitInfo.distance < 1f) {	//if the character is less than 1 unit to the ground switch him to be grounded
				this._localAnimator.SetBool (AnimatorHashes._grounded, true);
			} else {
				this._localAnimator.SetBool (AnimatorHashes._grounded, false);
			}
			this._localAnimator.SetFloat(AnimatorHashes._groundDistance, hitInfo.distance);
		} 
		if(!this._localAnimator.GetBool (AnimatorHashes._grounded)) {
			//we add our own gravity calculation to the rigidbody to make the animation more realistic when he's in the air
			Vector3 extraGravityForce = Physics.gravity * this._gravityMultiplier - Physics.gravity;
			this._localRigidBody.AddForce (extraGravityForce * (Time.deltaTime / Time.fixedDeltaTime));	//Update runs once a frame: scaled to one force a physics step
		}
	}

	/*
	 * Character scanning aread method uses casting of rays to detect nearby climbabale objects and vaultable
	 * objects to interact with.
	 * */
	private void actionCasting () {
		// A grip point is the hit point raised to the top of the collider's bounds. Bounds centred
		// at y 1 with an extent of 0.5 give a grip height of 1.5.
		Vector3 raycastPosition = this.transform.position + new Vector3 (0, this._yOffset, 0);
		RaycastHit hit;
		if (Physics.Raycast (raycastPosition, this.transform.forward, out hit, 2f, this._actionMask)) {
			Debug.DrawLine (raycastPosition, hit.point, Color.red);
			if (hit.collider.tag == "Vault" && !this._doingAction 
				&& hit.distance >= this._minVaultingDistance && hit.distance <= this._maxVaultingDistance) {
				this._localGripPosition = hit.point;
				this._localGripPosition.y = hit.collider.bounds.center.y + hit.collider.bounds.extents.y;

				this._currentAction = Actions.Vault;
				this._acting = true;
			} else if (hit.collider.tag == "BoxClimb" && !this._doingAction
				&& ((hit.distance >= this._minJumpingDistance && hit.distance <= this._maxJumpingDistance) 
					|| (this._swimming && hit.distance < 2))) {
				// "BoxClimb" hits are accepted in the jump range, or at any distance under 2 while
				// swimming.
				this._localGripPosition = hit.point;
				this._localGripPosition.y = hit.collider.bounds.center.y + hit.collider.bounds.extents.y;

				this._currentAction = Actions.ClimbJump;
				this._acting = true;
			}
			else {
				// Any other hit clears the selection, including a valid one while _doingAction is
				// true; a miss keeps the previous selection.
				this._currentAction = Actions.None;
				this._acting = false;
			}
		}
	}

	/*
	 * position matching manages the action of the ongoing animation using match target
	 * mainly jumping and climbing
	 * */
	private void positionMatching () {
		// Each branch matches one animation state by name, and MatchTarget runs only outside
		// transitions. Vault matches the right hand with full position and rotation weight, using
		// only the y and w parts of the hurdle's rotation. Climbing matches the left hand on y and
		// z position only, with rotation weight 0.
		AnimatorStateInfo stateInfo = this._localAnimator.GetCurrentAnimatorStateInfo (0);
		if (stateInfo.IsName ("Vaulting.Vault")) {
			// The body turns kinematic between 0.1 and 0.3 of the animation and becomes dynamic
			// again after 0.9, so physics does not move it during the matched part.
			if (stateInfo.normalizedTime > 0.1f && stateInfo.normalizedTime < 0.3f) {
				this._localRigidBody.isKinematic = true;
			}

			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.MatchTarget (this._localGripPosition, new Quaternion(0, this._targetRotation.rotation.y, 0, this._targetRotation.rotation.w), 
					AvatarTarget.RightHand, new MatchTargetWeightMask (Vector3.one, 1), this._vaultingStartTime, this._vaultingEndTime);
			}

			if (stateInfo.normalizedTime > 0.9f) {
				this._localRigidBody.isKinematic = false;
			}
		} else if (stateInfo.IsName("Climbing.Climb Up")) {
			if (stateInfo.normalizedTime > 0.1f && stateInfo.normalizedTime < 0.3f) {
				this._localRigidBody.isKinematic = true;
			}

			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.MatchTarget (this._localGripPosition, this._targetRotation.rotation, 
					AvatarTarget.LeftHand, new MatchTargetWeightMask (new Vector3(0, 1, 1), 0), this._climbingStartTime, this._climbingEndTime);
			}

			if (stateInfo.normalizedTime >= 0.9f) {
				this._localRigidBody.isKinematic = false;
			}
		}

		else if (stateInfo.IsName ("Ladder Climbing.Ladder Mount")) {
			// Ladder and pipe mounts set kinematic on every step with no release here;
			// mountStatus, exitLadder or PipeDismounted turn physics back on.
			this._localRigidBody.isKinematic = true;
			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.MatchTarget (this._ladderGripPosition.position, this._ladderGripPosition.rotation,
					AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 1), 0.55f, 0.80f);
			}
		}

		else if (this._localAnimator.GetCurrentAnimatorStateInfo(0).IsName ("Ladder Climbing.Exit Ladder Top")) {
			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.SetFloat (AnimatorHashes._ladderClimb, 0);
				this._localAnimator.MatchTarget (this._ladderTopGripPosition.position, this._ladderTopGripPosition.rotation,
					AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 1), 0.65f, 0.92f);
			}
		} 

		else if (this._localAnimator.GetCurrentAnimatorStateInfo(0).IsName ("Ladder Climbing.Exit Ladder Bottom")) {
			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.SetFloat (AnimatorHashes._ladderClimb, 0);
				this._localAnimator.SetBool (AnimatorHashes._autoDismount, false);
				this._localAnimator.MatchTarget (this._ladderExitPosition.position, this._ladderExitPosition.rotation,
					AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 1), 0.8f, 0.90f);
			}
		} 
		else if (stateInfo.IsName ("Pipe Climbing.Pipe Mount")) {
			this._localRigidBody.isKinematic = true;
			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.MatchTarget (this._pipeGripPosition.position, this._pipeGripPosition.rotation, 
					AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 1), 0.44f, 0.9f);
			}	
		} 
		else if (this._localAnimator.GetCurrentAnimatorStateInfo(0).IsName ("Switch Horizontal")) {
			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.MatchTarget (this._pipeGripPosition.position, this._pipeGripPosition.rotation,
					AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 1), 0.15f, 0.8f);
			}
		}
		else if (this._localAnimator.GetCurrentAnimatorStateInfo(0).IsName ("Switch Vertical")) {
			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.MatchTarget (this._pipeExitPosition.position, this._pipeExitPosition.rotation,
					AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 1), 0.15f, 0.8f);
			}
		}
		else if (this._localAnimator.GetCurrentAnimatorStateInfo(0).IsName ("Pipe Bottom Dismount")) {
			if (!this._localAnimator.IsInTransition (0)) {
				this._localAnimator.SetFloat (AnimatorHashes._ladderClimb, 0);
				this._localAnimator.SetBool (AnimatorHashes._autoDismount, false);
				this._localAnimator.MatchTarget (this._pipeExitPosition.position, this._pipeExitPosition.rotation,
					AvatarTarget.Root, new MatchTargetWeightMask (Vector3.one, 1), 0.1f, 0.90f);
			}
		}

		this.transform.localEulerAngles = new Vector3 (0, transform.localEulerAngles.y, 0);
	}

	private void processRotation () {
		// Turns toward the camera-relative direction stored by controllerToWorldSpace. Because
		// this runs in FixedUpdate, Time.deltaTime is the fixed step: smoothing 10 with a 0.02
		// step covers 20% of the remaining angle each step.
		if ((_horizontalValue != 0 || _verticalValue != 0) ) {
			if (!this._doingAction) {
				Quaternion characterRotation = Quaternion.LookRotation (this._localMoveDirection);
				this.transform.rotation = Quaternion.Slerp (this.transform.rotation, characterRotation, Time.deltaTime * this._rotationalSmoothing);
			}
		}
	}

	private void handleFootStepsSound () {
		if (this._doingAction || this._swimming || !this._localAnimator.GetBool (AnimatorHashes._grounded)) {
			return;
		}

		// Once the wait is over, each step passes the elapsed time and the speed capped at 1 (1.4
		// is sent as 1). A speed of at most 0.01 resets the wait.
		if (this._speed > 0.01f) {
			if (this._localRunningSoundOffsetValue >= this._playerRunningSoundStartOffset) {
				//decide to play sound based off of how many units in the elapsed time
				this._localPlayerAudioManagerInstance.processFootStep (Time.deltaTime, (this._speed > 1 ? 1 : this._speed), this._crouching);
			} else {
				this._localRunningSoundOffsetValue += (this._playerRunningSoundOffsetIncrement * Time.deltaTime);
			}
		} else {
			this._localRunningSoundOffsetValue = 0;
		}
	}
		
	/// <summary>
	/// Example: with the camera facing world forward and the stick at (1, 0), the move direction
	/// points right. Its cross product with a forward-facing root has negative y, so the sign is +1
	/// and the 90 degree angle gives Direction 0.5 × _directionSpeed. Speed is the squared stick
	/// length: (0.6, 0.8) gives 1, but (0.5, 0) gives only 0.25.
	/// </summary>
	private void controllerToWorldSpace (Transform _root, Transform _camera, ref float _directionOut, ref float _speedOut) {
		//get the rootdirection
		Vector3 _rootDirection = _root.forward;

		//get the direction of the stick
		Vector3 stickDirection = new Vector3 (_horizontalValue, 0, _verticalValue);

		//get the lenght of the stickdirection by using the sqr magnitude (A.magnitude = square root of A.sqrMagnitude)
		_speedOut = stickDirection.sqrMagnitude;

		//get camera vector
		Vector3 cameraVector = _camera.forward;
		cameraVector.y = 0;

		//create a direction quaternion between the camera vector and the world object vector
		Quaternion referential = Quaternion.FromToRotation (Vector3.forward, cameraVector);

		//match the direction of the stick to the camera
		Vector3 moveDirection = referential * stickDirection;

		//store the final local direction
		this._localMoveDirection = moveDirection;

		//cross product of the move direction and the root direction
		Vector3 axisSign = Vector3.Cross (moveDirection, _rootDirection);

		//the angle between the root and the move direction, signed by the side of the cross product
		_directionOut = Vector3.Angle (_rootDirection, moveDirection) / 180f * (axisSign.y >= 0 ? -1f : 1f) * this._directionSpeed;
	}

	/**
	 * This method will check if the player is in the locomotion state (using the current state information)
	 * */
	private bool isInLocomotion () {
		return this._stateInfo.nameHash == AnimatorHashes._locomotionHash;
	}
	#endregion


	#region Control Triggering and Events
	/// <summary>
	/// Toggles crouching and swaps the standing and crouching colliders. Inside the pipe domain it
	/// allows going into a crouch but never out of it.
	/// </summary>
	public void crouch () {
		if (this._inpipe && this._crouching) {
			return;
		}
		this._crouching = (_crouching ? false : true);
		this._localAnimator.SetBool (AnimatorHashes._crouchingParameter, this._crouching);
		this._crouchingCollider.enabled = this._crouching;
		this._standingCollider.enabled = (this._crouching ? false : true);
	}

	/*
	 * vault event triggers the jump sound too
	 * */
	public void vault () {
		// Nothing happens unless a trigger or the forward ray has set _acting. Each action sets
		// _doingAction, raises its animator parameter and plays the Vault sound. Ladder and pipe
		// mounts also set the flag that switches processControlInputs to climbing input.
		if (this._acting) {

			//for vaulting
			if (this._currentAction == Actions.Vault) {
				this._doingAction = true;
				this._localAnimator.SetBool (AnimatorHashes._vault, this._doingAction);
				this._localPlayerAudioManagerInstance.playActionSound(PlayerAudioManager.Actions.Vault);
			} 
			// for climb/jump
			else if (this._currentAction == Actions.ClimbJump) {
				this._doingAction = true;
				this._localAnimator.SetBool (AnimatorHashes._climb, this._doingAction);
				this._localPlayerAudioManagerInstance.playActionSound(PlayerAudioManager.Actions.Vault);
			}
			//for mounting a ladder
			else if (this._currentAction == Actions.MountLadder) {
				this._doingAction = true;
				this._localAnimator.SetBool (AnimatorHashes._mountLadder, this._doingAction);
				this._localPlayerAudioManagerInstance.playActionSound(PlayerAudioManager.Actions.Vault);
				this._ladderMount = true;
			}
			//for auto-dismounting a ladder
			else if (this._currentAction == Actions.DismountLadder) {
				this._doingAction = true;
				this._localRigidBody.isKinematic = true;
				this._localAnimator.SetBool (AnimatorHashes._autoDismount, true);
				this._localPlayerAudioManagerInstance.playActionSound(PlayerAudioManager.Actions.Vault);
			} 
			//for mounting a pipe
			else if (this._currentAction == Actions.MountPipe) {
				this._doingAction = true;
				this._localAnimator.SetBool (AnimatorHashes._pipeMount, this._doingAction);
				this._localPlayerAudioManagerInstance.playActionSound(PlayerAudioManager.Actions.Vault);
				this._pipeMount = true;
			}
		}
	}

	public void vaultDone () {
		_doingAction = false;
		this._acting = false;
		this._localAnimator.SetBool (AnimatorHashes._vault, this._doingAction);
	}
		
	public void ladderMounted () {
	}

	public void exitLadder () {
		this._doingAction = false;
		this._localRigidBody.isKinematic = false;
		this._localAnimator.SetBool (AnimatorHashes._dismountLadder, false);
		this._acting = false;
		this._currentAction = Actions.None;
	}

	/// <summary>
	/// Ending a climb also ends swimming: the swim trigger is reset and the swimming collider is
	/// hidden.
	/// </summary>
	public void climbJumpDone () {
		this._doingAction = false;
		this._acting = false;
		this._localAnimator.SetBool (AnimatorHashes._climb, this._doingAction);
		this._localAnimator.ResetTrigger (AnimatorHashes._swim);
		this._swimming = false;
		this._swimmingCollider.gameObject.SetActive (false);
	}

	/// <summary>
	/// Ends a ladder mount or auto dismount; clearing _ladderMount returns processControlInputs to
	/// normal locomotion, and physics resumes.
	/// </summary>
	public void mountStatus () {
		this._localAnimator.SetBool (AnimatorHashes._mountLadder, false);
		this._localAnimator.SetBool (AnimatorHashes._autoDismount, false);
		this._ladderMount = false;
		this._localRigidBody.isKinematic = false;
		this._doingAction = false;
	}

	public void mountedOnPipe () {
		this._localAnimator.SetBool (AnimatorHashes._pipeMount, false);
	}

	public void changePipeGripPose () {
	}

	public void SwitchToHorizontal () {
		this._pipeVerticalMountState = false;
		this._pipeSwitchState = false;
	}

	public void SwitchToVertical () {
		this._pipeVerticalMountState = true;
		this._pipeSwitchState = false;
	}

	public void PipeDismounted () {
		this._doingAction = false;
		this._localRigidBody.isKinematic = false;
		this._acting = false;
		this._currentAction = Actions.None;
	}

	/// <summary>
	/// Only fires the animator trigger; the upward and forward motion comes from HandleAnimator
	/// once a jump state plays.
	/// </summary>
	public void OnJump () {
		this._localAnimator.SetTrigger (AnimatorHashes._jump);
	}

	public void OnSwimLeft () {
		_waterSplashLeft.Play ();
		_localPlayerAudioManagerInstance.playActionSound (PlayerAudioManager.Actions.Swim);
	}

	public void OnSwimRight () {
		_waterSplashRight.Play ();
		_localPlayerAudioManagerInstance.playActionSound (PlayerAudioManager.Actions.Swim);
	}

	#endregion

	/// <summary>
	/// Runs on every physics step while overlapping, and only the first matching branch applies.
	/// Trigger objects need the grip transform as child 0 and the exit as child 1. A hurdle border
	/// stores itself as the rotation target used when vaults and climbs are matched.
	/// </summary>
	void OnTriggerStay (Collider _other) {
		if (_other.gameObject.tag == "Hurdle Border") {
			this._raycast = true;
			this._targetRotation = _other.gameObject.transform;
		} 
		else if (_other.gameObject.tag == "Ladder Bottom" && !this._ladderMount) {
			this._currentAction = Actions.MountLadder;
			this._ladderGripPosition = _other.gameObject.transform.GetChild (0);
			this._ladderExitPosition = _other.gameObject.transform.GetChild (1);
			this._acting = true;
		}
		else if (_other.gameObject.tag == "Ladder Top" && this._ladderMount) {
			// Reaching the top while mounted swaps the mount bool for the dismount bool and stores
			// the top grip child as the exit target.
			this._ladderMount = false;
			this._ladderTopGripPosition = _other.gameObject.transform.GetChild (0);
			this._localAnimator.SetBool (AnimatorHashes._mountLadder, false);
			this._localAnimator.SetBool (AnimatorHashes._dismountLadder, true);
		}
		else if (_other.gameObject.tag == "Pipe Climbing Point" && !this._pipeMount) {
			// An unmounted pipe point selects a vertical mount. Because this branch takes every
			// unmounted case, the later "Pipe Climbing Point" branch is reached only while
			// mounted.
			this._pipeVerticalMountState = true;
			this._currentAction = Actions.MountPipe;
			this._pipeGripPosition = _other.gameObject.transform.GetChild (0);
			this._pipeExitPosition = _other.gameObject.transform.GetChild (1);
			this._acting = true;
		}
		else if (_other.gameObject.tag == "Top Changing Position" && this._pipeMount && this._pipeVerticalMountState 
			&& !this._pipeSwitchState) {
			// A vertical climb that reaches a "Top Changing Position" switches to horizontal; the
			// next branch switches a horizontal climb back to vertical.
			this._pipeSwitchState = true;
			this._localAnimator.SetTrigger (AnimatorHashes._switchHorizontal);
			this._pipeGripPosition = _other.gameObject.transform.GetChild (0);
			this._pipeExitPosition = _other.gameObject.transform.GetChild (1);
			this._acting = true;
		}
		else if (_other.gameObject.tag == "Top Changing Position" && this._pipeMount && !this._pipeVerticalMountState 
			&& !this._pipeSwitchState) {
			this._pipeSwitchState = true;
			this._localAnimator.SetTrigger (AnimatorHashes._switchVertical);
			this._pipeGripPosition = _other.gameObject.transform.GetChild (0);
			this._pipeExitPosition = _other.gameObject.transform.GetChild (1);
			this._acting = true;
		}
		else if (_other.gameObject.tag == "Pipe Climbing Point" && this._pipeMount && this._pipeVerticalMountState &&
			this._verticalValue < 0) {
			// Pushing down at a pipe point while climbing vertically ends the mount at once and
			// fires the bottom dismount.
			this._pipeVerticalMountState = false;
			this._pipeMount = false;
			this._localAnimator.SetTrigger (AnimatorHashes._pipeDismount);
			this._pipeGripPosition = _other.gameObject.transform.GetChild (0);
			this._pipeExitPosition = _other.gameObject.transform.GetChild (1);
			this._currentAction = Actions.None;
		} else if (_other.gameObject.tag == "Pool" && !this._swimming) {
			this._swimming = true;
			this._swimmingCollider.gameObject.SetActive (true);
			this._localAnimator.SetTrigger (AnimatorHashes._swim);
		} else if (_other.gameObject.name == "Pipe Domain") {
			this._inpipe = true;
		}
	}

	void OnTriggerExit (Collider _other) {
		if (_other.gameObject.tag == "Hurdle Border") {
			this._raycast = false;
			this._currentAction = Actions.None;
			this._acting = false;
		}
		else if (_other.gameObject.tag == "Ladder Bottom" && !this._ladderMount) {
			this._currentAction = Actions.None;
			this._acting = false;
		}

		else if (_other.gameObject.name == "Pipe Domain") {
			this._inpipe = false;
		} else if (_other.gameObject.tag == "Pipe Climbing Point" && !this._pipeMount) {
			this._currentAction = Actions.None;
		}
	}
}
