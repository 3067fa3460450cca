/*
 * Tracks which puzzle piece an active boost is aimed at and turns a touch release into a trigger.
 * HandleInput sends touch-down and held touches to HandleTouchDown, which retargets when the
 * finger reaches a new targetable piece. It sends releases to HandleTouchUp, which retargets if
 * needed and then starts the countdown. TargetPiece keeps the model's TouchedPieces in step with
 * _lastTouchedPiece and moves a single pooled target effect onto that piece. _triggeredPiece stops
 * one targeting from firing twice, because only a fresh TargetPiece call clears it.
 */
using PathologicalGames;
using UnityEngine;

namespace DorlaRia {
	public class BoostInputHandler {
		/// <summary>
		/// Final scale passed to the countdown effect's Activate when a trigger starts.
		/// </summary>
		public const float COUNTDOWN_FINAL_SCALE = 2.2f;

		private LevelPlayModel _levelPlayModel;
		/// <summary>
		/// Currently targeted piece, and the one entry this handler adds to the model's
		/// TouchedPieces.
		/// </summary>
		private IPuzzlePiece _lastTouchedPiece;
		/// <summary>
		/// Piece whose countdown has started; while it equals _lastTouchedPiece, further releases
		/// return InProgress.
		/// </summary>
		private IPuzzlePiece _triggeredPiece;
		/// <summary>
		/// Pooled target effect; at most one exists because SpawnTargetVFXon despawns the previous
		/// instance before spawning.
		/// </summary>
		private Transform _targetVFX;

		public BoostInputHandler( LevelPlayModel model ) {
			_levelPlayModel = model;
		}

		/// <summary>
		/// Only drops references: the target effect stays spawned and TouchedPieces keeps its
		/// entry, so call DespawnTargetVFX and UntouchEverything first when those must be undone.
		/// </summary>
		public void Cleanup() {
			_lastTouchedPiece = null;
			_triggeredPiece = null;
			_targetVFX = null;
			_levelPlayModel = null;
		}

		/// <summary>
		/// Any TouchStatus other than the four handled cases throws GamePlayException.
		/// </summary>
		public BoostInputStatus HandleInput( TouchStatus touchStatus, Option<IPuzzlePiece> pieceOption, Vec2 position, Boost activeBoost, float boostCountDown ) {
			switch( touchStatus ) {
				case TouchStatus.TouchDown:
				case TouchStatus.TouchHeld:
				case TouchStatus.TouchHeldStationary:
					return HandleTouchDown( pieceOption, position, activeBoost );
				case TouchStatus.TouchUp:
					return HandleTouchUp( pieceOption, position, activeBoost, boostCountDown );
				default:
					throw new GamePlayException( "LevelPlayService: Unknown TouchStatus." );
			}
		}

		/// <summary>
		/// Returns Targeted only when the finger moves onto a different targetable piece; staying
		/// on the same piece, or being over nothing targetable, keeps the current target and
		/// returns InProgress.
		/// </summary>
		private BoostInputStatus HandleTouchDown( Option<IPuzzlePiece> option, Vec2 position, Boost activeBoost ) {
			IPuzzlePiece touchedPiece = TryTouchPiece( option, position, activeBoost );

			if( touchedPiece == null )
				return BoostInputStatus.InProgress;

			if( touchedPiece == _lastTouchedPiece ) {
				return BoostInputStatus.InProgress;
			}

			TargetPiece( touchedPiece, activeBoost );

			return BoostInputStatus.Targeted;
		}

		/// <summary>
		/// Example: touch piece A (Targeted), release: A differs from _triggeredPiece, so the
		/// countdown starts, _triggeredPiece becomes A and Triggered is returned; a second tap on A
		/// returns InProgress.
		/// </summary>
		private BoostInputStatus HandleTouchUp( Option<IPuzzlePiece> pieceOption, Vec2 position, Boost activeBoost, float boostCountdown ) {
			IPuzzlePiece currentlyTouched = TryTouchPiece( pieceOption, position, activeBoost );

			// Releasing over a new targetable piece retargets first, so the piece under the
			// release point is the one that triggers.
			if( currentlyTouched != null && currentlyTouched != _lastTouchedPiece )
				TargetPiece( currentlyTouched, activeBoost );

			if( _lastTouchedPiece == null || _lastTouchedPiece == _triggeredPiece )
				return BoostInputStatus.InProgress;

			StartCountdownVFX( _targetVFX, boostCountdown, activeBoost );
			_triggeredPiece = _lastTouchedPiece;

			return BoostInputStatus.Triggered;
		}

		private void SpawnTargetVFXon( IPuzzlePiece piece, Boost activeBoost ) {
			DespawnTargetVFX();

			string vfxId = VFXConfig.GetTargetVFXFor( activeBoost.Config.type );
			_targetVFX = PoolManager.Pools[ "Particles" ].Spawn( vfxId );

			// Example: radius 2 gives diameter 4 and a scale of 3 on each axis.
			float boostDiameter = activeBoost.Config.radius * 2;
			float vfxScale = boostDiameter * 0.75f;

			_targetVFX.transform.localScale = Vector3.one * vfxScale;

			MakeVFXFollowTargetedPiece( _targetVFX, piece );
		}

