/*
 * Settings for a growing-block modifier; the defaults lock the type, clear the display name, and
 * set five moves per action and a 0.4 step width.
 */
using FullInspector;

namespace DorlaRia
{
	public class GrowingBlockModifierConfig : ModifierConfig
	{
		public int PlayerMovesTillAction;
		public bool ResetOnHit;

		public int[] pattern = new int[9];
		public int MaxPieces;

		[InspectorNullable]
		public PuzzlePieceConfig PuzzlePieceConfig;
		public float StepWidth;

		public GrowingBlockModifierConfig() : base(ModifierType.GrowingBlock)
		{
			TypeLocked = true;
			DisplayName = null;
			PlayerMovesTillAction = 5;
			StepWidth = 0.4f;
		}
	}
}
