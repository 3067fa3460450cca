// Unity engine stand-in: MonoBehaviour (coroutines, Invoke) and the yield instructions; the engine calls its messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal int m_YieldFrame;
		internal long m_YieldTick;
		internal object m_Wait;
		internal float m_ResumeTime;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine() { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_On;
		internal bool m_Started;
		internal List<Coroutine> m_Routines;

		public Coroutine StartCoroutine(IEnumerator routine) { return CoroutineScheduler.Start(this, routine); }

		public void StopCoroutine(Coroutine routine) { CoroutineScheduler.Stop(this, routine); }

		public void StopAllCoroutines() { CoroutineScheduler.StopAll(this); }

		public void Invoke(string methodName, float time) { CoroutineScheduler.Invoke(this, methodName, time, -1f); }

		public void CancelInvoke() { CoroutineScheduler.CancelInvoke(this, null); }
	}
}
