/*
 * Starts the game at the start screen and taps its map button twice over. On a fresh start this
 * lands in the first level, with its HUD up and jellies on the board. After that level is won and
 * the game restarted, it lands on world one's map with no level loaded.
 */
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

		[Fact]
		public void OnceTheFirstLevelIsWonLeavingTheStartScreenAfterARestartShowsTheWorldMap()
		{
			Game.WinFirstLevel();
			Game.Restart(SceneState.Initial);

			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => ServiceLocator.Get<ISceneLoadService>().IsInMetaGame, "the map");
			Game.Run("frames 60");
			ISceneLoadService scenes = ServiceLocator.Get<ISceneLoadService>();
			Assert.True(scenes.FindView("World_1").HasValue);
			Assert.False(scenes.FindView(SceneState.InGameUI).HasValue);
			// With no PieceMonitor singleton, no level board was built on the way to the map.
			Assert.False(MonoSingletons.Has<PieceMonitor>());
			Game.AssertNoException();
		}
	}
}
