/*
 * Blocks its piece while Hitpoints stays above zero. While blocked, the piece counts as active and
 * cannot be touched, collected or merged into another piece. Each hit subtracts damage and reports
 * the remaining points through OnHit, and Reset refills Hitpoints from MaxHitpoints.
 */
using DG.Tweening;
using UnityEngine;

namespace DorlaRia
{
    public class BlockerModifier: BasicModifier
    {
        public int MaxHitpoints;
        /// <summary>
        /// Stored as a float so fractional damage adds up; OnHit and HitpointsRemaining see it
        /// truncated to int.
        /// </summary>
        public float Hitpoints;

        public Option<RectTransform> ObjectiveDestination;

        public bool IsCurrentObjective
        {
            get
            {
                // Asks the objectives service whether collecting this piece's persistent-state
                // type is a current objective.
                return ServiceLocator.Get<IObjectivesService>().IsCurrentObjective(ObjectiveConfigType.CollectType, PPiece.PersistentState.TypeAsString());
            }
        }

        public BlockerModifier(): base()
        {
            Type = ModifierType.Blocker;
        }

        public override void Configure(ModifierConfig config)
        {
            base.Configure(config);

            var blockerModifierConfig = config as BlockerModifierConfig;
            if(blockerModifierConfig != null)
            {
                MaxHitpoints = blockerModifierConfig.MaxHitpoints;
                // The config sets the starting points separately from the maximum, so a blocker
                // can begin below full; only Reset copies MaxHitpoints over it.
                Hitpoints = blockerModifierConfig.Hitpoints;
            }
        }

        public override void Reset()
        {
            base.Reset();

            Hitpoints = MaxHitpoints;
        }

        public override bool IsActive()
        {
            return HasBlocker();
        }

        public override bool HasBlocker()
        {
            return Hitpoints > 0;
        }

        public override void Hit(Vector2 origin, float damage)
        {
            // Hits on an already cleared blocker are ignored. For example, 3 points and damage 1.5
            // leave 1.5, and OnHit receives 1.
            if (Hitpoints > 0)
            {
                Hitpoints -= damage;
                Callback(CallbackType.OnHit, (int)Hitpoints);
            }
        }

        public override int HitpointsRemaining()
        {
            return (int)Hitpoints;
        }
 
        public override bool IsTouchable(PuzzlePieceColor color)
        {
            return !HasBlocker();
        }

        public override bool IsCollectable()
        {
            return !HasBlocker();
        }

        public override bool IsMergeableInto(IPuzzlePiece puzzlePiece)
        {
            return !HasBlocker();
        }
    }
}
