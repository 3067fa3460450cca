/*
 * A blocker variant that collects its piece once hits bring its hit points to zero, and never does
 * so when marked Indestructible. It stops counting as blocked at one remaining point and never
 * merges into another piece.
 */
using FullInspector;
using UnityEngine;

namespace DorlaRia
{
    public class DestroyOnLastHitModifier : BlockerModifier
    {
        public bool Indestructible;

        public DestroyOnLastHitModifier(): base()
        {
            Type = ModifierType.DestroyOnLastHit;
        }

        public override bool IsMergeableInto(IPuzzlePiece puzzlePiece)
        {
            return false;
        }

        public override bool HasBlocker()
        {
            // At exactly 1 point the piece is no longer blocked, so the inherited touch and
            // collect checks pass while one last hit is still needed.
            return Hitpoints > 1 || Indestructible;
        }

        public override void Configure(ModifierConfig config)
        {
            base.Configure(config);
            var theConfig = config as DestroyOnLastHitModifierConfig;
            if(theConfig != null)
            {
                Indestructible = theConfig.Indestructible;
            }
        }

        public override void Hit(Vector2 origin, float damage)
        {
            if (Indestructible)
            {
                // An indestructible piece takes no damage and only reports its current points.
                Callback(CallbackType.OnHit, (int)Hitpoints);
            }
            else
            {

                // For example, 2 points and damage 1 leave 1, which is reported. A second hit
                // reaches 0, so the objective target for this piece's type is looked up and the
                // piece is collected with reason Hit.
                Hitpoints -= damage;
                if (Hitpoints > 0)
                {
                    Callback(CallbackType.OnHit, (int)Hitpoints);
                }
                else
                {
                    ObjectiveDestination = ServiceLocator.Get<IObjectivesService>().ObjectiveLocatorHelper.TryGetObjectiveTransform(ObjectiveConfigType.CollectType, PPiece.PersistentState.TypeAsString());
                    PPiece.Collect(CollectionReason.Hit, 0);
                }
            }
        }

        public override int HitpointsRemaining()
        {
            if (Indestructible)
            {
                return 0;
            }
            return base.HitpointsRemaining();
        }
    }
}
