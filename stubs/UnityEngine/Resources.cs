// Engine stand-in: the game's art is not here, so loading an asset gives a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The names of the assets in each Resources folder; the art is not here, so the host lists them.</summary>
		public static readonly Dictionary<string, string[]> Folders = new Dictionary<string, string[]>();

		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>Every asset of the type in the folder, as placeholders; loading again gives the same objects.</summary>
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string[] names = Folders.TryGetValue(path, out string[] n) ? n : new string[0];
			return Array.ConvertAll(names, name =>
			{
				if (!loaded.TryGetValue(path + "/" + name, out Object asset))
				{
					asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
					asset.name = name;
					loaded[path + "/" + name] = asset;
				}
				return asset;
			});
		}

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

		internal static void Unload()
		{
			loaded.Clear();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