		/// <summary>
		/// The countdown component is optional on the effect; the trigger sound plays either way.
		/// </summary>
		private void StartCountdownVFX( Transform vfx, float countDownDuration, Boost activeBoost ) {
			BoostTargetCountdownVFX countdown = vfx.GetComponent<BoostTargetCountdownVFX>();
			if( countdown != null ) {
				countdown.Activate( countDownDuration, COUNTDOWN_FINAL_SCALE );
			}

			ServiceLocator.Get<IAudioService>().PlaySFX( AudioConfig.TriggerSfxForBoost( activeBoost.Config.type ), 1.0f, 0.0f, true );
		}

		private void MakeVFXFollowTargetedPiece( Transform vfx, IPuzzlePiece piece ) {
			GameObjectFollower follower = vfx.GetComponent<GameObjectFollower>();
			if( follower != null ) {
				follower.Follow( piece.CachedTransform );
			}
		}

		public void DespawnTargetVFX() {
			if( _targetVFX != null ) {
				PoolManager.Pools[ "Particles" ].Despawn( _targetVFX );
				_targetVFX = null;
			}
		}

		/// <summary>
		/// Boost types without an execution effect (empty id) get only the sound. The config
		/// reaches any component in the effect's hierarchy with a Configure method, and
		/// DontRequireReceiver allows none to exist.
		/// </summary>
		public void ShowBoostExecutionVFX( Transform target, Boost activeBoost ) {
			ServiceLocator.Get<IAudioService>().PlaySFX( AudioConfig.SFX_BOOST_EXECUTE, 1.0f, 0.0f );

			ExplosionConfig config = new ExplosionConfig(
									null,
									target.position,
									1,
									10,
									Option.None,
									PuzzlePieceColor.First,
									SortingLayer.NameToID( "VFX" )
								);

			string effectId = GetExecutionEffectFor( activeBoost );
			if( !string.IsNullOrEmpty( effectId ) ) {
				Transform effect = PoolManager.Pools[ "Particles" ].Spawn( effectId );
				effect.BroadcastMessage( "Configure", config, SendMessageOptions.DontRequireReceiver );
			}
		}

		private string GetExecutionEffectFor( Boost boost ) {
			switch( boost.Config.type ) {
				case BoostType.Grow:
					return VFXConfig.VFX_BOOST_EXECUTE_GROW;
				case BoostType.Meteor:
					return VFXConfig.VFX_BOOST_EXECUTE_METEOR;
				case BoostType.Swap:
					return VFXConfig.VFX_BOOST_EXECUTE_SWAP;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Returns null when the option is empty, no boost is active, or the boost refuses the
		/// piece.
		/// </summary>
		private IPuzzlePiece TryTouchPiece( Option<IPuzzlePiece> option, Vec2 position, Boost activeBoost ) {
			IPuzzlePiece currentlyTouched;
			if( option.TryGetValue( out currentlyTouched ) && CanBeTouched( currentlyTouched, activeBoost ) ) {
				return currentlyTouched;
			}
			return null;
		}

		private void TargetPiece( IPuzzlePiece currentlyTouched, Boost activeBoost ) {
			// Clearing this lets the newly targeted piece trigger on its next release.
			_triggeredPiece = null;

			// The old target is removed before the new one is added, so the model holds only the
			// current target.
			_levelPlayModel.TouchedPieces.Remove( _lastTouchedPiece );
			_lastTouchedPiece = currentlyTouched;
			_levelPlayModel.TouchedPieces.Add( _lastTouchedPiece );

			SpawnTargetVFXon( _lastTouchedPiece, activeBoost );
			ServiceLocator.Get<IAudioService>().PlaySFX( AudioConfig.SFX_BOOST_TARGET, 1.0f, 0.0f );

			activeBoost.Target( currentlyTouched );
		}

		private void UnTargetPiece( IPuzzlePiece piece ) {
		}

		private bool CanBeTouched( IPuzzlePiece piece, Boost activeBoost ) {
			if( activeBoost == null )
				return false;
			return activeBoost.CanTarget( piece );
		}

		/// <summary>
		/// Leaves the target effect spawned; DespawnTargetVFX removes it separately.
		/// </summary>
		public void UntouchEverything( bool clearTriggeredPiece = false ) {
			UnTargetPiece( _lastTouchedPiece );
			_levelPlayModel.TouchedPieces.Remove( _lastTouchedPiece );
			_lastTouchedPiece = null;

			if( clearTriggeredPiece ) {
				_triggeredPiece = null;
			}
		}

		/// <summary>
		/// With no active boost every piece is undimmed; otherwise each jelly and each other piece
		/// is dimmed exactly when the boost cannot target it.
		/// </summary>
		public void DimNonTargetablePieces( Boost activeBoost ) {
			//Jellies
			PieceMonitor pieceMonitor = MonoSingletons.Get<PieceMonitor>( true );
			foreach( var jelly in pieceMonitor.LivingJelliesOnBoard ) {
				if( activeBoost == null ) {
					jelly.Dim( false );
				} else {
					jelly.Dim( !activeBoost.CanTarget( jelly ) );
				}
			}
			foreach( var otherPiece in pieceMonitor.NonJellyPiecesOnBoard ) {
				if( activeBoost == null ) {
					otherPiece.Dim( false );
				} else {
					otherPiece.Dim( !activeBoost.CanTarget( otherPiece ) );
				}
			}
		}
	}
}
