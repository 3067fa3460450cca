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

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_Until;

		public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting { get { return m_Predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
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

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine) { return CoroutineScheduler.Start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = EngineCore.CallByName(this, methodName, value);
			IEnumerator e = r as IEnumerator;
			if (e == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return CoroutineScheduler.Start(this, e, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(Coroutine routine) { CoroutineScheduler.Stop(this, routine); }

		public void StopCoroutine(IEnumerator routine) { CoroutineScheduler.Stop(this, routine); }

		public void StopCoroutine(string methodName) { CoroutineScheduler.Stop(this, methodName); }

		public void StopAllCoroutines() { CoroutineScheduler.StopAll(this); }

		public void Invoke(string methodName, float time) { CoroutineScheduler.Invoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { CoroutineScheduler.Invoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { CoroutineScheduler.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { CoroutineScheduler.CancelInvoke(this, methodName); }

		public bool IsInvoking() { return CoroutineScheduler.IsInvoking(this, null); }

		public bool IsInvoking(string methodName) { return CoroutineScheduler.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
