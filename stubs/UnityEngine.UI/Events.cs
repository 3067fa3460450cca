// Unity engine stand-in: UnityEngine.Events (UnityAction and UnityEvent, plain and with one argument, with runtime listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners only; a copied event starts with none, as in Unity.
		[NonSerialized] List<Delegate> calls;

		List<Delegate> Calls { get { return calls ?? (calls = new List<Delegate>()); } }

		internal void Add(Delegate call) { Calls.Add(call); }

		internal Delegate[] Snapshot() { return Calls.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in Snapshot())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in Snapshot())
				call(arg0);
		}
	}
}
