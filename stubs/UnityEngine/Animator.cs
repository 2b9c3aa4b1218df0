// Engine stand-in: the animator: parameters, layers with their current states, the look-at goal and the IK pass.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		private readonly List<Layer> layers = new List<Layer>();

		private class Layer
		{
			public float weight;
			public string state;
			public float left;
		}

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>The look-at goal last given, for the host to show.</summary>
		public float lookAtWeight { get; private set; }

		public Vector3 lookAtPosition { get; private set; }

		/// <summary>Parameters by name, for the host to show.</summary>
		public IReadOnlyDictionary<string, object> Values => parameters;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name)
				{
					h = (h ^ c) * 16777619;
				}
				return h;
			}
		}

		private Layer At(int layer)
		{
			while (layers.Count <= layer)
			{
				layers.Add(new Layer { weight = layers.Count == 0 ? 1f : 0f });
			}
			return layers[layer];
		}

		public int layerCount => layers.Count;

		/// <summary>States start at once here, so no layer is ever between two.</summary>
		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			At(layerIndex).weight = weight;
		}

		public float GetLayerWeight(int layerIndex)
		{
			return At(layerIndex).weight;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			string s = At(layerIndex).state;
			int hash = s == null ? 0 : StringToHash(s);
			return new AnimatorStateInfo { nameHash = hash, fullPathHash = hash };
		}

		/// <summary>The full name ("Layer.State") of the state a layer plays, or null, for the host to show.</summary>
		public string GetCurrentStateName(int layerIndex)
		{
			return At(layerIndex).state;
		}

		private T Get<T>(string name)
		{
			return parameters.TryGetValue(name, out object v) && v is T t ? t : default(T);
		}

		public void SetInteger(string name, int value) => parameters[name] = value;

		public int GetInteger(string name) => Get<int>(name);

		public void SetBool(string name, bool value) => parameters[name] = value;

		public bool GetBool(string name) => Get<bool>(name);

		public void SetFloat(string name, float value) => parameters[name] = value;

		public float GetFloat(string name) => Get<float>(name);

		/// <summary>A trigger is a bool that stays set (no state of the stand-in's controller consumes one).</summary>
		public void SetTrigger(string name) => parameters[name] = true;

		public void SetLookAtWeight(float weight)
		{
			lookAtWeight = weight;
		}

		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight)
		{
			lookAtWeight = weight;
		}

		public void SetLookAtPosition(Vector3 lookAtPosition)
		{
			this.lookAtPosition = lookAtPosition;
		}

		/// <summary>The engine's animation pass, between Update and LateUpdate: states end and start, then the IK pass.</summary>
		internal static void UpdateAll()
		{
			foreach (Animator a in FindObjectsOfType<Animator>())
			{
				if (a.enabled && a.runtimeAnimatorController != null)
				{
					a.Evaluate(Time.deltaTime);
				}
			}
		}

		private void Evaluate(float dt)
		{
			foreach (Layer l in layers)
			{
				if (l.state != null && (l.left -= dt) <= 0f)
				{
					l.state = null;
				}
			}
			foreach (RuntimeAnimatorController.State s in runtimeAnimatorController.states)
			{
				Layer l = At(s.layer);
				if (l.state == null && s.when(this))
				{
					l.state = s.name;
					l.left = s.length;
				}
			}
			SendMessage("OnAnimatorIK", 0, SendMessageOptions.DontRequireReceiver);
		}
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
		public int fullPathHash;
	}
}
