/*
 * A PuzzlePiece with empty rigidbody reset and FixedUpdate overrides that skip the base versions.
 */
namespace DorlaRia
{
	public class WaterPiece : PuzzlePiece
	{
		public WaterPiece()
		{
		}

		protected override void ResetRigidbody()
		{

		}
		protected override void FixedUpdate()
		{
		}
	}
}
