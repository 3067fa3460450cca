/*
 * Boost that enlarges growable pieces by the configured power. While the grow tutorial is active,
 * only the piece carrying the GrowBoostTarget1 tutorial element can be targeted.
 */
using DorlaRia;

namespace DorlaRia {
	public class GrowBoost : Boost {
		public GrowBoost( BoostConfig config ) : base( config ) { }

		public override float GetRadius( IPuzzlePiece piece ) {
			if( piece != null ) {
				return piece.Radius + Config.radius;
			} else {
				return base.GetRadius( piece );
			}
		}

		public override bool CanTarget( IPuzzlePiece piece ) {
		    if (!piece.CanGrow()) {
		        return false;
		    }

		    return !ServiceLocator.Get<IMetaTutorialService>().IsActive("MetaTutorialBoostGrow") ||
		           PieceHasTutorialTarget(piece);
		}
	    
	    private bool PieceHasTutorialTarget(IPuzzlePiece piece)
	    {
	        TutorialUIElement tutorialUIElement = piece.CachedTransform.GetComponentInChildren<TutorialUIElement>();
	        return tutorialUIElement != null && tutorialUIElement.UIElement == UIElement.GrowBoostTarget1;
	    }

		public override bool MatchPredicate( IPuzzlePiece pieceA, IPuzzlePiece pieceB ) {
			return pieceB.CanGrow();
		}

		/// <summary>
		/// Power is truncated to int. With power 3, size 10 grows to 13. Above 12, a piece grows
		/// halfway toward 20 with integer division: size 15 gives (20-15)/2 + 15 = 17.
		/// </summary>
		public override void ExecuteBoost( IPuzzlePiece piece ) {
			int growValue = (int)Config.power;
		    if (piece.Size <= 12) {
		        piece.GrowToSize( piece.Size + growValue, true );
		    } else {
		        piece.GrowToSize((20 - piece.Size) / 2 + piece.Size, true);
		    } 
		}
	}

}
