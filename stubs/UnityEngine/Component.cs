// Engine stand-in: a part attached to a scene object.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		private GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		public Transform transform => owner.transform;

		public override string name
		{
			get { return owner == null ? base.name : owner.name; }
			set { if (owner == null) base.name = value; else owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return owner.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			owner.SendMessage(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessageUpwards(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.BroadcastMessage(methodName, value, options);
		}

		/// <summary>A copy for Instantiate: its own lists, dictionaries and arrays, holding the same items.</summary>
		internal virtual Component CloneComponent()
		{
			// Every field is copied here, private ones too, and references to other objects still
			// point at the originals, while Unity's Instantiate copies serialized fields and
			// remaps references inside the clone.
			Component copy = (Component)MemberwiseClone();
			for (Type t = GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(this);
					if (v is Array a)
					{
						f.SetValue(copy, a.Clone());
					}
					else if (v is ICollection && v.GetType().Namespace == "System.Collections.Generic")
					{
						f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
					}
				}
			}
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			// Destroying a Transform here destroys its whole object, while Unity refuses to
			// destroy a Transform and logs an error.
			if (this is Transform && !owner.destroyed)
			{
				owner.DestroyNow();
				return;
			}
			base.DestroyNow();
			owner.components.Remove(this);
		}
	}
}
