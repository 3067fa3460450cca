/*
 * A countdown modifier that, when its player-move action fires, spawns a configured piece at its
 * own position and can make each spawned piece a cloner too. Configure loads the countdown and
 * spawn settings. DoActionOnFinished builds the spawn config through ConfigWithInfection, spawns
 * the piece and then raises OnPlayerMoveAction.
 */
using System.Collections.Generic;

namespace DorlaRia
{
    public class ClonerModifier : PlayerMoveActionModifier
    {
        private bool _infectsChild = false;
        private PuzzlePieceConfig _puzzlePieceConfig;

        public ClonerModifier() : base()
        {
            Type = ModifierType.Cloner;
        }

        public override void Configure(ModifierConfig config)
        {
            base.Configure(config);

            var clonerModifierConfig = config as ClonerModifierConfig;
            if(clonerModifierConfig != null)
            {
                _playerMovesTillAction = clonerModifierConfig.PlayerMovesTillAction;
                // The remaining count and the count added back on a hit both start at the
                // configured number of moves.
                _movesRemaining = _playerMovesTillAction;
                _movesToAddOnHit = _playerMovesTillAction;
                _resetOnHit = clonerModifierConfig.ResetOnHit;
                _infectsChild = clonerModifierConfig.InfectsChild;
                _puzzlePieceConfig = clonerModifierConfig.PuzzlePieceConfig;
            }
        }

        public override void Reset()
        {
            base.Reset();
            _puzzlePieceConfig = null;
            // After Reset, the action spawns nothing until Configure supplies a new piece config.
            _infectsChild = false;
        }

        protected override void DoActionOnFinished()
        {
            base.DoActionOnFinished();
            if (_puzzlePieceConfig != null)
            {
                var pieceBuilderService = ServiceLocator.Get<IPuzzlePieceBuilderService>();
                var position = PPiece.CachedTransform.position;
                // Without infection this returns the stored config itself, so the Position
                // assignment below writes into that stored config.
                var puzzlePieceConfig = ConfigWithInfection(_puzzlePieceConfig);
                puzzlePieceConfig.Position = new Vec2(position);
                pieceBuilderService.SpawnPuzzlePiece(puzzlePieceConfig);
                Callback(CallbackType.OnPlayerMoveAction);
            }
        }

        PuzzlePieceConfig ConfigWithInfection(PuzzlePieceConfig config)
        {
            if (!_infectsChild)
            {
                return config;
            }

            var theClone = config.Clone();
            // The child is cloned from the untouched config, so it keeps the original modifier
            // list. For example, a config with Blocker and Cloner spawns a piece with Blocker plus
            // a fresh infecting Cloner, whose own spawn replaces the Cloner entry the same way.
            var cloneChild = config.Clone();
            var newClonerModifierConfig = new ClonerModifierConfig();
            newClonerModifierConfig.PlayerMovesTillAction = _playerMovesTillAction;
            newClonerModifierConfig.PuzzlePieceConfig = cloneChild;
            newClonerModifierConfig.InfectsChild = true;
            newClonerModifierConfig.ResetOnHit = _resetOnHit;
            var mods = new List<ModifierConfig>(theClone.ModifierConfigs);
            mods.RemoveAll(modConfig => modConfig.Type == ModifierType.Cloner);
            mods.Add(newClonerModifierConfig);
            theClone.ModifierConfigs = mods.ToArray();

            return theClone;
        }
    }
}
