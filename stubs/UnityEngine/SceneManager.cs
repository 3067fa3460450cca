// Unity engine stand-in: scenes (UnityEngine.SceneManagement) built by builders that the host registers, and AsyncOperation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal sealed class SceneData
	{
		public string name;
		public int buildIndex;
		public int handle;
		public bool isLoaded;
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float m_Progress;
		internal bool m_Done;

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public bool allowSceneActivation { get; set; } = true;

		internal void Complete()
		{
			m_Progress = 1f;
			m_Done = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal readonly SceneData m_Data;

		internal Scene(SceneData data) { m_Data = data; }

		public string name { get { return m_Data == null ? null : m_Data.name; } }
		/// <summary>
		/// The path is always made under Assets/Scenes from the scene's name, not the scene's real
		/// asset path as in Unity.
		/// </summary>
		public string path { get { return m_Data == null ? "" : "Assets/Scenes/" + m_Data.name + ".unity"; } }
		public int handle { get { return m_Data == null ? 0 : m_Data.handle; } }

		public bool IsValid() { return m_Data != null; }

		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Data == m_Data; }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		sealed class Load
		{
			public string Name;
			public LoadSceneMode Mode;
			public AsyncOperation Op;
		}

		static readonly Dictionary<string, Action<Scene>> s_Builders = new Dictionary<string, Action<Scene>>();
		static readonly Dictionary<string, int> s_BuildIndex = new Dictionary<string, int>();
		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static readonly List<Load> s_SyncLoads = new List<Load>();
		static readonly List<Load> s_AsyncLoads = new List<Load>();
		static SceneData s_Active, s_Building, s_DontDestroy;
		static int s_Handles;

		internal static SceneData DontDestroyScene
		{
			get { return s_DontDestroy ?? (s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, handle = ++s_Handles, isLoaded = true }); }
		}

		internal static SceneData SceneForNewObject()
		{
			if (s_Building != null) return s_Building;
			if (s_Active == null)
			{
				s_Active = new SceneData { name = "Untitled", buildIndex = -1, handle = ++s_Handles, isLoaded = true };
				s_Loaded.Add(s_Active);
			}
			return s_Active;
		}

		internal static void Register(string name, Action<Scene> build) { s_Builders[name] = build; }

		public static Scene GetActiveScene() { return new Scene(s_Active); }

		static void SetActive(SceneData sd)
		{
			s_Active = sd;
		}

		public static Scene GetSceneAt(int index)
		{
			if (index < 0 || index >= s_Loaded.Count) throw new ArgumentException("Invalid scene index " + index);
			return new Scene(s_Loaded[index]);
		}

		static bool Known(string sceneName)
		{
			if (sceneName != null && s_Builders.ContainsKey(sceneName)) return true;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
			return false;
		}

		// called during a frame (by the game), the load completes at the start of the next frame, as in
		// Unity; called between frames (by the host or a test), it completes at once
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!Known(sceneName)) return;
			if (EngineHost.s_InFrame || s_Building != null) s_SyncLoads.Add(new Load { Name = sceneName, Mode = mode });
			else Build(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Known(sceneName)) return null;
			Load l = new Load { Name = sceneName, Mode = mode, Op = new AsyncOperation() };
			s_AsyncLoads.Add(l);
			return l.Op;
		}

		static SceneData Find(string name)
		{
			foreach (SceneData sd in s_Loaded)
				if (sd.name == name) return sd;
			return null;
		}

		public static bool UnloadScene(string sceneName) { return Unload(Find(sceneName)); }

		static bool Unload(SceneData sd)
		{
			if (sd == null || !s_Loaded.Contains(sd)) return false;
			if (s_Loaded.Count == 1)
			{
				Debug.LogError("Unloading the last loaded scene " + new Scene(sd).path + "(build index: " + sd.buildIndex + "), is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene.");
				return false;
			}
			DestroyObjectsOf(sd);
			s_Loaded.Remove(sd);
			sd.isLoaded = false;
			if (s_Active == sd) SetActive(s_Loaded.Count > 0 ? s_Loaded[0] : null);
			return true;
		}

		static void DestroyObjectsOf(SceneData sd)
		{
			foreach (GameObject go in EngineCore.s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene == sd) EngineCore.DestroyNow(go);
		}

		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			if (go == null || scene.m_Data == null || !scene.m_Data.isLoaded)
			{
				Debug.LogError("MoveGameObjectToScene: the scene is not valid or not loaded.");
				return;
			}
			if (go.m_Transform.m_Parent != null)
			{
				Debug.LogError("Gameobject is not a root in a scene");
				return;
			}
			go.m_Scene = scene.m_Data;
		}

		// builds a registered scene: its objects get Awake/OnEnable after the builder returns
		static void Build(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in s_Loaded.ToArray())
				{
					DestroyObjectsOf(old);
					old.isLoaded = false;
					s_Loaded.Remove(old);
				}
				s_Active = null;
			}
			int index;
			if (!s_BuildIndex.TryGetValue(name, out index))
			{
				// Build indices follow the order in which scenes are first built, not the build
				// settings' list as in Unity.
				index = s_BuildIndex.Count;
				s_BuildIndex[name] = index;
			}
			SceneData sd = new SceneData { name = name, buildIndex = index, handle = ++s_Handles };
			s_Loaded.Add(sd);
			int first = EngineCore.s_GameObjects.Count;
			SceneData prev = s_Building;
			s_Building = sd;
			EngineCore.s_Suspend++;
			try { s_Builders[name](new Scene(sd)); }
			catch (Exception e) { Debug.LogException(e); }
			finally
			{
				EngineCore.s_Suspend--;
				s_Building = prev;
			}
			sd.isLoaded = true;
			if (mode == LoadSceneMode.Single || s_Active == null) SetActive(sd);
			if (mode == LoadSceneMode.Single) Time.s_LevelLoadTime = Time.s_Time;
			List<GameObject> created = EngineCore.s_GameObjects.GetRange(first, EngineCore.s_GameObjects.Count - first);
			int starts = EngineCore.s_PendingStart.Count;
			foreach (GameObject go in created)
				if (go.m_Transform.m_Parent == null) WakeChildrenFirst(go);
			// their Start calls keep the scene's order, parents first
			List<MonoBehaviour> woken = EngineCore.s_PendingStart.GetRange(starts, EngineCore.s_PendingStart.Count - starts);
			EngineCore.s_PendingStart.RemoveRange(starts, woken.Count);
			EngineCore.s_PendingStart.AddRange(woken.OrderBy(b => created.IndexOf(b.m_GameObject)));
		}

		// as the player wakes a loaded scene: an object's children before the object, so a view that
		// shows itself from its Awake finds its parts awake and enabled
		static void WakeChildrenFirst(GameObject go)
		{
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) WakeChildrenFirst(child.m_GameObject);
			if (!go.m_Destroyed) EngineCore.RefreshObject(go);
		}

		// once a frame, from the frame loop
		internal static void ProcessLoads()
		{
			while (s_SyncLoads.Count > 0)
			{
				Load l = s_SyncLoads[0];
				s_SyncLoads.RemoveAt(0);
				Build(l.Name, l.Mode);
			}
			if (s_AsyncLoads.Count > 0)
			{
				// every queued load reads in the background; they activate one a frame, in order
				Load head = s_AsyncLoads[0];
				bool ready = head.Op.m_Progress >= 0.9f;
				// Progress is simulated, 0.45 a frame up to 0.9, with no real reading, where Unity
				// reports actual loading progress.
				foreach (Load l in s_AsyncLoads) l.Op.m_Progress = Math.Min(0.9f, l.Op.m_Progress + 0.45f);
				if (ready && head.Op.allowSceneActivation)
				{
					s_AsyncLoads.RemoveAt(0);
					Build(head.Name, head.Mode);
					head.Op.Complete();
				}
			}
		}

		internal static void Reset()
		{
			s_Builders.Clear();
			s_BuildIndex.Clear();
			s_Loaded.Clear();
			s_SyncLoads.Clear();
			s_AsyncLoads.Clear();
			s_Active = s_Building = s_DontDestroy = null;
		}
	}
}
