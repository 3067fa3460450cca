/*
 * Moves its piece by a random offset when its player-move countdown runs out. When the move is
 * about to finish, the rigidbody's mass is raised to 101 for a half-second tween toward the chosen
 * offset. The mass is restored before the base finish event fires.
 */
using DG.Tweening;
using UnityEngine;

namespace DorlaRia
{
	public class MoverModifier : PlayerMoveActionModifier
	{
		float _distance;
		Vector2 _targetPositionDebug;
		int _maxIterations = 10;
		float _duration = .5f;
		float _increasedMass = 101;

		public MoverModifier()
		{ 
			Type = ModifierType.Mover;
		}

		public override void Configure(ModifierConfig config)
		{
			base.Configure(config);
			var mover = config as MoverModifierConfig;
			if (mover != null)
			{
				_playerMovesTillAction = mover.PlayerMovesTillAction;
				_movesRemaining = _playerMovesTillAction;
				_movesToAddOnHit = _playerMovesTillAction;
				_resetOnHit = mover.ResetOnHit;
				// Only the first countdown uses the configured value, copied into _movesRemaining
				// above. After each action the base class restarts the count at 1, so the mover
				// then acts on every move.
				_playerMovesTillAction = 1;
				_distance = mover.Distance;
			}
		}

		protected override void DoActionOnFinished()
		{
			var oldMass = PPiece.Rigidbody.mass;
			PPiece.Rigidbody.mass = _increasedMass;
			
			PPiece.CachedTransform.DOBlendableMoveBy((Vector3)Movement(), _duration).OnComplete(() =>
			{
				PPiece.Rigidbody.mass = oldMass;
				base.DoActionOnFinished();
			});

			Callback(CallbackType.OnPlayerMoveAction);
		}
		
		Vector2 Movement()
		{
			var safety = 0;
			Vector2 moveDir;
			var obstacleFreeMoveDir = Vector2.zero;

			// Tries up to 10 random offsets and keeps the longest one. It stops early once an
			// offset reaches 80% of _distance, which is 3.2 for the default distance of 4.
			do
			{
				safety++;

				var randomDir = Random.insideUnitCircle * _distance;

				var currentPos = (Vector2)PPiece.CachedTransform.position;
				var newPos = currentPos + randomDir;

				// Targets are clamped to x in [-2.5, 2.5] and y in [-3.5, 3.5], so near an edge
				// the move gets shorter.
				newPos.x = Mathf.Clamp(newPos.x, -2.5f, 2.5f);
				newPos.y = Mathf.Clamp(newPos.y, -3.5f, 3.5f);

				moveDir = newPos - currentPos;

				if (moveDir.magnitude > obstacleFreeMoveDir.magnitude)
				{
					obstacleFreeMoveDir = moveDir;

					_targetPositionDebug = newPos;
				}

			} while (moveDir.magnitude < _distance * .8f && safety < _maxIterations);

			return obstacleFreeMoveDir;
		}

		protected override void OnDrawGizmos()
		{
			base.OnDrawGizmos();
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(_targetPositionDebug, .375f);
		}
	}
}
