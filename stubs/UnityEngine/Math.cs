// Stand-in for Unity's engine (not here): the math types that the scripts call, left-handed,
// +z forward, +y up, +x right, angles in degrees. System.Numerics does the math.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2 (0, 0); } }

		public override string ToString () { return string.Format ("({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public static implicit operator N.Vector3 (Vector3 v) { return new N.Vector3 (v.x, v.y, v.z); }
		public static implicit operator Vector3 (N.Vector3 v) { return new Vector3 (v.X, v.Y, v.Z); }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return (N.Vector3)a + (N.Vector3)b; }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return (N.Vector3)a - (N.Vector3)b; }
		public static Vector3 operator - (Vector3 a) { return -(N.Vector3)a; }
		public static Vector3 operator * (Vector3 a, float d) { return (N.Vector3)a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return (N.Vector3)a / d; }

		public float sqrMagnitude { get { return ((N.Vector3)this).LengthSquared (); } }
		public float magnitude { get { return ((N.Vector3)this).Length (); } }

		public void Normalize () {
			this = (magnitude > 1e-5f ? this / magnitude : zero);
		}

		public static float Distance (Vector3 a, Vector3 b) { return N.Vector3.Distance (a, b); }
		public static Vector3 Cross (Vector3 lhs, Vector3 rhs) { return N.Vector3.Cross (lhs, rhs); }

		public static Vector3 ClampMagnitude (Vector3 vector, float maxLength) {
			return (vector.sqrMagnitude > maxLength * maxLength ? vector / vector.magnitude * maxLength : vector);
		}

		/** the angle in degrees between two vectors; 0 where either is zero */
		public static float Angle (Vector3 from, Vector3 to) {
			float lengths = (float)Math.Sqrt (from.sqrMagnitude * to.sqrMagnitude);
			if (lengths < 1e-15f) {
				return 0;
			}
			return (float)(Math.Acos (Math.Clamp (N.Vector3.Dot (from, to) / lengths, -1, 1)) * 180 / Math.PI);
		}

		/** critically damped easing toward the target over about smoothTime seconds (Time.deltaTime a call) */
		public static Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
			// Unlike Unity's SmoothDamp, which takes a maximum speed and keeps the value from
			// passing the target, this one has neither.
			float omega = 2 / Math.Max (0.0001f, smoothTime);
			float x = omega * Time.deltaTime;
			float exp = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = current - target;
			Vector3 temp = (currentVelocity + change * omega) * Time.deltaTime;
			currentVelocity = (currentVelocity - temp * omega) * exp;
			return target + (change + temp) * exp;
		}

		public override string ToString () { return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static implicit operator N.Quaternion (Quaternion q) { return new N.Quaternion (q.x, q.y, q.z, q.w); }
		public static implicit operator Quaternion (N.Quaternion q) { return new Quaternion (q.X, q.Y, q.Z, q.W); }

		public static Quaternion operator * (Quaternion lhs, Quaternion rhs) { return (N.Quaternion)lhs * (N.Quaternion)rhs; }
		public static Vector3 operator * (Quaternion rotation, Vector3 point) { return N.Vector3.Transform (point, rotation); }

		public static Quaternion Inverse (Quaternion rotation) { return N.Quaternion.Inverse (rotation); }

		/** rotates z degrees around z, then x around x, then y around y */
		public static Quaternion Euler (float x, float y, float z) {
			float radians = (float)(Math.PI / 180);
			return N.Quaternion.CreateFromYawPitchRoll (y * radians, x * radians, z * radians);
		}

		public Vector3 eulerAngles {
			get {
				Vector3 forward = this * Vector3.forward;
				Vector3 right = this * new Vector3 (1, 0, 0);
				Vector3 up = this * Vector3.up;
				return new Vector3 (degrees (Math.Asin (Math.Clamp (-forward.y, -1, 1))),
					degrees (Math.Atan2 (forward.x, forward.z)), degrees (Math.Atan2 (right.y, up.y)));
			}
		}

		private static float degrees (double radians) {
			return (float)((radians * 180 / Math.PI % 360 + 360) % 360);
		}

		public static Quaternion LookRotation (Vector3 forward) {
			// A zero forward gives a NaN angle here, where Unity logs a message and returns the
			// identity rotation.
			return Euler (degrees (-Math.Asin (forward.y / forward.magnitude)), degrees (Math.Atan2 (forward.x, forward.z)), 0);
		}

		public static Quaternion FromToRotation (Vector3 fromDirection, Vector3 toDirection) {
			float w = (float)Math.Sqrt (fromDirection.sqrMagnitude * toDirection.sqrMagnitude) + N.Vector3.Dot (fromDirection, toDirection);
			return N.Quaternion.Normalize (new N.Quaternion (Vector3.Cross (fromDirection, toDirection), w));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			return N.Quaternion.Slerp (a, b, Math.Clamp (t, 0, 1));
		}
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;

		public static float Abs (float f) { return Math.Abs (f); }
	}

	public struct Color {
		public float r, g, b, a;

		public static Color red { get { return new Color { r = 1, a = 1 }; } }
	}
}
