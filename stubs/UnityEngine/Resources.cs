// Unity engine stand-in: Resources (TextAssets and ScriptableObject JSON from the output's Resources/ folder; prefabs and art as blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		internal static void ResetCache() { s_Placeholders.Clear(); }

		// the file at path with any extension (or none)
		static string FindFile(string path)
		{
			// a null path finds nothing, as in Unity
			if (path == null) return null;
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			if (File.Exists(full)) return full;
			string nameOnly = Path.GetFileName(full);
			foreach (string f in Directory.GetFiles(dir, nameOnly + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == nameOnly && !f.EndsWith(".meta")) return f;
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string file = FindFile(path);
			if (type == typeof(TextAsset) || type == typeof(Object) && file != null)
				return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			if (typeof(ScriptableObject).IsAssignableFrom(type))
				return file == null ? null : LoadScriptable(file, type, path);
			// Loading a GameObject or a component, or a plain load that finds no file, gives a
			// blank GameObject cached per path, or the asked component on it; Unity returns null
			// when no asset is at the path.
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				return Prefab(path, type);
			if (type.IsAbstract) return null;
			string key = type.FullName + ":" + path;
			Object o;
			if (!s_Placeholders.TryGetValue(key, out o) || o == null)
				s_Placeholders[key] = o = EngineCore.CreateAsset(type, Path.GetFileName(path));
			return o;
		}

		static Object LoadScriptable(string file, Type type, string path)
		{
			ScriptableObject so = ScriptableObject.CreateBlank(type);
			JsonConvert.PopulateObject(File.ReadAllText(file), so, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
			so.name = Path.GetFileName(path);
			EngineCore.CallAssetMessage(so, "Awake");
			EngineCore.CallAssetMessage(so, "OnEnable");
			return so;
		}

		// a blank prefab asset (in no scene) carrying the asked component
		static Object Prefab(string path, Type type)
		{
			string key = "prefab:" + path;
			Object o;
			GameObject go;
			if (s_Placeholders.TryGetValue(key, out o) && o != null) go = (GameObject)o;
			else
			{
				EngineCore.s_AssetDepth++;
				try { go = new GameObject(Path.GetFileName(path)); }
				finally { EngineCore.s_AssetDepth--; }
				s_Placeholders[key] = go;
			}
			if (type == typeof(GameObject) || type == typeof(Object)) return go;
			return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> list = new List<Object>();
			string dir = Path.Combine(Root, path);
			bool textLike = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance);
			if (!textLike || !Directory.Exists(dir)) return list.ToArray();
			List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (f.EndsWith(".meta")) continue;
				string rel = Path.GetRelativePath(Root, f);
				string noExt = Path.Combine(Path.GetDirectoryName(rel), Path.GetFileNameWithoutExtension(rel)).Replace('\\', '/');
				Object o = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)
					? new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }
					: Load(noExt, systemTypeInstance);
				if (o != null) list.Add(o);
			}
			return list.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// This completes at once and frees nothing, unlike Unity, which unloads assets that
			// nothing references.
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}
}
