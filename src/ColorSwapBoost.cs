/*
 * Boost that recolours jelly pieces. Target stores the chosen piece's colour in _color, and
 * ExecuteBoost applies that stored colour to each piece it is given, so Target has to run first.
 */
using DorlaRia;

namespace DorlaRia {
	public class ColorSwapBoost : Boost {
		private PuzzlePieceColor _color;

		public ColorSwapBoost( BoostConfig config ) : base( config ) { }
		
		/// <summary>
		/// The piece's own radius widens the reach; a null piece falls back to Config.radius alone.
		/// </summary>
		public override float GetRadius( IPuzzlePiece piece ) {
			if( piece != null ) {
				return piece.Radius + Config.radius;
			} else {
				return base.GetRadius( piece );
			}
		}

		public override bool CanTarget( IPuzzlePiece piece ) {
			return piece.HasModifier( ModifierType.Jelly );
		}
		
		public override bool MatchPredicate( IPuzzlePiece pieceA, IPuzzlePiece pieceB ) {
			return pieceB.HasModifier( ModifierType.Jelly );
		}

		public override void Target( IPuzzlePiece piece ) {
			_color = piece.PersistentState.Color;
		}

		public override void ExecuteBoost( IPuzzlePiece piece ) {
			piece.SetColor( _color, true );
		}
	}

}
