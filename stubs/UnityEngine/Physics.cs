// Stand-in for Unity's engine (not here): colliders as boxes, rays against them, and a rigidbody
// whose forces change its velocity. No other simulation: the host places the player.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Bounds {
		public Vector3 center, extents;

		public Bounds (Vector3 center, Vector3 size) { this.center = center; this.extents = size / 2; }

		public Vector3 min { get { return this.center - this.extents; } }
		public Vector3 max { get { return this.center + this.extents; } }

		public bool Contains (Vector3 point) {
			return N.Vector3.Clamp (point, this.min, this.max) == (N.Vector3)point;
		}
	}

	/** every collider here is an axis-aligned box of this size around its transform */
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size;

		public Bounds bounds { get { return new Bounds (this.transform.position, this.size); } }
	}

	public class BoxCollider : Collider {}
	public class CapsuleCollider : Collider {}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask {
		public int value;

		public static implicit operator int (LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask (int value) { return new LayerMask { value = value }; }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3 (0, -9.81f, 0);

		/** the nearest enabled collider of an active object on a layer of the mask that the ray enters */
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit { distance = maxDistance };
			direction.Normalize ();
			foreach (GameObject gameObject in GameObject._scene) {
				foreach (Component component in gameObject._components) {
					Collider collider = component as Collider;
					if (collider == null || !collider.enabled || !gameObject.activeSelf || (layerMask & 1 << gameObject.layer) == 0) {
						continue;
					}
					Vector3 min = collider.bounds.min, max = collider.bounds.max;
					float enter = float.NegativeInfinity, exit = maxDistance;
					foreach ((float start, float step, float low, float high) in new[] { (origin.x, direction.x, min.x, max.x),
						(origin.y, direction.y, min.y, max.y), (origin.z, direction.z, min.z, max.z) }) {
						if (step == 0) {
							exit = (start < low || start > high ? -1 : exit);	//running along this axis outside the box
						} else {
							enter = Math.Max (enter, Math.Min ((low - start) / step, (high - start) / step));
							exit = Math.Min (exit, Math.Max ((low - start) / step, (high - start) / step));
						}
					}
					if (enter >= 0 && enter <= exit && enter <= hitInfo.distance) {
						hitInfo = new RaycastHit { point = origin + direction * enter, distance = enter, collider = collider };
					}
				}
			}
			return hitInfo.collider != null;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public float mass = 1;

		/** a force over the fixed step; a kinematic body takes none */
		public void AddForce (Vector3 force) {
			if (!this.isKinematic) {
				this.velocity = this.velocity + force / this.mass * Time.fixedDeltaTime;
			}
		}
	}
}
