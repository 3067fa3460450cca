using UnityEngine;
using Xunit;

namespace DorlaRia.Tests
{
	/// <summary>
	/// The meta jobs on the map: tutorials and spotlight, monuments, factories, resource cards,
	/// the world hub and the HUD's currencies.
	/// </summary>
	public class MetaTests
	{
		static IPlayerStateService PlayerState
		{
			get { return ServiceLocator.Get<IPlayerStateService>(); }
		}

		static T TopView<T>() where T : BasicView
		{
			return (T)ServiceLocator.Get<ISceneLoadService>().Peek().View;
		}

		/// <summary>
		/// From the start screen into the first level and out of it to the map, as a new player.
		/// </summary>
		static void QuitFirstLevelToMap(string expectedTop)
		{
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level's HUD");
			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Game.Run("tap PauseUIAnimated.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == expectedTop, expectedTop);
		}

		[Fact]
		public void TheMapsIntroSpotlightsTheNextLevelWithItsMessageAndArrowAndIsNotShownAgain()
		{
			Game.Start(SceneState.Initial);
			QuitFirstLevelToMap(SceneState.InfoPopup);
			Game.Run("tap InfoPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the tutorial's spotlight");
			Game.Run("frames 30");

			UILightboxRoot lightbox = TopView<LightboxUIView>().LightboxRoot;
			Vector3 node = MonoSingletons.Get<MapNodeMonitor>().Get("Levels_0001", 2).Value.transform.position;
			Assert.Equal(node, lightbox.LightboxController.Reticle.rectTransform.position);
			Assert.Equal("Tap the next level to keep going.", lightbox.MessageBox.MessageText.text);
			Assert.True(lightbox.Arrow.Mover.Hand.activeSelf);
			Assert.True(MonoSingletons.Get<MapCameraControl>().DisableUserMovement);
			Assert.Equal(2, PlayerState.StepToContinueMetaTutorial("MetaTutorialIntro").Value);

			Game.Run("tap LightboxUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Assert.False(MonoSingletons.Get<MapCameraControl>().DisableUserMovement);

			Game.Restart(SceneState.Initial);
			QuitFirstLevelToMap(SceneState.MetaGameUI);
			Game.Run("frames 60");
			Assert.Equal(SceneState.MetaGameUI, Game.Top);
			Game.AssertNoException();
		}
	}
}
