/*
 * When its piece is collected, spawns the pieces listed in its config and then runs the base
 * collection. With explicit positions, each config is spawned as it is. Otherwise each piece is
 * placed at the collected piece's position and scaled up from zero.
 */
using System.Linq;
using DG.Tweening;
using FullInspector;
using UnityEngine;

namespace DorlaRia
{
	public class SpawnModifier : BasicModifier
	{
		bool _useExplicitPositions;
		PuzzlePieceConfig[] _puzzlePieceConfigs;

		public SpawnModifier()
		{
			Type = ModifierType.Spawn;
		}

		protected override void OnDrawGizmos()
		{
			base.OnDrawGizmos();

			if (_puzzlePieceConfigs != null)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere(transform.position, _puzzlePiece.Radius + .2f);			
			}
		}

		public override void Configure(ModifierConfig config)
		{
			base.Configure(config);

			var spawnConfig = config as SpawnModifierConfig;
			if (spawnConfig != null)
			{
				_useExplicitPositions = spawnConfig.UseExplicitPositions;
				// Copies the list into an array, so later changes to the config's list do not
				// affect this modifier.
				_puzzlePieceConfigs = spawnConfig.PuzzlePieceConfigs.ToArray();
			}
		}

		public override void Reset()
		{
			base.Reset();
			_puzzlePieceConfigs = null;
			_useExplicitPositions = false;
		}

		public override void GetCollected(CollectionReason collectionReason)
		{
			IPuzzlePieceBuilderService puzzlePieceBuilderService = ServiceLocator.Get<IPuzzlePieceBuilderService>();
			var basePos = PPiece.CachedTransform.position;

			int index = 0;
			foreach (var puzzlePieceConfig in _puzzlePieceConfigs)
			{
				if (_useExplicitPositions)
				{
					puzzlePieceBuilderService.SpawnPuzzlePiece(puzzlePieceConfig);
				}
				else
				{
					// Offsets each piece by 0.001 per index on both axes so the pieces do not
					// start at the same point; the third lands at base + (0.002, 0.002). This
					// writes into the config object itself.
					puzzlePieceConfig.Position = new Vec2(basePos.x + index * 0.001f, basePos.y + index * 0.001f);

					IPuzzlePiece puzzlePiece = puzzlePieceBuilderService.SpawnPuzzlePiece(puzzlePieceConfig);
					var desiredScale = puzzlePiece.CachedTransform.localScale;
					puzzlePiece.CachedTransform.localScale = Vector2.zero;
					// Grows uniformly back to the original x scale over 0.4 seconds.
					puzzlePiece.CachedTransform.DOScale(desiredScale.x, 0.4f);
				}

				++index;
			}

			base.GetCollected(collectionReason);
		}
	}
}
