// Stand-in for NGUI's UICamera (NGUI comes from the Unity Asset Store; no registry serves it):
// only the current touch. The host sets it on a press and updates its delta while the finger moves.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public Vector2 delta;	//how far the finger moved since the last frame
	}

	public static MouseOrTouch currentTouch;
}
