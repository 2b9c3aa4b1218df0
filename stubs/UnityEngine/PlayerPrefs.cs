// Engine stand-in: small player settings kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int i = line.IndexOf('=');
							if (i > 0)
							{
								values[line.Substring(0, i)] = line.Substring(i + 1);
							}
						}
					}
				}
				return values;
			}
		}

		internal static void Reload()
		{
			values = null;
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void SetString(string key, string value) => Values[key] = value;

		public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

		public static void SetFloat(string key, float value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;

		/// <summary>
		/// Values are kept untyped, so a number saved with SetString is read back by GetInt here,
		/// while Unity keeps each key's type and gives the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;

		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values)
			{
				lines.Add(kv.Key + "=" + kv.Value);
			}
			File.WriteAllLines(FilePath, lines);
		}
	}
}
