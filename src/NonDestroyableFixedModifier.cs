/*
 * A non-destroyable modifier that keeps its piece kinematic while it is indestructible, and counts
 * as free to move only once it can be hit.
 */
namespace DorlaRia
{
	public class NonDestroyableFixedModifier : NonDestroyableModifier
	{
		public NonDestroyableFixedModifier()
		{
			Type = ModifierType.NonDestroyableFixed;
		}

		public override bool IsFreeToMove()
		{
			return IsAffectedByExplosions();
		}

		public override void SetDestroyable(bool state)
		{
			base.SetDestroyable(state);
			PPiece.TrySetKinematic(!state);
		}
	}
}
