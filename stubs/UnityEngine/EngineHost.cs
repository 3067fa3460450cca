// Unity engine stand-in: the player's part that the host drives (frame loop, scenes, input, pause/quit).
using System;

namespace UnityEngine
{
	public static class EngineHost
	{
		static float s_FixedAccumulator;
		static bool s_Quitting;
		internal static bool s_InFrame;
		static readonly System.Collections.Generic.List<Action> s_NextFrame = new System.Collections.Generic.List<Action>();

		public static float FrameDelta { get; set; } = 1f / 30f;

		// set once Application.Quit (or Quit) ran
		public static bool QuitRequested { get { return s_Quitting; } }

		public static event Action<Component, string> AnimationPlayed;

		internal static void RaiseAnimationPlayed(Component component, string name)
		{
			Action<Component, string> h = AnimationPlayed;
			if (h == null) return;
			try { h(component, name); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// an outside service's answer that comes on a later frame, as a platform store's does
		internal static void NextFrame(Action action) { s_NextFrame.Add(action); }

		// a UI event (a click) as the EventSystem sends it, inside a frame: a scene that it loads
		// completes at the start of the next frame, as in Unity
		public static void RunUIEvent(Action action)
		{
			bool inFrame = s_InFrame;
			s_InFrame = true;
			try { action(); }
			finally { s_InFrame = inFrame; }
		}

		public static void RegisterScene(string name, Action<SceneManagement.Scene> build) { SceneManagement.SceneManager.Register(name, build); }

		public static void Step(int frames = 1)
		{
			// no frame runs once the player quits
			for (int i = 0; i < frames && !s_Quitting; i++) RunFrame();
		}

		static void RunFrame()
		{
			s_InFrame = true;
			try { RunFrameParts(); }
			finally { s_InFrame = false; }
		}

		static void RunFrameParts()
		{
			float dt = FrameDelta;
			Time.s_FrameCount++;
			Time.s_UnscaledDeltaTime = dt;
			Time.s_UnscaledTime += dt;
			// The realtime clock advances by the fixed FrameDelta each stepped frame in this stub,
			// unlike Unity, where realtimeSinceStartup follows wall-clock time.
			Time.s_Realtime += dt;
			float d = Math.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
			Time.s_DeltaTime = d;
			Time.s_Time += d;

			SceneManagement.SceneManager.ProcessLoads();
			Action[] due = s_NextFrame.ToArray();
			s_NextFrame.Clear();
			foreach (Action action in due)
			{
				try { action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			Input.BeginFrame();
			RunStarts();
			RunFixedUpdates(d);
			Broadcast("Update");
			CoroutineScheduler.RunInvokes();
			CoroutineScheduler.RunCoroutines();
			Broadcast("LateUpdate");
			CoroutineScheduler.RunEndOfFrame();
			EngineCore.ProcessDestroys();
			EngineCore.Compact();
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 8 && EngineCore.s_PendingStart.Count > 0; pass++)
			{
				MonoBehaviour[] list = EngineCore.s_PendingStart.ToArray();
				EngineCore.s_PendingStart.Clear();
				foreach (MonoBehaviour b in list)
				{
					if (b.m_Destroyed || b.m_Started || !b.m_On) continue;
					b.m_Started = true;
					EngineCore.Call(b, "Start");
				}
			}
		}

		static void RunFixedUpdates(float delta)
		{
			s_FixedAccumulator += delta;
			float step = Time.fixedDeltaTime;
			if (step <= 0f) return;
			while (s_FixedAccumulator >= step)
			{
				s_FixedAccumulator -= step;
				Time.s_FixedTime += step;
				Time.s_InFixed = true;
				try { Broadcast("FixedUpdate"); }
				finally { Time.s_InFixed = false; }
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in EngineCore.s_Behaviours.ToArray())
				if (b.m_On && b.m_Started && !b.m_Destroyed) EngineCore.Call(b, message);
		}

		static void SendToLive(string message, object[] args)
		{
			foreach (MonoBehaviour b in EngineCore.s_Behaviours.ToArray())
				if (!b.m_Destroyed && b.m_Awoken && b.m_GameObject.IsLive && b.m_GameObject.activeInHierarchy) EngineCore.Call(b, message, args);
		}

		public static void SetPointer(Vector2 screenPosition, bool pressed) { Input.SetPointer(screenPosition, pressed); }

		public static void SetKey(KeyCode key, bool pressed) { Input.SetKey(key, pressed); }

		public static void SendApplicationPause(bool paused) { SendToLive("OnApplicationPause", new object[] { paused }); }

		public static void Quit()
		{
			if (s_Quitting) return;
			s_Quitting = true;
			SendToLive("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		public static void Reset()
		{
			EngineCore.Reset();
			CoroutineScheduler.Reset();
			SceneManagement.SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.ResetCache();
			Resources.ResetCache();
			s_FixedAccumulator = 0f;
			s_NextFrame.Clear();
			s_Quitting = false;
			FrameDelta = 1f / 30f;
		}
	}
}
