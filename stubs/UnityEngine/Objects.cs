// Stand-in for Unity's engine (not here): objects, components, transforms, input, time, sound and
// particles, with only the members that the scripts and the start call. The host (example/) plays
// the engine's part: it creates the objects, sets what the player presses and calls the messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Only a null reference is false here; Unity also gives false for an object that was
		/// destroyed.
		/// </summary>
		public static implicit operator bool (Object exists) { return exists != null; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object {
		internal static readonly List<GameObject> _scene = new List<GameObject> ();
		internal readonly List<Component> _components = new List<Component> ();
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public bool activeSelf { get; private set; }

		public GameObject (string name) {
			this.name = name;
			this.activeSelf = true;
			this.transform = AddComponent<Transform> ();
			_scene.Add (this);
		}

		/// <summary>
		/// Only the flag changes: no OnEnable or OnDisable message is sent, and lookups read this
		/// flag alone, not the parents'.
		/// </summary>
		public void SetActive (bool value) { this.activeSelf = value; }

		public T AddComponent<T> () where T : Component, new () {
			// Unity would call Awake on the new component at once; nothing is called here.
			T component = new T ();
			component.gameObject = this;
			this._components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component {
			return (T)this._components.Find (component => component is T);
		}

		/** calls the method of that name, private or public, on every component that has one */
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component component in this._components.ToArray ()) {
				MethodInfo method = component.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null) {
					method.Invoke (component, method.GetParameters ().Length == 0 ? null : new object[] { value });
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				// Unity logs this as an error instead of throwing.
				throw new MissingMethodException ("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return _scene.Find (gameObject => gameObject.tag == tag && gameObject.activeSelf);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return this.gameObject.transform; } }
		public string tag { get { return this.gameObject.tag; } }

		public T GetComponent<T> () where T : Component { return this.gameObject.GetComponent<T> (); }
	}

	public class MonoBehaviour : Component {
	}

	/** position and rotation relative to the parent; no scale */
	public class Transform : Component {
		private Vector3 _localPosition;
		private Quaternion _localRotation = Quaternion.identity;
		private Transform _parent;
		private readonly List<Transform> _children = new List<Transform> ();

		public Transform parent {
			get { return this._parent; }
			// The local position and rotation are kept, so the world ones move with the new
			// parent; Unity's parent setter keeps the world position instead.
			set { this._parent = value; value._children.Add (this); }
		}

		public Transform GetChild (int index) { return this._children [index]; }

		public Vector3 localPosition {
			get { return this._localPosition; }
			set { this._localPosition = value; }
		}

		public Vector3 position {
			get { return (this._parent == null ? this._localPosition : this._parent.position + this._parent.rotation * this._localPosition); }
			set { this._localPosition = (this._parent == null ? value : Quaternion.Inverse (this._parent.rotation) * (value - this._parent.position)); }
		}

		public Quaternion rotation {
			get { return (this._parent == null ? this._localRotation : this._parent.rotation * this._localRotation); }
			set { this._localRotation = (this._parent == null ? value : Quaternion.Inverse (this._parent.rotation) * value); }
		}

		public Vector3 localEulerAngles {
			get { return this._localRotation.eulerAngles; }
			set { this._localRotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return this.rotation * Vector3.forward; } }
		public Vector3 up { get { return this.rotation * Vector3.up; } }

		public void LookAt (Transform target) {
			this.rotation = Quaternion.LookRotation (target.position - this.position);
		}
	}

	public class Camera : Component {
		public static Camera main {
			get { return GameObject.FindGameObjectWithTag ("MainCamera")?.GetComponent<Camera> (); }
		}
	}

	public class ParticleSystem : Component {
		public void Play () { Console.WriteLine ("particles: " + this.gameObject.name); }
	}

	public class AudioClip : Object {
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name };
		}
	}

	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip) { Console.WriteLine ("sound: " + clip.name); }
	}

	public enum KeyCode { C, F, Space }

	public static class Input {
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();	//host side: the keys that went down this frame
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();	//host side: the axes' values this frame

		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains (key); }

		public static float GetAxis (string axisName) {
			float value;
			// An unknown axis gives 0 here; Unity throws.
			axes.TryGetValue (axisName, out value);
			return value;
		}
	}

	public static class Time {
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime = 0.02f;
	}

	/** editor gizmos: nothing draws them here */
	public static class Debug {
		public static void DrawRay (Vector3 start, Vector3 direction, Color color) {}
		public static void DrawLine (Vector3 start, Vector3 end, Color color) {}
	}

	public class SerializeField : Attribute {}
	public class HideInInspector : Attribute {}

	public class RangeAttribute : Attribute {
		public RangeAttribute (float min, float max) {}	//the inspector's slider: nothing shows it here
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/** here every scene starts empty: the host builds it after loading */
		public static void LoadScene (string sceneName) { GameObject._scene.Clear (); }
	}
}
