// Engine stand-in: the base of every engine object, with the engine's null test for destroyed ones.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int nextId = 1;
		private readonly int instanceId = nextId++;
		internal bool destroyed;

		public virtual string name { get; set; }

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
			{
				EngineLoop.ScheduleDestroy(obj, Time.time + t);
			}
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
			{
				return go.Clone(null);
			}
			if (original is Component c)
			{
				GameObject copy = c.gameObject.Clone(null);
				return copy.GetComponent(c.GetType());
			}
			// MemberwiseClone is shallow and keeps the instance id, so a cloned Material shares
			// its tag and float tables and its hash code with the original; Unity gives the copy
			// its own data and id.
			Object o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return o;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return o;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>The scene's root objects, in the order they were made.</summary>
		public static Transform[] FindRoots()
		{
			return GameObject.All.FindAll(go => go.transform.parent == null).ConvertAll(go => go.transform).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		/// <summary>Every active object's component of the type, as an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in GameObject.All)
			{
				if (go.activeInHierarchy)
				{
					// Only components are searched, so asking for GameObject gives an empty array,
					// while Unity returns the active GameObjects.
					foreach (Component c in go.GetComponents<Component>())
					{
						if (type.IsInstanceOfType(c))
						{
							list.Add(c);
						}
					}
				}
			}
			Object[] array = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(array);
			return array;
		}

		public override string ToString()
		{
			return name;
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}
	}
}
