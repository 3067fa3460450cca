/*
 * Settings for the mover modifier; the defaults lock the type, act every five moves, move up to 4
 * units and reset the countdown on hit.
 */
using FullInspector;

namespace DorlaRia
{
	public class MoverModifierConfig : ModifierConfig
	{
		public int PlayerMovesTillAction;
		public bool ResetOnHit;
		public float Distance;

		public MoverModifierConfig() : base(ModifierType.Mover)
		{
			TypeLocked = true;
			DisplayName = "BadJellyMoverHitDisplay";
			PlayerMovesTillAction = 5;
			Distance = 4f;
			ResetOnHit = true;
		}
	}
}
