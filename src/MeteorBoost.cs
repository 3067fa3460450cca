/*
 * Boost that strikes obstacle pieces. A piece qualifies when it has a BadJelly modifier, a
 * DestroyOnLastHit modifier with hitpoints left, or a Blocker modifier that still holds a blocker.
 * CanTarget and MatchPredicate both use that test; while the meteor tutorial is active, CanTarget
 * also requires the MeteorBoostTarget1 element. ExecuteBoost hits the piece with the configured
 * power.
 */
using UnityEngine;

namespace DorlaRia {

	public class MeteorBoost : Boost {
		public MeteorBoost( BoostConfig config ) : base( config ) { }

		public override bool CanTarget( IPuzzlePiece piece ) {
		    return ServiceLocator.Get<IMetaTutorialService>().IsActive("MetaTutorialBoostMeteor")
		               ? HasRequiredModifier(piece) && PieceHasTutorialTarget(piece)
		               : HasRequiredModifier(piece);
		}

	    private bool HasRequiredModifier(IPuzzlePiece piece) {
	        if (piece.HasModifier(ModifierType.BadJelly)) {
	            return true;
	        }

	        // A DestroyOnLastHit piece with zero hitpoints left falls through to the Blocker
	        // check.
	        if (piece.HasModifier(ModifierType.DestroyOnLastHit) && piece.HitpointsRemaing() > 0) {
	            return true;
	        }

	        var maybeBlocker = piece.GetModifier(ModifierType.Blocker);
	        if (!maybeBlocker.HasValue) {
	            return false;
	        }

	        return maybeBlocker.Value.HasBlocker();
	    }
	    
	    private bool PieceHasTutorialTarget(IPuzzlePiece piece)
	    {
	        TutorialUIElement tutorialUIElement = piece.CachedTransform.GetComponentInChildren<TutorialUIElement>();
	        return tutorialUIElement != null && tutorialUIElement.UIElement == UIElement.MeteorBoostTarget1;
	    }

		public override bool MatchPredicate( IPuzzlePiece pieceA, IPuzzlePiece pieceB ) {
			return HasRequiredModifier(pieceB);
		}

		public override void ExecuteBoost( IPuzzlePiece piece ) {
			piece.Hit(Vector2.zero, GetPower(), default(HitInfo), 0);
		}
	}

}
