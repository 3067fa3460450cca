/*
 * Makes a jelly that never blocks and soaks up hits until one would finish it. That final hit
 * collects the piece, aimed at the UI transform of the open collect objective for its type, if
 * there is one.
 */
using UnityEngine;

namespace DorlaRia
{
    public class BadJellyModifier : DestroyOnLastHitModifier
    {
        PuzzlePieceColor _colorWeakness;

        public BadJellyModifier()
        {
            Type = ModifierType.BadJelly;
        }

        public override bool HasBlocker()
        {
            return false;
        }

        /// <summary>
        /// With 3 hitpoints, a hit of 1 leaves 2 and reports 2 through OnHit; at 1 hitpoint the
        /// same hit collects the piece instead of reaching zero.
        /// </summary>
        public override void Hit( Vector2 origin, float damage )
        {
            if ( Hitpoints > (int) damage )
            {
                Hitpoints -= damage;
                Callback( CallbackType.OnHit, (int) Hitpoints );
            }
            else
            {
                ObjectiveDestination = ServiceLocator.Get<IObjectivesService>().ObjectiveLocatorHelper.TryGetObjectiveTransform( ObjectiveConfigType.CollectType, PPiece.PersistentState.TypeAsString() );
                PPiece.Collect( CollectionReason.Hit );
            }
        }
    }
}
