// NGUI stand-in: a callback in a widget's event list, set in code or, as a prefab does, by target and method name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback callback;

	public MonoBehaviour target;

	public string methodName;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		if (callback != null)
		{
			callback();
		}
		else if (target != null)
		{
			target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[0], null).Invoke(target, null);
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list != null)
		{
			// A null entry in the list throws here, whereas NGUI skips null entries.
			foreach (EventDelegate del in list.ToArray())
			{
				del.Execute();
			}
		}
	}

	/// <summary>
	/// A null list throws here, whereas NGUI logs a warning and returns null.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate found = list.Find(d => d.callback != null && d.callback.Equals(callback));
		if (found == null)
		{
			found = new EventDelegate(callback);
			list.Add(found);
		}
		return found;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return list != null && list.RemoveAll(d => d.callback != null && d.callback.Equals(callback)) > 0;
	}
}
