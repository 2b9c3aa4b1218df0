// Engine stand-in: the base of the game's scripts, with coroutines stepped once a frame.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine, this);
			routines.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Find(GetType(), methodName).Invoke(this, null));
		}

		public void StopCoroutine(Coroutine routine)
		{
			routines.Remove(routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			routines.RemoveAll(c => c.routine == routine);
		}

		public void StopAllCoroutines()
		{
			routines.Clear();
		}

		public void Invoke(string methodName, float time)
		{
			StartCoroutine(InvokeLater(methodName, time));
		}

		private IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Call(methodName);
		}

		internal override Component CloneComponent()
		{
			MonoBehaviour copy = (MonoBehaviour)base.CloneComponent();
			copy.routines.Clear();
			return copy;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly IEnumerator routine;
		private readonly MonoBehaviour owner;
		private float resumeAt;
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
			if (done || steppedFrame == Time.frameCount || Time.time < resumeAt || (routine.Current is Coroutine inner && !inner.done))
			{
				return;
			}
			steppedFrame = Time.frameCount;
			if (!routine.MoveNext())
			{
				done = true;
				owner.routines.Remove(this);
				return;
			}
			if (routine.Current is WaitForSeconds w)
			{
				resumeAt = Time.time + w.seconds;
			}
		}
	}
}
