// Promises stand-in (the promise type of the SBS SDK): a result that is fulfilled or failed once; the
// callbacks queued with QueueOnMainThread run when it settles (at once if it already has). The engine
// stand-in runs on one thread, so the main thread is the caller's.
using System;
using System.Collections.Generic;

namespace Promises
{
	public class Promise<T>
	{
		public delegate void Fulfilled(T result);
		public delegate void Failed(Exception error);
		public delegate void Progress(float progress);

		private bool _settled;
		private T _result;
		private Exception _error;
		private readonly List<Fulfilled> _onFulfilled = new List<Fulfilled>();
		private readonly List<Failed> _onFailed = new List<Failed>();

		public static Promise<T> Resolved(T result)
		{
			var promise = new Promise<T>();
			promise.Resolve(result);
			return promise;
		}

		public static Promise<T> Rejected(Exception error)
		{
			var promise = new Promise<T>();
			promise.Reject(error);
			return promise;
		}

		public void Resolve(T result)
		{
			if (_settled) return;
			_settled = true;
			_result = result;
			foreach (var callback in _onFulfilled) callback(result);
			Clear();
		}

		public void Reject(Exception error)
		{
			if (_settled) return;
			_settled = true;
			_error = error;
			foreach (var callback in _onFailed) callback(error);
			Clear();
		}

		public void QueueOnMainThread(Fulfilled onFulfilled, Failed onFailed)
		{
			QueueOnMainThread(onFulfilled, onFailed, null);
		}

		public void QueueOnMainThread(Fulfilled onFulfilled, Failed onFailed, Progress onProgress)
		{
			if (!_settled)
			{
				if (onFulfilled != null) _onFulfilled.Add(onFulfilled);
				if (onFailed != null) _onFailed.Add(onFailed);
				return;
			}
			if (_error == null)
			{
				if (onFulfilled != null) onFulfilled(_result);
			}
			else if (onFailed != null)
			{
				onFailed(_error);
			}
		}

		private void Clear()
		{
			_onFulfilled.Clear();
			_onFailed.Clear();
		}
	}
}
