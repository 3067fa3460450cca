using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
	/// <summary>
	/// Collects boosts charged during a round, one per type. After EndRound it resolves them one
	/// per EndRound call, around the last matched piece.
	/// </summary>
	public class LevelPlayBoostsResolver
	{
		#region Fields
	
		private IPuzzlePiece                      _boostTarget;
		private Vector3                           _boostTargetPosition;
		private LevelPlayModel                    _levelPlayModel;
		private bool                              _resolving;
		 
		private readonly Dictionary <BoostType, Boost> _chargedByType = new Dictionary <BoostType, Boost> ();
		private readonly Queue <Boost>                 _toResolve     = new Queue <Boost> (3);

		#endregion

		#region Constructor

		public LevelPlayBoostsResolver (LevelPlayModel model)
		{
			_levelPlayModel = model;
		}

		#endregion

		#region Init, configuration and cleanup

		public void Cleanup ()
		{
			_chargedByType.Clear ();
			_levelPlayModel = null;
			_toResolve.Clear ();
		}

		#endregion

		#region Public methods

		public void EndRound()
		{
			if (!_resolving && _chargedByType.Count > 0) {
				_resolving = true;
				// Queue order follows dictionary enumeration, which is not guaranteed to match
				// charge order.
				foreach (var boost in _chargedByType.Values) {
					_toResolve.Enqueue (boost);
				}
				_chargedByType.Clear ();
				ResolveNext ();
			} else if(_resolving) {
				// While resolving, each later EndRound call resolves the next queued boost.
				ResolveNext ();
			}
		}

		private void ResolveNext ()
		{
			if (_toResolve.Count > 0) {
				var boost = _toResolve.Dequeue ();
				ResolveBoostModifierAction (boost);
			} else {
				_resolving = false;
				// Clearing the target leaves the next round's charges untargeted until HandleMatch
				// runs.
				_boostTarget = null;
			}
		}

		public void HandleMatch (List <IPuzzlePiece> matchedPieces)
		{
			if (matchedPieces == null || matchedPieces.Count < 1) {
				return;
			}

			_boostTarget = matchedPieces [matchedPieces.Count - 1];
		}

		public void ChargeBoost (BoostConfig boostConfig)
		{
			// Charges are ignored while queued boosts are being resolved.
			if(!_resolving) {
				if (!_chargedByType.ContainsKey (boostConfig.type)) {
					_chargedByType [boostConfig.type] = BoostFactory.Create (boostConfig);
				} else {
					// Charging an existing type again updates that instance rather than adding a
					// second one.
					_chargedByType [boostConfig.type].ChargedWithConfig (boostConfig);
				}

				if (_boostTarget != null) {
					_chargedByType [boostConfig.type].Target (_boostTarget);
					// Resolution uses only this copied position. If no match has set a target, the
					// previous position stays.
					_boostTargetPosition = _boostTarget.CachedTransform.position;
				}
			}
		}

		#endregion

		#region Private methods

		private void ResolveBoostModifierAction(Boost boost)
		{
			if (boost != null) {
				var neighbours = _levelPlayModel.GetNeighbours (
					null,
					_boostTargetPosition,
					boost.GetRadius (null),
					boost.MatchPredicate);

				// A boost with no pieces in range is dropped without executing.
				if (neighbours.Count > 0) {
					ServiceLocator.Get <ILevelPlayService> ().ExecuteBoost (boost, neighbours);
				}
			}
		}

		#endregion
	}
}
