// Unity engine stand-in: the coroutine and Invoke scheduler that the frame loop drives.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class CoroutineScheduler
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float At;
			public float Rate;
			public int Frame;
			public bool Removed;
		}

		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static long s_Tick;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: the routine is null.");
				return null;
			}
			GameObject go = owner.m_GameObject;
			if (owner.m_Destroyed || !go.IsLive || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + go.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
			s_Coroutines.Add(c);
			if (owner.m_Routines == null) owner.m_Routines = new List<Coroutine>();
			owner.m_Routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			if (c.m_Done) return;
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogException(e, c.m_Owner);
				Finish(c);
				return;
			}
			if (c.m_Done) return;
			if (!more)
			{
				Finish(c);
				return;
			}
			object y = c.m_Routine.Current;
			c.m_YieldFrame = Time.frameCount;
			c.m_YieldTick = s_Tick;
			c.m_Wait = y;
			if (y is WaitForSeconds w) c.m_ResumeTime = Time.time + w.m_Seconds;
			else if (y is IEnumerator e && !(y is CustomYieldInstruction))
			{
				Coroutine child = Start(c.m_Owner, e);
				WaitFor(c, child);
			}
			else if (y is Coroutine cc) WaitFor(c, cc);
		}

		static void WaitFor(Coroutine c, Coroutine child)
		{
			if (child == null || child.m_Done) c.m_Wait = null;
			else
			{
				c.m_Wait = child;
				child.m_Waiters.Add(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			if (c.m_Owner.m_Routines != null) c.m_Owner.m_Routines.Remove(c);
			Coroutine[] waiters = c.m_Waiters.ToArray();
			c.m_Waiters.Clear();
			foreach (Coroutine w in waiters)
				if (!w.m_Done && w.m_Wait == c) Advance(w);
		}

		static void Kill(Coroutine c)
		{
			c.m_Done = true;
			foreach (Coroutine w in c.m_Waiters)
				if (w.m_Wait == c) { w.m_Wait = null; w.m_YieldFrame = Time.frameCount; }
			c.m_Waiters.Clear();
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine == null || routine.m_Owner != owner) return;
			Kill(routine);
			owner.m_Routines.Remove(routine);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			if (owner.m_Routines == null || owner.m_Routines.Count == 0) return;
			foreach (Coroutine c in owner.m_Routines.ToArray()) Kill(c);
			owner.m_Routines.Clear();
		}

		static bool Ready(Coroutine c)
		{
			object w = c.m_Wait;
			if (w is WaitForEndOfFrame || w is Coroutine) return false;
			if (Time.frameCount <= c.m_YieldFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.m_ResumeTime;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}

		// after Update: coroutines waiting on null, seconds, a condition or an operation
		internal static void RunCoroutines()
		{
			s_Tick++;
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				bool ready;
				try { ready = Ready(c); }
				catch (Exception e)
				{
					Debug.LogException(e, c.m_Owner);
					Finish(c);
					continue;
				}
				if (ready) Advance(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void RunEndOfFrame()
		{
			s_Tick++;
			long tick = s_Tick;
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && c.m_Wait is WaitForEndOfFrame && c.m_YieldTick < tick) Advance(c);
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = methodName, At = Time.time + time, Rate = repeatRate, Frame = Time.frameCount });
		}

		internal static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Removed) continue;
				if (e.Owner.m_Destroyed) { e.Removed = true; continue; }
				if (Time.frameCount <= e.Frame || Time.time < e.At) continue;
				if (e.Rate >= 0f)
				{
					e.At = e.Rate > 0f ? e.At + e.Rate : Time.time;
					e.Frame = Time.frameCount;
				}
				else e.Removed = true;
				object r = EngineCore.CallByName(e.Owner, e.Method, null);
				if (r is IEnumerator en) e.Owner.StartCoroutine(en);
			}
			s_Invokes.RemoveAll(e => e.Removed);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in s_Invokes)
				if (e.Owner == owner && (methodName == null || e.Method == methodName)) e.Removed = true;
		}

		internal static void Reset()
		{
			foreach (Coroutine c in s_Coroutines) c.m_Done = true;
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Tick = 0;
		}
	}
}
