/*
 * Counts player moves and runs a timed action when the count reaches zero. Configure subscribes to
 * the level-play service's move-started and move-about-to-finish events, and Reset unsubscribes.
 * Each new move start lowers the count by one; at zero, on a live piece, DoActionOnStarted runs
 * and the count restarts. The next about-to-finish event then runs DoActionOnFinished, and
 * subclasses override these hooks and CancelAction.
 */
using System;

namespace DorlaRia
{
	public class PlayerMoveActionModifier : BasicModifier
	{
		// Called one round ahead (can be used to trigger animations or anything that takes a little longer
		public event Action OnOneRoundBeforeAction = () => { };
		public event Action OnActionStarted = () => { };
		public event Action OnActionFinished = () => { };

		protected int _playerMovesTillAction;
		protected int _movesRemaining;
		protected bool _resetOnHit;
		protected int _movesToAddOnHit;
		/// <summary>
		/// Keeps the handlers from being subscribed twice when Configure runs more than once.
		/// </summary>
		bool _listeningForMoves = false;
		bool _actionToFinish = false;
		int _lastMove = 0;

		public override void Configure(ModifierConfig config)
		{
			base.Configure(config);
			AddListeners();
		}

		public override void Reset()
		{
			base.Reset();
			RemoveListeners();
			_movesRemaining = 0;
			_lastMove = 0;
		}

		protected override void ClearDelegates()
		{
			base.ClearDelegates();
			OnOneRoundBeforeAction = () => { };
			OnActionStarted = () => { };
			OnActionFinished = () => { };
		}

		public override void Hit(UnityEngine.Vector2 origin, float damage)
		{
			// If hits reset the count, or the piece has no hitpoints left, a hit restarts the
			// countdown at _movesToAddOnHit and drops any pending finish.
			if (_resetOnHit || PPiece.HitpointsRemaing() == 0)
			{
				_movesRemaining = _movesToAddOnHit;
				CancelAction();
				_actionToFinish = false;
			}
		}

		void AddListeners()
		{
			if (!_listeningForMoves)
			{
				ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveStarted += HandleOnPlayerMoveStarted;
				ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveAboutToFinish += HandleOnPlayerMoveAboutToFinish;
				_listeningForMoves = true;
			}
		}

		void RemoveListeners()
		{
			if (_listeningForMoves)
			{
				ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveStarted -= HandleOnPlayerMoveStarted;
				ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveAboutToFinish -= HandleOnPlayerMoveAboutToFinish;
				_listeningForMoves = false;
			}
		}

		void HandleOnPlayerMoveStarted(LevelPlayStats stats)
		{
			// Ignores repeat events for the same move: with _lastMove at 3, a second event with
			// MovesStarted 3 changes nothing.
			if (_lastMove < stats.MovesStarted)
			{
				_lastMove = stats.MovesStarted;
				_movesRemaining--;

				if (_movesRemaining <= 0 && PPiece.IsAlive)
				{
					DoActionOnStarted();

					_movesRemaining = _playerMovesTillAction;
					_actionToFinish = true;
				}
			}
		}

		void HandleOnPlayerMoveAboutToFinish(LevelPlayStats obj)
		{
			if (_actionToFinish)
			{
				_actionToFinish = false;
				DoActionOnFinished();
			}
			else if (_movesRemaining == 1)
			{
				// With one move left, the next move start will trigger the action, so listeners
				// get one round of warning.
				OnOneRoundBeforeAction();
			}
		}

		protected virtual void DoActionOnStarted()
		{
			OnActionStarted();
		}

		protected virtual void CancelAction()
		{
		}

		protected virtual void DoActionOnFinished()
		{
			OnActionFinished();
		}

		protected override void OnDrawGizmos()
		{
			base.OnDrawGizmos();
		}
	}
}
