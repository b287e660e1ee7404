/*
 * Builds a playable scene in code and drives it from text commands in the way the engine would.
 * The constructor loads "Main", creates the animator hashes, the joystick, the player, the camera
 * and the boxes, fills their private serialized fields by reflection and then sends Start. run
 * turns each command line into touches, keys, animation states, messages or frames. Each frame
 * runs fixed physics steps with trigger messages, then Update and LateUpdate, and clears the
 * one-frame input. status prints a single line of player, animator, stick and camera state. Every
 * message reaches the objects in _behaviours in the order they were added.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * Scene does the host's part that Unity plays: it builds the scene with the real scripts,
 * runs the frame loop and passes on the touches, keys, animation states and events
 */

public class Scene {
	/// <summary>
	/// The player's _actionMask is 1 &lt;&lt; 8 = 256, so its rays can only hit objects on this
	/// layer, which are the non-trigger boxes.
	/// </summary>
	private const int _actionLayer = 8;	//the layer of the ground and of the boxes

	/// <summary>
	/// status prints these names in this order, floats to two decimals, and reads each one through
	/// Animator.StringToHash.
	/// </summary>
	public static readonly string[] _floatParameters = { "Speed", "Direction", "Ladder Climb", "Ground Distance" };
	public static readonly string[] _boolParameters = { "Grounded", "Crouch", "Vault", "Climb", "Jump", "Mount Ladder",
		"Dismount Ladder", "Auto Dismount", "Pipe Mount", "SwitchHorizontal", "SwitchVertical", "Pipe Dismount", "Swim" };

	/// <summary>
	/// The objects that get Start, FixedUpdate, Update and LateUpdate, in this order: hashes,
	/// joystick, player, camera.
	/// </summary>
	private readonly List<GameObject> _behaviours = new List<GameObject> ();
	/// <summary>
	/// Only trigger boxes are listed here, and each physics step tests the player's position
	/// against every one of them.
	/// </summary>
	private readonly List<Collider> _triggers = new List<Collider> ();
	private readonly HashSet<Collider> _inside = new HashSet<Collider> ();	//the triggers the player stood in last frame
	private GameObject _player;
	private GameObject _camera;
	private Joystick _joystick;
	/// <summary>
	/// Kept so that status can print which of the player's two capsules is enabled.
	/// </summary>
	private Collider _standingCollider;
	private Collider _crouchingCollider;
	private GameObject _swimming;
	private float _frameTime = 0.02f;	//the rendered frame's time: `rate` sets it
	/// <summary>
	/// The frame time not yet spent on physics steps, carried over from frame to frame.
	/// </summary>
	private float _fixedTime;	//the time the physics steps are behind the frames

