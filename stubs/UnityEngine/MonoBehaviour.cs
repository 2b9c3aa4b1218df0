// Engine stand-in: the base of the game's scripts, with coroutines stepped once a frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine, this);
			routines.Add(c);
			c.Step();
			return c;
		}

		internal override Component CloneComponent()
		{
			MonoBehaviour copy = (MonoBehaviour)base.CloneComponent();
			copy.routines.Clear();
			return copy;
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly IEnumerator routine;
		private readonly MonoBehaviour owner;
		private int steppedFrame = -1;
		internal bool done;

		internal Coroutine(IEnumerator routine, MonoBehaviour owner)
		{
			this.routine = routine;
			this.owner = owner;
		}

		/// <summary>Runs the routine to its next yield, unless what it waits for is not over.</summary>
		internal void Step()
		{
			if (done || steppedFrame == Time.frameCount || (routine.Current is Coroutine inner && !inner.done))
			{
				return;
			}
			steppedFrame = Time.frameCount;
			if (!routine.MoveNext())
			{
				done = true;
				owner.routines.Remove(this);
			}
		}
	}
}
