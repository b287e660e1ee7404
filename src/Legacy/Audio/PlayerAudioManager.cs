using UnityEngine;

/**
 * Player Audio Manager plays the footstep and action sounds
 * of the player through the audio source on the same object
 */

public class PlayerAudioManager : MonoBehaviour {

	public enum Actions {
		Vault,
		Swim
	};

	[SerializeField]
	private AudioClip[] _footStepClips;
	[SerializeField]
	private AudioClip _vaultClip;
	[SerializeField]
	private AudioClip _swimClip;
	[SerializeField]
	private float _stepLength;	//units covered between two footsteps
	[SerializeField]
	private float _crouchingStepLength;	//a crouched step is longer

	private AudioSource _localAudioSource;
	private float _stepDistance;	//units covered since the last footstep
	private int _footStepIndex;

	// Use this for initialization
	void Start () {
		this._localAudioSource = GetComponent<AudioSource> ();
	}

	/**
	 * adds up the units covered in the elapsed time and plays the next footstep
	 * each time they pass a step length, carrying the rest over
	 * */
	public void processFootStep (float deltaTime, float speed, bool crouching) {
		float stepLength = (crouching ? this._crouchingStepLength : this._stepLength);
		this._stepDistance += speed * deltaTime;
		if (this._stepDistance >= stepLength) {
			this._stepDistance -= stepLength;
			this._localAudioSource.PlayOneShot (this._footStepClips [this._footStepIndex]);
			this._footStepIndex = (this._footStepIndex + 1) % this._footStepClips.Length;
		}
	}

	public void playActionSound (Actions action) {
		this._localAudioSource.PlayOneShot (action == Actions.Vault ? this._vaultClip : this._swimClip);
	}
}