	public Scene () {
		SceneManager.LoadScene ("Main");
		// Added first, so every message reaches it before any other object.
		this._behaviours.Add (new GameObject ("Animator Hashes"));
		this._behaviours [0].AddComponent<AnimatorHashes> ();

		GameObject joystick = new GameObject ("Joystick");
		child ("Stick", joystick, Vector3.zero);
		this._joystick = joystick.AddComponent<Joystick> ();
		// Private fields are set by name before Start runs, as the inspector would set them.
		set (this._joystick, "_stickClampingPosition", 50f, "_senstivity", 1f);
		this._behaviours.Add (joystick);

		this._player = new GameObject ("Player");
		this._player.AddComponent<Rigidbody> ();
		this._player.AddComponent<Animator> ();
		this._player.AddComponent<AudioSource> ();
		set (this._player.AddComponent<PlayerAudioManager> (), "_footStepClips", new[] { clip ("footstep left"), clip ("footstep right") },
			"_vaultClip", clip ("vault"), "_swimClip", clip ("swim"), "_stepLength", 0.05f, "_crouchingStepLength", 0.08f);
		// Both capsules are on the player, but only the standing one starts enabled.
		this._standingCollider = this._player.AddComponent<CapsuleCollider> ();
		this._crouchingCollider = this._player.AddComponent<CapsuleCollider> ();
		this._crouchingCollider.enabled = false;
		// Kept inactive at the start; status prints its activeSelf as swimming.
		this._swimming = child ("Swimming", this._player, Vector3.zero);
		this._swimming.SetActive (false);
		child ("Camera Follow", this._player, new Vector3 (0, 1.5f, 0)).tag = "Camera Follow";
		// The mask (LayerMask)(1 << _actionLayer) ties the player's rays to the layer that box
		// gives non-trigger boxes.
		set (this._player.AddComponent<CharacterController> (), "_playerRunningSoundStartOffset", 0.1f, "_playerRunningSoundOffsetIncrement", 1f,
			"_directionSpeed", 3f, "_rotationalSmoothing", 5f, "_standingCollider", this._standingCollider, "_crouchingCollider", this._crouchingCollider,
			"_swimmingCollider", this._swimming.AddComponent<CapsuleCollider> (), "_minVaultingDistance", 0.5f, "_maxVaultingDistance", 1.5f,
			"_minJumpingDistance", 0.5f, "_maxJumpingDistance", 1.5f, "_vaultingStartTime", 0.3f, "_vaultingEndTime", 0.6f,
			"_climbingStartTime", 0.2f, "_climbingEndTime", 0.6f, "_yOffset", 0.5f, "_actionMask", (LayerMask)(1 << _actionLayer), "_jumpForce", 3f,
			"_waterSplashLeft", child ("Splash Left", this._player, Vector3.zero).AddComponent<ParticleSystem> (),
			"_waterSplashRight", child ("Splash Right", this._player, Vector3.zero).AddComponent<ParticleSystem> (), "_gravityMultiplier", 2f);
		this._behaviours.Add (this._player);

		this._camera = new GameObject ("Main Camera");
		this._camera.tag = "MainCamera";
		this._camera.transform.position = new Vector3 (0, 5, -8);
		this._camera.AddComponent<Camera> ();
		set (this._camera.AddComponent<CameraFollow> (), "_distanceAway", 4f, "_distanceUp", 2f, "_smoothing", 0.3f);
		this._behaviours.Add (this._camera);

		// A centre at y -0.5 and a height of 1 put the ground's top face at y 0.
		box ("Ground", "Untagged", new Vector3 (0, -0.5f, 0), new Vector3 (200, 1, 200), false);
		box ("Vault Border", "Hurdle Border", new Vector3 (10, 0.5f, 0), new Vector3 (2, 3, 2), true);
		box ("Vault Box", "Vault", new Vector3 (10, 0.5f, 1.5f), new Vector3 (2, 1, 1), false);
		box ("Climb Border", "Hurdle Border", new Vector3 (20, 0.5f, 0), new Vector3 (2, 3, 2), true);
		box ("Climb Box", "BoxClimb", new Vector3 (20, 1, 2), new Vector3 (2, 2, 2), false);
		// The extra vectors become child points at those local offsets, so this box's points are
		// at (30, 0.5, 0.5) and (30, 0, -1).
		box ("Ladder Bottom", "Ladder Bottom", new Vector3 (30, 0.5f, 0), new Vector3 (2, 1, 2), true, new Vector3 (0, 0, 0.5f), new Vector3 (0, -0.5f, -1));
		box ("Ladder Top", "Ladder Top", new Vector3 (30, 4.5f, 0), new Vector3 (2, 1, 2), true, new Vector3 (0, 0.5f, 1));
		box ("Pipe Climbing Point", "Pipe Climbing Point", new Vector3 (40, 0.5f, 0), new Vector3 (2, 1, 2), true, new Vector3 (0, 0.5f, 0.5f), new Vector3 (0, -0.5f, -1.5f));
		box ("Top Changing Position", "Top Changing Position", new Vector3 (40, 5, 0), new Vector3 (2, 1, 2), true, new Vector3 (0, 0, 0.5f), new Vector3 (0, 1.5f, 0.5f));
		box ("Pipe Domain", "Untagged", new Vector3 (40, 3.5f, 0), new Vector3 (4, 8, 4), true);
		box ("Pool", "Pool", new Vector3 (50, -0.5f, 0), new Vector3 (6, 2, 6), true);
		box ("Pool Border", "Hurdle Border", new Vector3 (50, 0.5f, 2.5f), new Vector3 (2, 3, 1), true);
		box ("Pool Edge", "BoxClimb", new Vector3 (50, 0.5f, 4.5f), new Vector3 (2, 1, 1), false);

		// Sent only after every object and box exists, so any lookups made in Start can find them.
		send ("Start");
	}

