using System.Linq;
using Xunit;

namespace DorlaRia.Tests
{
	public class LevelTests
	{
		[Fact]
		public void LeavingTheStartScreenTheFirstTimePlaysTheFirstLevel()
		{
			Game.Start(SceneState.Initial);

			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level's HUD");

			Game.RunUntil(() => MonoSingletons.Get<PieceMonitor>().LivingJellyCount > 0, "jellies on the board");
			Game.AssertNoException();
		}
	}
}
