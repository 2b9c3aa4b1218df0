// Engine stand-in: the animator controller asset, reduced to the states a layer plays and the parameter test that starts each.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		internal readonly List<State> states = new List<State>();

		internal class State
		{
			public int layer;
			public string name;
			public float length;
			public Func<Animator, bool> when;
		}

		/// <summary>Adds a state that a layer with no state playing starts when `when` holds, and plays for `length` seconds.</summary>
		public RuntimeAnimatorController AddState(int layer, string name, float length, Func<Animator, bool> when)
		{
			states.Add(new State { layer = layer, name = name, length = length, when = when });
			return this;
		}
	}
}
