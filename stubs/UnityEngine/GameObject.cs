// Engine stand-in: a scene object with its transform, its components, and the engine's messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			All.Add(this);
			transform = new Transform();
			Attach(transform);
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		public Transform transform { get; private set; }

		public GameObject gameObject => this;

		/// <summary>
		/// Any string is kept as a tag here, while Unity throws when a tag that is not defined in
		/// the project is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is kept here, while Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf => active;

		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == active)
			{
				return;
			}
			if (value)
			{
				bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
				active = true;
				if (parentActive)
				{
					Activated();
				}
			}
			else
			{
				if (activeInHierarchy)
				{
					Deactivated();
				}
				active = false;
			}
		}

		private void Activated()
		{
			foreach (Component c in components.ToArray())
			{
				if (c is Behaviour b)
				{
					b.Awaken();
					if (b.enabled)
					{
						b.Call("OnEnable");
					}
				}
			}
			foreach (Transform child in transform.Children)
			{
				if (child.gameObject.active)
				{
					child.gameObject.Activated();
				}
			}
		}

		private void Deactivated()
		{
			foreach (Transform child in transform.Children)
			{
				if (child.gameObject.active)
				{
					child.gameObject.Deactivated();
				}
			}
			foreach (Component c in components.ToArray())
			{
				if (c is Behaviour b && b.enabled && b.awoken)
				{
					b.Call("OnDisable");
				}
			}
		}

		private void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			// Any component type is attached here, including a second Transform, which Unity
			// refuses to add.
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour b && activeInHierarchy)
			{
				b.Awaken();
				if (b.enabled && !b.destroyed)
				{
					b.Call("OnEnable");
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		private void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform.Children)
			{
				child.gameObject.Collect(list, includeInactive);
			}
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in All)
			{
				if (go.name == path[0] && go.activeInHierarchy && (name.StartsWith("/") ? go.transform.parent == null : true))
				{
					if (path.Length == 1)
					{
						return go;
					}
					Transform t = go.transform.Find(path[1]);
					if (t != null && t.gameObject.activeInHierarchy)
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		/// <summary>Calls the method on each script of this object, if it is active, as the engine's messages do; true if one had it.</summary>
		private bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (activeInHierarchy && c is Behaviour b && !c.destroyed)
				{
					received |= b.Call(methodName, value, true);
				}
			}
			return received;
		}

		private void Require(bool received, string methodName, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Require(Deliver(methodName, value), methodName, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				received |= t.gameObject.Deliver(methodName, value);
			}
			Require(received, methodName, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Require(Broadcast(methodName, value), methodName, options);
		}

		private bool Broadcast(string methodName, object value)
		{
			bool received = Deliver(methodName, value);
			foreach (Transform child in transform.Children.ToArray())
			{
				received |= child.gameObject.Broadcast(methodName, value);
			}
			return received;
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name + (parent == null ? "(Clone)" : ""));
			copy.active = active;
			copy.tag = tag;
			copy.layer = layer;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component c in components)
			{
				if (!(c is Transform))
				{
					Component cc = c.CloneComponent();
					copy.Attach(cc);
				}
			}
			foreach (Transform child in transform.Children)
			{
				child.gameObject.Clone(copy.transform);
			}
			if (parent == null && copy.activeInHierarchy)
			{
				copy.Activated();
			}
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			if (activeInHierarchy)
			{
				Deactivated();
			}
			base.DestroyNow();
			foreach (Transform child in transform.Children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			foreach (Component c in components.ToArray())
			{
				c.DestroyNow();
			}
			transform.SetParent(null);
			All.Remove(this);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
