/*
 * Keeps the board from running out of moves. ScheduleNoMatchesCheck replaces any pending check
 * with a new one after the configured interval, and Reset, StartRound and Cleanup cancel it. The
 * check searches for an on-screen living jelly large enough to pop or a connected group large
 * enough to merge; if none is found, one jelly's neighbours are recoloured to form a group.
 * Thresholds come once from GameConfig and JellyConfig.
 */
using System.Linq;
using System.Collections.Generic;

namespace DorlaRia
{
	public class LevelPlayMatchResolver
	{
		#region Fields

		private int _timeoutNoMoveID;
		private bool _foundMatch;
		private LevelPlayModel _levelPlayModel;
		private float _matchResolverInterval;
		private float _maxNeighbourDistanceFromEdge;
		private int _minPopSize;
		private int _minMergeSize;

		/// <summary>
		/// Marks pieces already placed in a group during HasMatches, so each group is built once.
		/// </summary>
		private HashSet <IPuzzlePiece> _processedPieces = new HashSet <IPuzzlePiece> ();

		#endregion

		#region Constructor

		public LevelPlayMatchResolver (LevelPlayModel model)
		{
			_levelPlayModel = model;
			GetConfigs ();
		}

		#endregion

		#region Init, configuration and cleanup

		public void Cleanup ()
		{
			Reset ();
			_processedPieces.Clear ();
			_levelPlayModel = null;
		}

		private void GetConfigs()
		{
			var gameConfigOption = ServiceLocator.Get <IConfigService> ()
				.GetConfig <GameConfig> ();
			// Values are read even when an assert fails.
			JPDebug.Assert(gameConfigOption.HasValue, "LevelPlayMatchResolver: Missing GameConfig.");
			_maxNeighbourDistanceFromEdge = gameConfigOption.Value.MaxNeighbourDistanceFromEdge;
			_matchResolverInterval = gameConfigOption.Value.MatchResolverInterval;

			var jellyConfigOption = ServiceLocator.Get <IConfigService> ()
				.GetConfig <JellyConfig> ();
			JPDebug.Assert(jellyConfigOption.HasValue, "LevelPlayMatchResolver: Missing JellyConfig.");
			_minPopSize = jellyConfigOption.Value.JellyMinPopSize;
			_minMergeSize = jellyConfigOption.Value.JellyMinMergeSize;
		}

		#endregion

		#region Public methods

		public void StartRound ()
		{
			Reset ();
		}

		public void ScheduleNoMatchesCheck ()
		{ 
			// Cancelling the previous ID first leaves at most one check pending.
			ServiceLocator.Get <IScheduler> ().CancelAction (_timeoutNoMoveID);
			_timeoutNoMoveID = ServiceLocator.Get <IScheduler> ().ScheduleAction (
				CheckAndResolveNoMatches,
				_matchResolverInterval,
				true);
		}

		public void Reset()
		{
			_foundMatch = false;
			ServiceLocator.Get <IScheduler>().CancelAction (_timeoutNoMoveID);
		}

		#endregion

		#region Private methods

		private void CheckAndResolveNoMatches()
		{
			_foundMatch = HasMatches();

			if(!_foundMatch) {
				CreateColorGroup ();
			}
		}
	
		/// <summary>
		/// Succeeds on the first on-screen jelly with Size at least JellyMinPopSize, or the first
		/// group of JellyMinMergeSize or more mutually mergeable pieces within Radius plus
		/// MaxNeighbourDistanceFromEdge. Example, minimum merge 3: a pair fails and both members
		/// are marked processed, so neither starts another search.
		/// </summary>
		private bool HasMatches()
		{		
			_processedPieces.Clear ();

			var finalPieceSet = MonoSingletons.Get<PieceMonitor> ().LivingJelliesOnBoard;

			foreach (var piece in finalPieceSet) {
				// Off-screen pieces never start a search.
				if (!piece.IsOnScreen)
					continue;

				if (piece.Size >= _minPopSize) {
					return true;	
				}

				if (!_processedPieces.Contains (piece)) {
					var connectedPieces = _levelPlayModel.ConnectPieces (
						piece,
						pPiece => pPiece.Radius + _maxNeighbourDistanceFromEdge,
						(pieceA, pieceB) => pieceB.IsMergeableInto (pieceA) && pieceA.IsMergeableInto (pieceB)
						);
				
					if (connectedPieces.Count >= _minMergeSize) {
						return true;
					}

					foreach (var processedPiece in connectedPieces) {
						if (!_processedPieces.Contains (processedPiece)) {
							_processedPieces.Add (processedPiece);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The first colour-changeable jelly with at least diff qualifying neighbours (other
		/// colour-changeable Jelly pieces) gives its colour to diff of them. Example: minimum merge
		/// 3 → diff 2, so two neighbours are recoloured, forming a group of 3 with the piece. Dead
		/// jellies are included; if no piece qualifies, nothing changes.
		/// </summary>
		private void CreateColorGroup ()
		{
			var diff = _minMergeSize - 1;
			foreach (var piece in MonoSingletons.Get<PieceMonitor> ().DeadOrAliveJelliesOnBoard) {
				if (piece.PersistentState.CanChangeColor) {
					var neighbours = _levelPlayModel.GetNeighbours (
						piece,
						piece.Radius + _maxNeighbourDistanceFromEdge,
						(startingPiece, neighbourPiece) =>
							startingPiece != neighbourPiece
							&& neighbourPiece.PersistentState.Type == PuzzlePieceType.Jelly
							&& neighbourPiece.PersistentState.CanChangeColor);
					if (neighbours.Count >= diff) {
						for (int i = 0; i < diff; ++i) {
							neighbours [i].SetColor (piece.PersistentState.Color, false);
						}
						return;
					}
				}
			}
		}

		#endregion
	}
}
