// Stand-in for Unity's engine (not here): the animator's parameters, its current state and target
// matching. The controller asset that moves between states is not rebuilt: the host plays a state.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum AvatarTarget { Root, LeftHand, RightHand }

	public struct MatchTargetWeightMask {
		public Vector3 positionXYZWeight;
		public float rotationWeight;

		public MatchTargetWeightMask (Vector3 positionXYZWeight, float rotationWeight) {
			this.positionXYZWeight = positionXYZWeight;
			this.rotationWeight = rotationWeight;
		}
	}

	public struct AnimatorStateInfo {
		internal string _name;
		public float normalizedTime;
		public int nameHash;

		public bool IsName (string name) { return name == this._name; }
	}

	/** no skeleton here: every avatar target is matched by moving the animator's transform */
	public class Animator : Component {
		private readonly Dictionary<int, object> _parameters = new Dictionary<int, object> ();
		private AnimatorStateInfo _state = new AnimatorStateInfo { _name = "" };
		private bool _matching;
		private Vector3 _matchFromPosition;
		private Quaternion _matchFromRotation;

		/** FNV-1a: the same name gives the same hash in every run */
		public static int StringToHash (string name) {
			int hash = unchecked ((int)2166136261);
			foreach (char c in name) {
				hash = (hash ^ c) * 16777619;
			}
			return hash;
		}

		public void SetFloat (int id, float value) { this._parameters [id] = value; }

		/** eases toward the value over about dampTime seconds */
		public void SetFloat (int id, float value, float dampTime, float deltaTime) {
			float current = GetFloat (id);
			SetFloat (id, current + (value - current) * deltaTime / (dampTime + deltaTime));
		}

		public float GetFloat (int id) {
			object value;
			return (this._parameters.TryGetValue (id, out value) && value is float ? (float)value : 0);
		}

		public void SetBool (int id, bool value) { this._parameters [id] = value; }

		public bool GetBool (int id) {
			object value;
			return (this._parameters.TryGetValue (id, out value) && value is bool ? (bool)value : false);
		}

		public void SetTrigger (int id) { SetBool (id, true); }
		public void ResetTrigger (int id) { SetBool (id, false); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) { return this._state; }

		public bool IsInTransition (int layerIndex) { return false; }

		/** host side: the animator is in that state at that normalized time */
		public void Play (string stateName, int layer, float normalizedTime) {
			this._state = new AnimatorStateInfo { _name = stateName, nameHash = StringToHash (stateName), normalizedTime = normalizedTime };
			this._matching = false;
		}

		/** moves from where the match began toward the target, by the weights, reaching it at the target time */
		public void MatchTarget (Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart,
			MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime) {
			if (this._state.normalizedTime < startNormalizedTime) {
				return;
			}
			if (!this._matching) {
				this._matching = true;
				this._matchFromPosition = this.transform.position;
				this._matchFromRotation = this.transform.rotation;
			}
			float done = Math.Min (1, (this._state.normalizedTime - startNormalizedTime) / (targetNormalizedTime - startNormalizedTime));
			Vector3 move = matchPosition - this._matchFromPosition;
			Vector3 weight = weightMask.positionXYZWeight;
			this.transform.position = this._matchFromPosition + new Vector3 (move.x * weight.x, move.y * weight.y, move.z * weight.z) * done;
			this.transform.rotation = Quaternion.Slerp (this._matchFromRotation, matchRotation, done * weightMask.rotationWeight);
		}
	}
}
