/*
 * Runs a batch of queued actions and calls one finish callback after as many ReceiveCallback calls
 * as there were actions; each action is expected to report back once.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public class AsyncActionGroup
    {
        private Queue<Action> _queue = new Queue<Action>();

        private Action _onCancel;
        private int _expectedCallbackCount;
        private Action _onCallbacksReceived;

        public bool IsCompleted
        {
            get
            {
                return _expectedCallbackCount < 1;
            }
        }

        public void Init(Action onFinished, Action onCancel = null)
        {
            _onCallbacksReceived = onFinished;
            _onCancel = onCancel;
        }

        public void Add(Action action)
        {
            if(action != null)
            {
                _queue.Enqueue(action);
            }
        }

        /// <summary>
        /// Only invokes the cancel callback; the queue and the pending count are left as they are.
        /// </summary>
        public void Cancel()
        {
            if(_onCancel != null)
            {
                _onCancel();
            }
        }

        public void Play()
        {
            // The count is fixed before any action runs, so an action that calls ReceiveCallback
            // synchronously is still counted; three actions need three callbacks, and the third
            // fires onFinished.
            _expectedCallbackCount = _queue.Count;

            if(_expectedCallbackCount == 0 && _onCallbacksReceived != null)
            {
                _onCallbacksReceived();
                return;
            }

            while(_queue.Count > 0)
            {
                Action action = _queue.Dequeue();
                action();
            }
        }

        public void ReceiveCallback()
        {
            // Extra calls are ignored with a warning, so onFinished fires at most once per Play.
            if(_expectedCallbackCount < 1)
            {
                //edge case if _queue was empty but this was still called
                UnityEngine.Debug.LogWarning("AsyncActionGroup: More callbacks received than scheduled, wtf");
                return;
            }

            _expectedCallbackCount--;
            if(_expectedCallbackCount < 1 && _onCallbacksReceived != null)
            {
                _onCallbacksReceived();
            }
        }
    }
}
