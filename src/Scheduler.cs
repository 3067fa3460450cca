/*
 * Runs delayed and recurring callbacks from a per-frame Update and tracks AsyncActionGroup
 * instances so they can be pruned or cancelled. Each frame's delta is split into steps of at most
 * MAX_UPDATE_STEP_IN_SECONDS. In each step, actions are ticked, ready ones are moved to a working
 * queue and run, and the group cleanup timer advances. Start must run before scheduling, since the
 * lists it creates are used directly. Cleanup cancels the remaining groups and drops all schedules
 * and cleanup subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorlaRia
{
    public class Scheduler : AbstractService, IScheduler
	{
        public const float CLEANUP_INTERVAL = 10f;
        public const float MAX_UPDATE_STEP_IN_SECONDS = 0.08f;

		private List<ScheduledAction> _scheduledActions;
		private Queue<ScheduledAction> _workingQueue;
		/// <summary>
		/// Counts down to the next pruning of completed groups and is reset to CLEANUP_INTERVAL
		/// after each pruning.
		/// </summary>
		private float _actionSequenceCleanupTime = CLEANUP_INTERVAL;
		private List<AsyncActionGroup> _actionSequenceRegistry;
		/// <summary>
		/// IDs cancelled during the current Update, so runs of them already in the queue are
		/// skipped; emptied at the end of each Update.
		/// </summary>
		private HashSet<int> _cancelledActionIDs;


		public event Action OnCleanup = delegate {
			//nothing
		};

		public bool IsStarted
		{
			get { return _scheduledActions != null && _workingQueue != null && _actionSequenceRegistry != null; }
		}

		public override void Start()
		{
			_scheduledActions = new List<ScheduledAction>(20);
			_workingQueue = new Queue<ScheduledAction>(20);
			_actionSequenceRegistry = new List<AsyncActionGroup>();
			_cancelledActionIDs = new HashSet<int>();
		}

		public override void Cleanup(bool triggeredManually)
		{
			OnCleanup();
			
			ClearDelegates();
			ClearSchedule();
			CleanupActionSequences(forceCleanup: true);
		}

		private void ClearDelegates()
		{
			OnCleanup = delegate
			{
				//nothing
			};
		}

		private void ClearSchedule()
		{
			_scheduledActions?.Clear();
		}

		/// <summary>
		/// Completed groups are always removed; with forceCleanup, the remaining ones are also
		/// cancelled and dropped.
		/// </summary>
		private void CleanupActionSequences(bool forceCleanup = false)
		{
			_actionSequenceRegistry?.RemoveAll(sequence => sequence.IsCompleted);

			if (forceCleanup && _actionSequenceRegistry != null && _actionSequenceRegistry.Count > 0)
			{
				foreach (AsyncActionGroup sequence in _actionSequenceRegistry)
				{
					sequence.Cancel();
				}

				_actionSequenceRegistry.Clear();
			}
		}

		public AsyncActionGroup CreateAsyncActionGroup()
		{
			AsyncActionGroup actionSequence = new AsyncActionGroup();
			_actionSequenceRegistry.Add(actionSequence);

			return actionSequence;
		}

		public int ScheduleAction(Action action, float timeLeft, bool recurring, Action onCancel=null)
		{
			ScheduledAction scheduledAction = new ScheduledAction(action, timeLeft, recurring, onCancel);
			_scheduledActions.Add(scheduledAction);

			return scheduledAction.ID;
		}

		/// <summary>
		/// Recording the ID matters when the cancel comes from inside another callback in the same
		/// step: the action may already be in the working queue, and ExecuteQueuedActions skips it
		/// by ID.
		/// </summary>
		public void CancelAction(int ID)
		{
			if (_scheduledActions == null) _scheduledActions = new List<ScheduledAction>();

			ScheduledAction action = _scheduledActions.FirstOrDefault(action2 => action2 != null && action2.ID == ID);
			if (action != null)
			{
				_cancelledActionIDs.Add(action.ID);
				action.Cancel();
				_scheduledActions.Remove(action);
			}
		}

		public void CancelAllActions()
		{
			if (_scheduledActions != null)
			{
				List<ScheduledAction> copy = new List<ScheduledAction>(_scheduledActions);
				foreach (ScheduledAction action in copy)
				{
					action.Cancel();
				}

				_scheduledActions.Clear();
			}
		}

		public void Update(float deltaTime)
		{
			if (!IsStarted)
			{
				return;
			}

			UpdateGradually(deltaTime);

			if (_cancelledActionIDs.Count > 0)
			{
				_cancelledActionIDs.Clear();
			}
		}
		/// <summary>
		/// Example: a delta of 0.2 runs steps of 0.08, 0.08 and about 0.04. A recurring action can
		/// therefore fire more than once in one frame, and timers never jump by a whole long frame.
		/// </summary>
		private void UpdateGradually(float deltaTime)
		{
			while (deltaTime > MAX_UPDATE_STEP_IN_SECONDS)
			{
				DoUpdate(MAX_UPDATE_STEP_IN_SECONDS);
				deltaTime -= MAX_UPDATE_STEP_IN_SECONDS;
			}

			if (deltaTime > 0f)
			{
				DoUpdate(deltaTime);
			}
		}

		private void DoUpdate(float deltaTime)
		{
			UpdateScheduledActions(deltaTime);

			ExecuteQueuedActions();

			UpdateActionSequenceCleanup(deltaTime);
		}

		private void UpdateActionSequenceCleanup(float deltaTime)
		{
			_actionSequenceCleanupTime -= deltaTime;
			if (_actionSequenceCleanupTime < 0f)
			{
				CleanupActionSequences();
				_actionSequenceCleanupTime = CLEANUP_INTERVAL;
			}
		}

		/// <summary>
		/// Every queued action is dequeued within the same step, so none carries over to the next
		/// step.
		/// </summary>
		private void ExecuteQueuedActions()
		{
			while (_workingQueue.Count > 0)
			{
				ScheduledAction nextAction = _workingQueue.Dequeue();

				if (!_cancelledActionIDs.Contains(nextAction.ID))
				{
					nextAction.Action();
				}
			}
		}

		private void UpdateScheduledActions(float deltaTime)
		{
			foreach (ScheduledAction action in _scheduledActions)
			{
				bool ready = action.TickAndCheckIfReady(deltaTime);
				if (ready)
				{
					// Recurring actions stay in the list. Others are flagged so the RemoveAll
					// below drops them after the loop, since removing items during the foreach
					// would throw.
					if (!action.Recurring)
					{
						action.Executed = true;
					}

					_workingQueue.Enqueue(action);
				}
			}

			_scheduledActions.RemoveAll(action => action.Executed);
		}
	}
}
