// Engine stand-in: a component that can be switched on and off, and whose lifecycle methods the engine calls by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private bool isEnabled = true;
		internal bool awoken;
		internal bool started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled)
				{
					return;
				}
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy)
				{
					Call(value ? "OnEnable" : "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;

		internal void Awaken()
		{
			if (!awoken)
			{
				awoken = true;
				Call("Awake");
			}
		}

		internal static MethodInfo Find(Type type, string methodName)
		{
			if (!methods.TryGetValue((type, methodName), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (mi.Name == methodName && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod)
						{
							m = mi;
							break;
						}
					}
				}
				methods[(type, methodName)] = m;
			}
			return m;
		}

		/// <summary>Calls a method by name as the engine does, with its one argument if it takes one.</summary>
		internal bool Call(string methodName, object value = null, bool message = false)
		{
			MethodInfo m = Find(GetType(), methodName);
			if (m == null)
			{
				return false;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			object result;
			try
			{
				result = m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return true;
			}
			if (result is IEnumerator routine && this is MonoBehaviour mb)
			{
				mb.StartCoroutine(routine);
			}
			return true;
		}

		internal override void DestroyNow()
		{
			if (!destroyed && awoken)
			{
				if (isEnabled && gameObject.activeInHierarchy)
				{
					Call("OnDisable");
				}
				Call("OnDestroy");
			}
			base.DestroyNow();
		}

		internal override Component CloneComponent()
		{
			Behaviour b = (Behaviour)base.CloneComponent();
			b.awoken = false;
			b.started = false;
			return b;
		}
	}
}
