/*
 * Turns animator parameter and state names into the integer hashes that Animator.StringToHash
 * returns. It stores them in public static fields so other scripts can pass ints instead of
 * strings to Animator calls. The fields hold zero until Start has run on an instance in the scene,
 * so any script that reads them earlier passes hash zero.
 */
using UnityEngine;

/**
* Animator Hashes is responsible for storing the hash enums
* of all of the animation parameters used in the scene
*/

public class AnimatorHashes : MonoBehaviour {

	//player animation parameters
	public static int _directionParameter;
	public static int _speedParameter;
	public static int _locomotionHash;
	public static int _crouchingParameter;
	public static int _vault;
	public static int _climb;
	public static int _jump;
	public static int _grounded;
	public static int _mountLadder;
	public static int _ladderClimb;
	public static int _dismountLadder;
	public static int _autoDismount;
	public static int _pipeMount;
	public static int _switchHorizontal;
	public static int _switchVertical;
	public static int _pipeDismount;
	public static int _swim;
	public static int _groundDistance;

	// Use this for initialization
	void Start () {
		_directionParameter = Animator.StringToHash ("Direction");
		_speedParameter = Animator.StringToHash ("Speed");
		// Unlike the others, this is a full state path (layer name, then state name), compared
		// with a state's nameHash rather than used as a parameter.
		_locomotionHash = Animator.StringToHash ("Base Layer.Standing Locomotion");
		_crouchingParameter = Animator.StringToHash ("Crouch");
		_vault = Animator.StringToHash ("Vault");
		_climb = Animator.StringToHash ("Climb");
		_jump = Animator.StringToHash ("Jump");
		_grounded = Animator.StringToHash ("Grounded");
		_mountLadder = Animator.StringToHash ("Mount Ladder");
		_ladderClimb = Animator.StringToHash ("Ladder Climb");
		_dismountLadder = Animator.StringToHash ("Dismount Ladder");
		_autoDismount = Animator.StringToHash ("Auto Dismount");
		_pipeMount = Animator.StringToHash ("Pipe Mount");
		_switchHorizontal = Animator.StringToHash ("SwitchHorizontal");
		_switchVertical = Animator.StringToHash ("SwitchVertical");
		_pipeDismount = Animator.StringToHash ("Pipe Dismount");
		_swim = Animator.StringToHash ("Swim");
		_groundDistance = Animator.StringToHash ("Ground Distance");
	}
}
