/*
 * Settings for a cloner modifier: it acts after a count of player moves, five by default, and by
 * default resets that count on hit and infects child pieces.
 */
using FullInspector;

namespace DorlaRia
{
	public class ClonerModifierConfig : ModifierConfig
	{
		public int PlayerMovesTillAction;
		public bool ResetOnHit;
		public bool InfectsChild;
		[InspectorNullable]
		public PuzzlePieceConfig PuzzlePieceConfig;

		public ClonerModifierConfig() : base(ModifierType.Cloner)
		{
            TypeLocked = true;
			
            DisplayName = "BadJellyClonerHitDisplay";
            PlayerMovesTillAction = 5;
            InfectsChild = true;
            ResetOnHit = true;
		}
	}
}
