/*
 * Turns touch events on puzzle pieces into a selection. A touch-down highlights the mergeable
 * group around a piece and touches it. Held events extend the touched set, rebuild it while pieces
 * move, and cancel it by distance or screen position. A touch-up reports the move as ready to
 * resolve. Highlighted, touched and hitpoint-showing pieces are kept in the shared LevelPlayModel
 * lists, while this handler tracks the held piece and a pair of touch IDs marking a cancelled
 * touch; every path highlights before it touches, because touching requires a highlight.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
	public class InputHandler
	{
		#region Consts

		/// <summary>
		/// A hold is allowed only while fewer pieces than this are touched, so with 2 it needs zero
		/// or one touched piece.
		/// </summary>
		private const int MIN_MERGEABLE_GROUP_SIZE = 2;

		#endregion

		#region Fields

		private readonly LevelPlayModel _levelPlayModel;

		private readonly GameConfig _config;

		/// <summary>
		/// Read once from config; when false, DimLights undims everything whenever no piece is
		/// highlighted.
		/// </summary>
		private bool _dimAllWhenNoneTouched;

		/// <summary>
		/// Piece held by a stationary touch; while set, pieces within its pop radius show hitpoints
		/// and are tracked in ShowHpPieces.
		/// </summary>
		private Option<IPuzzlePiece> _heldPiece = Option.None;

		private IPuzzlePiece _lastTouchedPiece;

		/// <summary>
		/// Reused by HighlightConnectedPieces to find highlights that must be switched off after
		/// the group is recomputed.
		/// </summary>
		private readonly HashSet<IPuzzlePiece> _previouslyHighlightedPieces
			= new HashSet<IPuzzlePiece>();

		/// <summary>
		/// Replaced on every touch-up; CancelMove copies it into _cancelTouchID, and the two being
		/// equal marks the ongoing touch as cancelled.
		/// </summary>
		private int _currentTouchID;

		private int _cancelTouchID;

		#endregion

		#region Constructors

		public InputHandler (LevelPlayModel model, GameConfig config)
		{
			_levelPlayModel = model;
			_config = config;
			_currentTouchID = MiscUtils.GetNextUID();
			// -1 records that no touch has been cancelled yet.
			_cancelTouchID = -1;
			_dimAllWhenNoneTouched = config.DimAllWhenNoneTouched;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Clears only state owned by this handler; the model's highlight, touch and hitpoint lists
		/// are not touched.
		/// </summary>
		public void Cleanup ()
		{
			_previouslyHighlightedPieces.Clear();
			_heldPiece = Option.None;
			_lastTouchedPiece = null;
		}

		/// <summary>
		/// The two held statuses share one handler with a stationary flag; an unknown status throws
		/// GamePlayException.
		/// </summary>
		public InputStatus HandleInput (TouchStatus touchStatus, Option<IPuzzlePiece> pieceOption, Vec2 position)
		{
			switch (touchStatus) {

			case TouchStatus.TouchDown:
				return HandleTouchDown (pieceOption, position);

			case TouchStatus.TouchHeldStationary:
			case TouchStatus.TouchHeld:
				return HandleTouchHeld (touchStatus == TouchStatus.TouchHeldStationary, pieceOption, position);

			case TouchStatus.TouchUp:
				return HandleTouchUp (pieceOption, position);

			default:
				throw new GamePlayException ("LevelPlayService: Unknown TouchStatus.");
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Old selection is cleared first, and highlighting runs before touching since only
		/// highlighted pieces pass CanBeTouched.
		/// </summary>
		private InputStatus HandleTouchDown (Option<IPuzzlePiece> option, Vec2 position)
		{
			if (_levelPlayModel.AnyPieceWasTouched) {
				UntouchEverything ();
			}

			TryHighlightPiecesStartingWith (option);
			TryTouchPiece (option, position);

			return InputStatus.InProgress;
		}

		/// <summary>
		/// Collects pieces connected to the held piece within each piece's pop radius that are
		/// hitable or can handle a pop; all but the held piece show hitpoints and are added to
		/// ShowHpPieces for SwitchOffShowHp to hide.
		/// </summary>
		private void ShowHpOfPiecesInRadiusOf (Option<IPuzzlePiece> pieceOption)
		{
			if (pieceOption.HasValue) {
				var heldPiece = pieceOption.Value;
				foreach (var piece in 
					_levelPlayModel.ConnectPieces (
						heldPiece,
						pPiece => pPiece.GetPopRadius (),
						(startingPiece, neighbourPiece) =>
							startingPiece != neighbourPiece &&
							(neighbourPiece.IsHitable () || neighbourPiece.CanHandlePop ()))) {
					if (piece != heldPiece) {
						piece.ShowHitpoints (true);
						_levelPlayModel.ShowHpPieces.Add (piece);
					}
				}
			}
		}

		/// <summary>
		/// With false the held piece survives, letting the moving-pieces branch of HandleTouchHeld
		/// rebuild the display around it.
		/// </summary>
		public void SwitchOffShowHp (bool clearHeldPiece)
		{
			foreach (var piece in _levelPlayModel.ShowHpPieces) {
				piece.ShowHitpoints (false);
			}
			_levelPlayModel.ShowHpPieces.Clear ();
			if (clearHeldPiece) {
				_heldPiece = Option.None;
			}
		}

		/// <summary>
		/// Order matters: a cancelled touch stops early, hold state updates, an empty selection
		/// restarts as touch-down, moving pieces force a rebuild of highlights and touches, the
		/// finger's piece is touched, and the cancel check chooses the return value.
		/// </summary>
		private InputStatus HandleTouchHeld (bool stationary, Option<IPuzzlePiece> pieceOption, Vec2 position)
		{
			// the player is highlighting pieces up to the cancel distance
			if (_currentTouchID == _cancelTouchID)
				return InputStatus.ReadyToResolve;

			// if the player holds still long enough	
			if (stationary && pieceOption.HasValue
				&& pieceOption.Value.Highlighted
				&& _levelPlayModel.TouchedPieces.Count < MIN_MERGEABLE_GROUP_SIZE
				&& pieceOption.Value.CanHandlePop ()
				&& _heldPiece != pieceOption) {

				// Old hitpoints and the held option are cleared before storing the new piece, so
				// no display from a previous hold remains.
				pieceOption.Value.Hold (true);
				SwitchOffShowHp (true);

				_heldPiece = pieceOption;
				ShowHpOfPiecesInRadiusOf (_heldPiece);
			}

			// switch off any remaining hp if touching up is set to true
			if (_heldPiece.HasValue && pieceOption != _heldPiece) {
				// Runs when the finger is over a different piece or none: the hold ends and all
				// hitpoints are hidden with the held option cleared.
				_heldPiece.Value.Hold (false);
				SwitchOffShowHp (true);
			}

			// Nothing touched at this point means the frame is handled as a new touch-down.
			if (!_levelPlayModel.AnyPieceWasTouched) {
				return HandleTouchDown (pieceOption, position);
			}

			// Moving pieces can change connections, so highlights and touches are rebuilt only
			// then.
			if (MonoSingletons.Get<PieceMonitor> ().IsAnyPieceMoving) {
				// Sticky mode rebuilds the group from the first touched piece instead of the piece
				// under the finger.
				if (_config.StickyTouch) {
					// remove sticky jellies
					UntouchJelliesMovingTooMuch ();

					// in case one was a stick
					if (!_levelPlayModel.AnyPieceWasTouched) {
						// All touched pieces moved too far, so selection restarts from the piece
						// under the finger.
						return HandleTouchDown (pieceOption, position);
					}

					// highlight pieces
					TryHighlightPiecesStartingWith (Option.Create (_levelPlayModel.TouchedPieces [0]));

					// untouch
					UntouchNonHighlightedPieces ();
				} else {
					// highlight pieces
					TryHighlightPiecesStartingWith (pieceOption);

					// untouch
					UntouchNonHighlightedPieces ();
				}

				// hack: this is only here because we need to update the highlighted group if a merge down has happened
				if (_heldPiece.HasValue) {
					// False keeps _heldPiece so hitpoints are rebuilt around it on the changed
					// board.
					SwitchOffShowHp (false);
					ShowHpOfPiecesInRadiusOf (_heldPiece);
				}
			}

			// Touches the finger's piece only if it is highlighted, untouched and mergeable with
			// the first touched piece.
			TryTouchPiece (pieceOption, position);

			// handle cancel
			if (_config.CancelOnHUD) {
				// Only Y counts here: above 5 or below -5.1 cancels, anything between stays in
				// progress.
				if (position.Y > 5f
				    || position.Y < -5.1f) {
					return CancelMove ();
				}
				return InputStatus.InProgress;
			} else {
				// find closest highlighted piece to cursor and use as distance
				float nearestPieceDistance = float.MaxValue;
				// With nothing highlighted the distance stays float.MaxValue, which exceeds any
				// finite CancelDistance and cancels the move.
				foreach (var piece in _levelPlayModel.HighlightedPieces) {
					var distance = (float)Vec2.Distance (piece.CachedTransform.position, position);
					nearestPieceDistance = Mathf.Min (nearestPieceDistance, distance);
				}
				if (nearestPieceDistance > _config.CancelDistance) {
					return CancelMove ();
				}

				// Override dimming logic
				float fadeStrength = _config.CancelDistance * 0.3f;
				// Dim power for non-highlighted jellies stays 1 until the nearest piece is 70% of
				// CancelDistance away, then falls linearly to 0 at CancelDistance. Example with
				// CancelDistance 10 (fadeStrength 3): nearest 2 gives min(8, 3) = 3, |0| = 0,
				// dimOverride 1; nearest 9 gives min(1, 3) = 1, |1-3| = 2, dimOverride ≈ 0.33;
				// nearest 10 gives 0.
				float distanceToCancel = _config.CancelDistance - nearestPieceDistance;
				float wellWithInCancelDistance = Mathf.Abs (Mathf.Min (distanceToCancel, fadeStrength) - fadeStrength);
				float dimOverride = 1 - wellWithInCancelDistance / fadeStrength;
				foreach (var piece in MonoSingletons.Get<PieceMonitor> ().LivingJelliesOnBoard) {
					if (!piece.Highlighted) {
						piece.SetDimPower (dimOverride);
					}
				}
			}

			return InputStatus.InProgress;
		}

		/// <summary>
		/// Held events of the cancelled touch then return ReadyToResolve until touch-up issues a
		/// new ID; forceStartNewTouch issues one immediately so following events are processed
		/// normally.
		/// </summary>
		public InputStatus CancelMove (bool forceStartNewTouch = false)
		{
			_cancelTouchID = _currentTouchID;
			UntouchEverything ();

			if (forceStartNewTouch) {
				_currentTouchID = MiscUtils.GetNextUID ();
			}

			return InputStatus.MoveWasCancelled;
		}

		/// <summary>
		/// If nothing was touched and the touch was not cancelled, touch-down logic runs so a tap
		/// still selects. A new ID is taken so the next touch is not seen as cancelled; the result
		/// is always ReadyToResolve.
		/// </summary>
		private InputStatus HandleTouchUp (Option<IPuzzlePiece> pieceOption, Vec2 position)
		{
			if (_levelPlayModel.TouchedPieces.Count < 1 &&
			    _currentTouchID != _cancelTouchID) {
				HandleTouchDown (pieceOption, position);
			}

			if (_heldPiece.HasValue &&
			    pieceOption == _heldPiece) {
				_heldPiece.Value.Hold (false);
				SwitchOffShowHp (true);
			}

			_currentTouchID = MiscUtils.GetNextUID ();

			return InputStatus.ReadyToResolve;
		}

		/// <summary>
		/// Requires a selectable piece and, when a selection exists, one mergeable into the first
		/// touched piece; dimming is refreshed regardless.
		/// </summary>
		private void TryHighlightPiecesStartingWith (Option<IPuzzlePiece> option, bool forceClearAll = false)
		{
			if (forceClearAll) {
				TurnHighlightsOff ();
			}

			IPuzzlePiece selectedPiece;
			if (option.TryGetValue (out selectedPiece) && selectedPiece.IsSelectable) {
				if (!_levelPlayModel.AnyPieceWasTouched ||
				    selectedPiece.IsMergeableInto (_levelPlayModel.TouchedPieces [0])) {
					HighlightConnectedPieces (selectedPiece);
				}
			}

			DimLights (false);
		}

		/// <summary>
		/// Nothing highlighted with dim-all off undims every jelly; otherwise false dims
		/// non-highlighted jellies and clears dim on highlighted ones, while true, passed by
		/// TurnHighlightsOff, inverts both.
		/// </summary>
		private void DimLights(bool state)
		{
			var pieceMonitor = MonoSingletons.Get<PieceMonitor> ();
			var jelliesOnBoard = pieceMonitor.LivingJelliesOnBoard;
			
			if (!_dimAllWhenNoneTouched && _levelPlayModel.HighlightedPieces.Count < 1) {
				// Turn off all dimming
				foreach (var piece in jelliesOnBoard) {
					piece.Dim (false);
				}
			} else {
				foreach (var piece in jelliesOnBoard) {
					if(!piece.Highlighted) {
						// Make sure pieces are dim to black
						piece.Dim (!state);
					} else {
						// Make all highlighted pieces have no dim
						piece.Dim (state);
					}
				}
			}
		}

		public void Highlight (IPuzzlePiece piece)
		{
			if (!piece.Highlighted) {
				piece.Highlight (true);
				_levelPlayModel.HighlightedPieces.Add (piece);
			}
		}

		private void TurnHighlightsOff ()
		{
			foreach (var piece in _levelPlayModel.HighlightedPieces) {
				piece.Highlight (false);
			}
			_levelPlayModel.HighlightedPieces.Clear ();
			DimLights (true);
		}

		/// <summary>
		/// Pieces in both the old and new group leave the scratch set and are skipped by Highlight,
		/// so they never flicker; only pieces that dropped out are switched off. Connection uses
		/// Radius plus MaxNeighbourDistanceFromEdge and mutual mergeability.
		/// </summary>
		private void HighlightConnectedPieces (IPuzzlePiece piece)
		{
			UpdatePreviouslyHighlightedPieces ();

			foreach (var connectedPiece in _levelPlayModel.ConnectPieces(
				piece,
				pPiece => pPiece.Radius + _config.MaxNeighbourDistanceFromEdge,
				(pieceA, pieceB) => pieceB.IsMergeableInto(pieceA) && pieceA.IsMergeableInto(pieceB))) {
				_previouslyHighlightedPieces.Remove(connectedPiece);
				Highlight(connectedPiece);
			}

			SwitchOffUnneededHighlights ();
		}

		private void UpdatePreviouslyHighlightedPieces ()
		{
			_previouslyHighlightedPieces.Clear ();
			foreach (var piece in _levelPlayModel.HighlightedPieces) {
				_previouslyHighlightedPieces.Add (piece);
			}
		}

		private void SwitchOffUnneededHighlights ()
		{
			foreach (var piece in _previouslyHighlightedPieces) {
				piece.Highlight (false);
				_levelPlayModel.HighlightedPieces.Remove (piece);
			}
		}

		/// <summary>
		/// With a selection in place the first touched piece must be mergeable into the candidate,
		/// keeping every touched piece compatible with the first.
		/// </summary>
		private bool CanBeTouched (IPuzzlePiece piece)
		{
			bool valid = piece != null 
			             && piece.IsSelectable 
			             && !piece.Touched 
			             && piece.Highlighted;
			if(!valid) {
				return false;
			}

			return !_levelPlayModel.AnyPieceWasTouched ||
			       _levelPlayModel.TouchedPieces [0].IsMergeableInto (piece);
		}

		/// <summary>
		/// CanBeTouched rejects already touched pieces, so a piece is never added twice.
		/// </summary>
		private void TryTouchPiece (Option<IPuzzlePiece> option, Vec2 position)
		{
			IPuzzlePiece piece;
			if (option.TryGetValue (out piece) && CanBeTouched (piece)) {
				_levelPlayModel.TouchedPieces.Add (piece);
				piece.Touch (true);
				if (_lastTouchedPiece == null || _lastTouchedPiece != piece) {
					_lastTouchedPiece = piece;
				}
			}
		}

		/// <summary>
		/// Highlights are cleared before the not-highlighted filter runs, so that filter releases
		/// the pieces just unhighlighted.
		/// </summary>
		public void UntouchEverything ()
		{
			_lastTouchedPiece = null;
			SwitchOffShowHp (true);
			TurnHighlightsOff ();
			UntouchNonHighlightedPieces ();
		}

		private void UntouchNonHighlightedPieces ()
		{
			UntouchIf (piece => !piece.Highlighted);
		}

		/// <summary>
		/// Squared lengths avoid a square root. Example: radius 0.5, factor 2 → limit 1;
		/// displacement (0.8, 0.7, 0) squares to 1.13 &gt; 1, so it is untouched.
		/// </summary>
		private void UntouchJelliesMovingTooMuch ()
		{
			UntouchIf (piece =>
			           Vector3.SqrMagnitude(piece.DisplacementSinceTouch) >
			           Mathf.Pow (piece.Radius * _config.MaxStickyDistanceFactor, 2));
		}

		/// <summary>
		/// Matching pieces are gathered first because removing from TouchedPieces during its
		/// enumeration would break it; removed pieces lose touch and hold.
		/// </summary>
		private void UntouchIf (System.Func<IPuzzlePiece, bool> predicate)
		{
			List<IPuzzlePiece> pieces = new List<IPuzzlePiece> ();
			foreach (var piece in _levelPlayModel.TouchedPieces) {
				if(predicate(piece)) {
					pieces.Add (piece);
				}
			}
			foreach (var piece in pieces) {
				_levelPlayModel.TouchedPieces.Remove (piece);
				piece.Touch (false);
				piece.Hold (false);
			}
		}

		#endregion
	}
}
