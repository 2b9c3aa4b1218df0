// Engine stand-in: the game's art is not here, so loading an asset gives a blank placeholder.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load<GameObject>(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			string n = path.Substring(path.LastIndexOf('/') + 1);
			if (typeof(T) == typeof(GameObject))
			{
				GameObject prefab = new GameObject(n);
				GameObject.All.Remove(prefab);
				return prefab as T;
			}
			T asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = n;
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
