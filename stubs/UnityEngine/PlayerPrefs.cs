// Stand-in for UnityEngine.PlayerPrefs: ints and strings by key, kept in PlayerPrefs.json under
// Application.persistentDataPath and written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		internal static Store prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
				return prefs;
			}
		}

		static void Set<T>(Dictionary<string, T> values, string key, T value)
		{
			Remove(key);
			values[key] = value;
			// Writes to disk on each change, while Unity keeps changes in memory until
			// PlayerPrefs.Save is called or the application quits.
			Save();
		}

		static T Get<T>(Dictionary<string, T> values, string key, T defaultValue)
		{
			return values.TryGetValue(key, out T value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(Prefs.ints, key, value); }
		public static int GetInt(string key) { return Get(Prefs.ints, key, 0); }
		public static void SetString(string key, string value) { Set(Prefs.strings, key, value); }
		public static string GetString(string key, string defaultValue) { return Get(Prefs.strings, key, defaultValue); }

		public static bool HasKey(string key)
		{
			return Prefs.ints.ContainsKey(key) || Prefs.strings.ContainsKey(key);
		}

		static bool Remove(string key) { return Prefs.ints.Remove(key) | Prefs.strings.Remove(key); }

		public static void DeleteKey(string key)
		{
			if (Remove(key))
				Save();
		}

		static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs)); }
	}
}