	/** runs one typed command; returns what it prints, or null */
	public string run (string line) {
		// Runs of spaces produce no empty words, and a blank line becomes "", which falls through
		// to the unknown-command error.
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (words.Length == 0 ? "" : words [0]) {
			case "touch":
				// Each touch starts a new touch with a zero delta.
				UICamera.currentTouch = new UICamera.MouseOrTouch ();
				this._joystick.stickPressed ();
				return null;
			case "drag":
				// If there has been no touch, currentTouch is null and the exception comes back as
				// an error line. The delta is cleared after each frame, so a drag moves the stick
				// for one frame only.
				UICamera.currentTouch.delta = new Vector2 (float.Parse (words [1]), float.Parse (words [2]));
				return null;
			case "release":
				this._joystick.stickReleased ();
				UICamera.currentTouch = null;
				return null;
			case "key":
				// The key counts as down only until the end of the next frame.
				Input.keysDown.Add (Enum.Parse<KeyCode> (words [1]));
				return null;
			case "goto":
				this._player.transform.position = new Vector3 (float.Parse (words [1]), float.Parse (words [2]), float.Parse (words [3]));
				return null;
			case "play":
				// The state name is everything between "play " and the last space, with quotes
				// trimmed, so `play "Jump Move" 0.9` plays Jump Move at 0.9.
				int last = line.LastIndexOf (' ');
				this._player.GetComponent<Animator> ().Play (line.Substring (5, last - 5).Trim ().Trim ('"'), 0, float.Parse (line.Substring (last)));
				return null;
			case "event":
				this._player.SendMessage (words [1]);
				return null;
			case "rate":
				// A rate of 50 gives 0.02. A rate of 0 gives infinity, a negative rate gives a
				// negative time, and NaN fails the > 0 test, so all three are rejected.
				float frameTime = 1f / float.Parse (words [1]);
				if (!(frameTime > 0) || float.IsInfinity (frameTime)) {
					return "error: the rate must be above 0 frames a second";
				}
				this._frameTime = frameTime;
				return null;
			case "frames":
				// A count of 0 or less runs no frame but still prints a status line.
				for (int frame = int.Parse (words [1]); frame > 0; frame--) {
					this.frame ();
				}
				return status ();
			default:
				return "error: unknown command: " + line;
			}
		} catch (Exception e) {
			// Parse failures and missing words end up here. An exception wrapping another one
			// reports the inner message.
			return "error: " + (e.InnerException ?? e).Message;
		}
	}

	/** as many physics steps as the frame's time holds, each with its trigger messages, then one Update */
	private void frame () {
		// Set before the loop, so FixedUpdate sees the physics step and not the frame time.
		Time.deltaTime = Time.fixedDeltaTime;	//inside FixedUpdate, deltaTime is the physics step
		// A frame worth 2.5 steps runs two steps and carries the half, so the next such frame runs
		// three.
		for (this._fixedTime += this._frameTime; this._fixedTime >= Time.fixedDeltaTime; this._fixedTime -= Time.fixedDeltaTime) {
			send ("FixedUpdate");
			foreach (Collider trigger in this._triggers) {
				// The player counts as one point, its transform position. OnTriggerStay is sent on
				// every step while inside, and there is no enter message.
				if (trigger.bounds.Contains (this._player.transform.position)) {
					this._inside.Add (trigger);
					this._player.SendMessage ("OnTriggerStay", trigger);
				} else if (this._inside.Remove (trigger)) {
					this._player.SendMessage ("OnTriggerExit", trigger);
				}
			}
		}
		Time.deltaTime = this._frameTime;
		send ("Update");
		send ("LateUpdate");
		// Cleared after LateUpdate so that a key and a drag each last exactly one frame.
		Input.keysDown.Clear ();
		if (UICamera.currentTouch != null) {
			UICamera.currentTouch.delta = Vector2.zero;
		}
	}

	/// <summary>
	/// Builds one line of name=value pairs: yaw to one decimal, animator floats to two, and the
	/// stick from the joystick's static output.
	/// </summary>
	private string status () {
		Rigidbody body = this._player.GetComponent<Rigidbody> ();
		Animator animator = this._player.GetComponent<Animator> ();
		StringBuilder line = new StringBuilder (string.Format ("position={0} yaw={1:F1} velocity={2} kinematic={3} standing={4} crouching={5} swimming={6}",
			this._player.transform.position, this._player.transform.localEulerAngles.y, body.velocity, body.isKinematic,
			this._standingCollider.enabled, this._crouchingCollider.enabled, this._swimming.activeSelf));
		foreach (string name in _floatParameters) {
			line.AppendFormat (" {0}={1:F2}", name, animator.GetFloat (Animator.StringToHash (name)));
		}
		foreach (string name in _boolParameters) {
			line.AppendFormat (" {0}={1}", name, animator.GetBool (Animator.StringToHash (name)));
		}
		return line.AppendFormat (" stick={0} camera={1}", Joystick._joyStickOutput, this._camera.transform.position).ToString ();
	}

	private void send (string message) {
		foreach (GameObject behaviour in this._behaviours) {
			// DontRequireReceiver skips objects that have no method of that name without an error.
			behaviour.SendMessage (message, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	/** a box on the action layer, or a trigger off it with its grip and exit points as children */
	private void box (string name, string tag, Vector3 position, Vector3 size, bool trigger, params Vector3[] points) {
		GameObject box = new GameObject (name);
		box.tag = tag;
		box.transform.position = position;
		BoxCollider collider = box.AddComponent<BoxCollider> ();
		collider.size = size;
		collider.isTrigger = trigger;
		if (trigger) {
			this._triggers.Add (collider);
		} else {
			box.layer = _actionLayer;
		}
		foreach (Vector3 point in points) {
			child ("Point", box, point);
		}
	}

	private static GameObject child (string name, GameObject parent, Vector3 localPosition) {
		GameObject child = new GameObject (name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	/// <summary>
	/// A clip of one sample on one channel at 44100 Hz, not streamed.
	/// </summary>
	private static AudioClip clip (string name) {
		return AudioClip.Create (name, 1, 1, 44100, false);
	}

	/** sets the serialized fields as the inspector would: name, value, name, value, ... */
	private static void set (object behaviour, params object[] fields) {
		for (int i = 0; i < fields.Length; i += 2) {
			behaviour.GetType ().GetField ((string)fields [i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue (behaviour, fields [i + 1]);
		}
	}
}
