// Unity engine stand-in: Animator and Animation hold parameters and states; a clip plays in no time (EngineHost.AnimationPlayed reports each play, and each change of an integer parameter as "name=value").
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();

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

		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public void SetInteger(string name, int value)
		{
			bool changed = !m_Params.ContainsKey(name) || GetInteger(name) != value;
			m_Params[name] = value;
			// the state that the new value leads to starts playing, reported as "name=value"
			if (changed) EngineHost.RaiseAnimationPlayed(this, name + "=" + value);
		}
		public int GetInteger(string name) { return Get<int>(name); }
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
		public float normalizedTime { get; set; }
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
				// An unknown name creates and keeps a state with no clip; Unity's indexer returns
				// null.
				AnimationState s = State(name);
				if (s == null)
				{
					s = new AnimationState(name, null);
					m_States.Add(s);
				}
				return s;
			}
		}

		public bool Play(string animation)
		{
			// Play always returns true and finishes the state at once (normalizedTime 1); Unity
			// returns false when no clip has that name.
			AnimationState s = this[animation];
			s.normalizedTime = 1f;
			EngineHost.RaiseAnimationPlayed(this, animation);
			return true;
		}

		public void Stop() { }
		public void Sample() { }

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
	}
}
