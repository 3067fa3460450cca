/*
 * Manages one armed boost at a time. ArmBoost creates it from BoostsConfig and briefly disables
 * touch before enabling boost touches; HandleBoostInput passes touches to a BoostInputHandler and
 * starts, restarts or cancels a delayed resolution; ResolveBoostAction applies the boost around
 * the first touched piece. _activeBoost and the scheduled action ID are the shared state, and
 * every disarm cancels the pending action and returns touch to jellies only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
	public class LevelPlayBoostController
	{
		#region Constants

		/// <summary>
		/// Seconds touch stays disabled after arming before boost-mode touch is enabled.
		/// </summary>
		public const float BOOST_SWITCH_DELAY = 0.3f;

		/// <summary>
		/// Seconds from a trigger to ResolveBoostAction; also passed to the input handler.
		/// </summary>
		public const float BOOST_DELAY_IN_SECS = 2.0f;

		/// <summary>
		/// Held in _scheduledBoostAction when no resolution is pending.
		/// </summary>
		public const int NO_ACTION_SCHEDULED = -1;

		#endregion

		#region Fields

		private LevelPlayModel _levelPlayModel;
	
		private readonly BoostInputHandler _boostInputHandler;

		private Boost _activeBoost;

		private int _scheduledBoostAction = NO_ACTION_SCHEDULED;

		private BoostsConfig _boostsConfig;

		#endregion

		#region Constructor

		public LevelPlayBoostController (LevelPlayModel levelPlayModel)
		{
			_levelPlayModel    = levelPlayModel;
			_boostInputHandler = new BoostInputHandler (_levelPlayModel);

			GetConfigFromService ();
		}

		#endregion

		#region Properties

		/// <summary>
		/// True when no boost is held or the held one has type None.
		/// </summary>
		public bool NoBoostIsActive 
		{
			get {
				return _activeBoost == null || _activeBoost.Config.type == BoostType.None;
			}
		}

		#endregion

		#region Init, configuration and cleanup

		private void GetConfigFromService ()
		{
			var configOption = ServiceLocator.Get 
				<IConfigService> ()
				.GetConfig <BoostsConfig> ();

			// Value is read even if the assert fails.
			JPDebug.Assert(configOption.HasValue, "LevelPlayService: Missing BoostsConfig");

			_boostsConfig = configOption.Value;
		}

		/// <summary>
		/// The pending resolution is cancelled before the model is dropped, since
		/// ResolveBoostAction reads the model.
		/// </summary>
		public void Cleanup ()
		{
			CancelScheduledBoostAction ();
			_levelPlayModel = null;
			_activeBoost = null;

			if (_boostInputHandler != null) {
				_boostInputHandler.Cleanup ();
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// onBoostResolved reaches DisarmCurrentBoost only while a boost is armed, so with none
		/// armed it is never called.
		/// </summary>
		public void PauseGame (Action onBoostResolved)
		{
			if (_activeBoost != null) {

				_boostInputHandler.UntouchEverything (true);
				DisarmCurrentBoost (onBoostResolved);
			}
		}

		public void EndRound ()
		{
			_activeBoost = null;
		}

		public void HandleBoostInput (TouchStatus touchStatus, Option <IPuzzlePiece> pieceOption, Vec2 position)
		{
			BoostInputStatus inputStatus = _boostInputHandler.HandleInput (
				touchStatus,
				pieceOption,
				position,
				_activeBoost,
				BOOST_DELAY_IN_SECS);
			
			// Targeted drops any pending resolution, Triggered restarts the delay from now,
			// Cancelled also disarms; other statuses change nothing.
			switch (inputStatus) {
			case BoostInputStatus.Targeted:
				CancelScheduledBoostAction ();
				break;
			case BoostInputStatus.Triggered:
				CancelScheduledBoostAction ();
				ScheduleBoostAction ();
				break;
			case BoostInputStatus.Cancelled:
				CancelScheduledBoostAction ();
				DisarmCurrentBoost (null);
				break;
			}
		}

		private void CancelScheduledBoostAction ()
		{
			if (_scheduledBoostAction != NO_ACTION_SCHEDULED) {
				ServiceLocator.Get <IScheduler> ().CancelAction (_scheduledBoostAction);
				_scheduledBoostAction = NO_ACTION_SCHEDULED;
			}
		}

		private void ScheduleBoostAction ()
		{
			_scheduledBoostAction = ServiceLocator.Get <IScheduler> ().ScheduleAction (ResolveBoostAction, BOOST_DELAY_IN_SECS);
		}

		/// <summary>
		/// The re-enable action's ID is not stored, so it cannot be cancelled by
		/// CancelScheduledBoostAction.
		/// </summary>
		private void SwitchToBoostModeAfterShortDelay ()
		{
			MonoSingletons.Get<TouchController>().IsActive = false;
			ServiceLocator.Get <IScheduler> ().ScheduleAction (() => {
				MonoSingletons.Get<TouchController>().IsActive = true;
				MonoSingletons.Get<TouchController>().TouchOnlyJellies = false;
			}, BOOST_SWITCH_DELAY);
		}

		/// <summary>
		/// Switching boosts disarms first with a callback that calls ArmBoost again; by then
		/// _activeBoost is null, so the new boost is created. Example: with A armed, ArmBoost(B)
		/// disarms A, then the callback arms B.
		/// </summary>
		public void ArmBoost (BoostType typeToArm)
		{
			_boostInputHandler.UntouchEverything (true);

			if (typeToArm == BoostType.None) {
				DisarmCurrentBoost(null);
				return;
			}

			if (_activeBoost != null) {
				DisarmCurrentBoost (() => ArmBoost (typeToArm));
			} else {
				_activeBoost = BoostFactory.Create (_boostsConfig.BoostConfigs [typeToArm]);
				_boostInputHandler.DimNonTargetablePieces (_activeBoost);

				SwitchToBoostModeAfterShortDelay ();
			}
		}

		/// <summary>
		/// _activeBoost is nulled before DimNonTargetablePieces so dimming is recomputed with no
		/// boost; onFinished runs whether or not one was armed.
		/// </summary>
		public void DisarmCurrentBoost (Action onFinished)
		{
			if (_activeBoost != null) {
				_boostInputHandler.DespawnTargetVFX ();

				CancelScheduledBoostAction ();
				_activeBoost = null;
				_boostInputHandler.DimNonTargetablePieces (_activeBoost);

				MonoSingletons.Get<TouchController>().TouchOnlyJellies = true;
			}

			if (onFinished != null) {
				onFinished ();
			}
		}

		/// <summary>
		/// Targets the first touched piece; with no touch or no armed boost it only logs. The boost
		/// is disarmed on every path.
		/// </summary>
		public void ResolveBoostAction ()
		{
			_boostInputHandler.DespawnTargetVFX ();

			if (_levelPlayModel.AnyPieceWasTouched) {
			
				var userTappedInside = _levelPlayModel.TouchedPieces [0];

				if (_activeBoost != null && _activeBoost.Config.type != BoostType.None) {
					var neighbours = _levelPlayModel.GetNeighbours (
						userTappedInside,
						_activeBoost.GetRadius (userTappedInside),
						_activeBoost.MatchPredicate);

					API.GamePlay.UseBoost(_activeBoost.Config.type);
					_boostInputHandler.ShowBoostExecutionVFX (userTappedInside.CachedTransform, _activeBoost);
					ExecuteBoost (_activeBoost, neighbours);
				} else {
					JPDebug.LogInfo ("LPSBC: Trying to resolve boost but no boost is selected.");
				}
			} else {
				JPDebug.LogInfo ("LPSBC: Trying to resolve boost action but no piece was touched.");
			}

			DisarmCurrentBoost (null);
		}

		/// <summary>
		/// The affected count is taken before executing and handed to
		/// MockNewRoundForBoostResolution; both move counters are stepped back by one.
		/// </summary>
		public void ExecuteBoost (Boost boost, List<PuzzlePiece> affectedPieces)
		{
			_boostInputHandler.UntouchEverything (true);
			_levelPlayModel.BoostWasUsed (boost);

			int affectedPieceCount = affectedPieces.Count;

			foreach (var piece in affectedPieces) {
				boost.ExecuteBoost (piece);
			}
		
			_levelPlayModel.MovesFinished -= 1;
			_levelPlayModel.MovesStarted -= 1;

			ServiceLocator.Get <ILevelPlayService> ().MockNewRoundForBoostResolution (affectedPieceCount);
		}

		#endregion
	}
}
