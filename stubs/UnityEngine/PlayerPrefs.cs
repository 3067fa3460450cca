// Unity engine stand-in: PlayerPrefs, kept in a JSON file (playerprefs.json) in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store s_Store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Data
		{
			get
			{
				if (s_Store != null) return s_Store;
				string path = FilePath;
				s_Store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
				if (s_Store == null) s_Store = new Store();
				return s_Store;
			}
		}

		internal static void ResetCache() { s_Store = null; }

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		/// <summary>
		/// Each SetInt, SetString and DeleteKey rewrites the whole JSON file at once in this stub,
		/// whereas Unity keeps changes in memory until Save or quit.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; Save(); }

		public static int GetInt(string key, int defaultValue) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue) { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }

		public static void DeleteKey(string key) { Remove(key); Save(); }

		public static void Save()
		{
			if (s_Store == null) return;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Store, Formatting.Indented));
		}
	}
}
