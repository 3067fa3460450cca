/*
 * Blocker modifier settings: locked type, two hitpoints by default, and current hitpoints start
 * full.
 */
using FullInspector;

namespace DorlaRia
{
	public class BlockerModifierConfig : ModifierConfig
	{
		public int MaxHitpoints;
		public float Hitpoints;

		public BlockerModifierConfig() : base(ModifierType.Blocker)
		{
			TypeLocked = true;
			MaxHitpoints = 2;
			// Assigned after MaxHitpoints so a new blocker starts at full health, 2 of 2.
			Hitpoints = MaxHitpoints;

			DisplayName = "ChainDisplay";
		}
	}
}
