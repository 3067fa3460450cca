/*
 * Pins its piece in place: Configure makes the piece kinematic and reports it as not free to move,
 * and Reset frees it again before the base reset runs.
 */
using UnityEngine;

namespace DorlaRia
{
    public class FixedModifier : BasicModifier
    {
        private bool _freeToMove;

        public FixedModifier(): base()
        {
            Type = ModifierType.Fixed;
        }

        public override bool IsFreeToMove()
        {
            return _freeToMove;
        }

        public override void Configure(ModifierConfig config)
        {
            _freeToMove = false;
            TogglePieceKineticState();

            base.Configure(config);
        }

        public override void Reset()
        {
            _freeToMove = true;
            TogglePieceKineticState();

            base.Reset();
        }
        
        /// <summary>
        /// Reads _freeToMove, so callers must set the field before calling this.
        /// </summary>
        protected void TogglePieceKineticState()
        {
            PPiece.TrySetKinematic(!_freeToMove);
        }
    }
}
