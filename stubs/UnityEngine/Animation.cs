// Unity engine stand-in: Animator and Animation hold parameters and states; a clip plays in no time (EngineHost.AnimationPlayed reports each play, and each change of an integer parameter as "name=value").
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public bool legacy { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool empty { get { return true; } }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal int m_Hash;

		public int shortNameHash { get { return m_Hash; } }
		public int fullPathHash { get { return m_Hash; } }
		public int nameHash { get { return m_Hash; } }
		public int tagHash { get { return 0; } }
		public float normalizedTime { get { return 1f; } }
		public float length { get { return 0f; } }
		public float speed { get { return 1f; } }
		public float speedMultiplier { get { return 1f; } }
		public bool loop { get { return false; } }

		public bool IsName(string name) { return name == m_Name || name != null && m_Name != null && name.EndsWith("." + m_Name); }
		public bool IsTag(string tag) { return false; }
	}

	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		CullUpdateTransforms = 1,
		CullCompletely = 2
	}

	public enum AnimatorUpdateMode
	{
		Normal = 0,
		AnimatePhysics = 1,
		UnscaledTime = 2
	}

	public sealed class Animator : Behaviour
	{
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();
		string m_State = "";

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return false; } }
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public int layerCount { get { return 1; } }

		// the state last played, for tests and the host
		public string CurrentStateName { get { return m_State; } }

		public static int StringToHash(string name)
		{
			int h = name == null ? 0 : name.GetHashCode();
			s_Names[h] = name;
			return h;
		}

		static string NameOf(int id)
		{
			string n;
			return s_Names.TryGetValue(id, out n) ? n : id.ToString();
		}

		T Get<T>(string name)
		{
			object v;
			return m_Params.TryGetValue(name, out v) && v is T ? (T)v : default(T);
		}

		public void SetTrigger(string name)
		{
			m_Triggers.Add(name);
			EngineHost.RaiseAnimationPlayed(this, name);
		}

		public void SetTrigger(int id) { SetTrigger(NameOf(id)); }
		public void ResetTrigger(string name) { m_Triggers.Remove(name); }
		public void ResetTrigger(int id) { ResetTrigger(NameOf(id)); }
		public bool IsTriggerSet(string name) { return m_Triggers.Contains(name); }

		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public void SetBool(int id, bool value) { SetBool(NameOf(id), value); }
		public bool GetBool(string name) { return m_Triggers.Contains(name) || Get<bool>(name); }
		public bool GetBool(int id) { return GetBool(NameOf(id)); }
		public void SetInteger(string name, int value)
		{
			bool changed = !m_Params.ContainsKey(name) || GetInteger(name) != value;
			m_Params[name] = value;
			// the state that the new value leads to starts playing, reported as "name=value"
			if (changed) EngineHost.RaiseAnimationPlayed(this, name + "=" + value);
		}
		public void SetInteger(int id, int value) { SetInteger(NameOf(id), value); }
		public int GetInteger(string name) { return Get<int>(name); }
		public int GetInteger(int id) { return GetInteger(NameOf(id)); }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_Params[name] = value; }
		public void SetFloat(int id, float value) { SetFloat(NameOf(id), value); }
		public float GetFloat(string name) { return Get<float>(name); }
		public float GetFloat(int id) { return GetFloat(NameOf(id)); }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			m_State = stateName;
			EngineHost.RaiseAnimationPlayed(this, stateName);
		}

		public void Play(int stateNameHash) { Play(NameOf(stateNameHash)); }
		public void Play(int stateNameHash, int layer) { Play(NameOf(stateNameHash)); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Play(NameOf(stateNameHash)); }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_Name = m_State, m_Hash = StringToHash(m_State) };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = "" }; }
		public bool IsInTransition(int layerIndex) { return false; }
		public bool HasState(int layerIndex, int stateID) { return true; }
		public int GetLayerIndex(string layerName) { return 0; }
		public float GetLayerWeight(int layerIndex) { return 1f; }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public void Rebind() { m_Params.Clear(); m_Triggers.Clear(); m_State = ""; }
		public void Update(float deltaTime) { }
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1f;
		public float normalizedSpeed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;

		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if (value != null && State(value.name) == null) m_States.Add(new AnimationState(value.name, value));
			}
		}

		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public bool isPlaying { get { return false; } }

		AnimationState State(string name)
		{
			foreach (AnimationState s in m_States)
				if (s.name == name) return s;
			return null;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = State(name);
				if (s == null)
				{
					s = new AnimationState(name, null);
					m_States.Add(s);
				}
				return s;
			}
		}

		public bool Play() { return Play(m_Clip != null ? m_Clip.name : ""); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			s.normalizedTime = 1f;
			s.time = s.length;
			EngineHost.RaiseAnimationPlayed(this, animation);
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public bool IsPlaying(string name) { return false; }
		public void Stop() { }
		public void Stop(string name) { }
		public void Rewind() { foreach (AnimationState s in m_States) { s.time = 0f; s.normalizedTime = 0f; } }
		public void Rewind(string name) { AnimationState s = this[name]; s.time = 0f; s.normalizedTime = 0f; }
		public void Sample() { }
		public void Blend(string animation) { }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = State(newName);
			if (s != null) m_States.Remove(s);
			m_States.Add(new AnimationState(newName, clip));
		}

		public void RemoveClip(string clipName) { AnimationState s = State(clipName); if (s != null) m_States.Remove(s); }
		public AnimationClip GetClip(string name) { AnimationState s = State(name); return s == null ? null : s.clip; }
		public int GetClipCount() { return m_States.Count; }

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}
}
