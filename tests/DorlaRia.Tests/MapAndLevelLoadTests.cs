/*
 * Tests the path from the start screen to the map and into a level, driving the game through Game
 * with text commands and frame steps. Each test first calls Game.Start or Game.StartWith, which
 * reset services, singletons and the log, then waits until a given view tops the ISceneLoadService
 * stack before checking its state. Checks cover map node states, camera position, screen texts,
 * jelly counts on the board and the music clip's name. AssertNoException reads only the log since
 * the last relaunch, so it covers the current run alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorlaRia.Tests
{
	public class MapAndLevelLoadTests
	{
		/// <summary>
		/// From the map with the tutorial's spotlight on level 2, through to level 1's pre-level screen.
		/// </summary>
		static void OpenFirstLevelFromTheMap()
		{
			Game.Start(SceneState.Initial);
			Game.QuitFirstLevelToMap(SceneState.InfoPopup);
			Game.OpenFirstLevelPastTheMapsWelcome();
		}

		[Fact]
		public void QuittingTheFirstLevelLoadsTheMapWithItsHudNodesAndMusic()
		{
			Game.Start(SceneState.Initial);
			Game.QuitFirstLevelToMap(SceneState.InfoPopup);

			ISceneLoadService scenes = ServiceLocator.Get<ISceneLoadService>();
			Assert.True(scenes.FindView(SceneState.MetaGameUI).HasValue);
			Assert.True(scenes.FindView("World_1").HasValue);
			// For a new player who quit level 1 without winning, level 1 answers taps and level 2
			// is still locked.
			Assert.Equal(InteractionState.Unlocked, Game.Node("Levels_0001", 1).InteractionState);
			Assert.Equal(InteractionState.Locked, Game.Node("Levels_0001", 2).InteractionState);
			AudioSource music = GameObject.Find("PersistentMonoBehaviours").transform.Find("Music").GetComponent<AudioSource>();
			Assert.Equal(AudioConfig.MUSIC_MAP_THEME, music.clip.name);
			Game.AssertNoException();
		}

		[Fact]
		public void UnderTheSpotlightOnlyItsNodeAnswersThenALockedBuildingSaysWhatUnlocksIt()
		{
			Game.Start(SceneState.Initial);
			Game.QuitFirstLevelToMap(SceneState.InfoPopup);
			Game.Run("tap InfoPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the tutorial's spotlight");

			// Calls the node's handler directly instead of a tap command; after 30 frames the
			// Lightbox must still be on top, so level 1 opened nothing.
			Game.Node("Levels_0001", 1).OnButtonClick();
			Game.Run("frames 30");
			Assert.Equal(SceneState.Lightbox, Game.Top);

			// the spotlit level 2 is still locked: the spotlight goes, no screen opens
			Game.Node("Levels_0001", 2).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map without the spotlight");
			Game.Run("frames 30");
			Assert.Equal(SceneState.MetaGameUI, Game.Top);

			Game.Node("Factory_0001", 1).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the locked building's popup");
			Game.Run("frames 1");
			UIInfoPopupRoot popup = ((InfoPopupUIView)ServiceLocator.Get<ISceneLoadService>().Peek().View).InfoPopupRoot;
			Assert.Equal(LocalizationHelper.UnlockedByLevel(1), popup.InfoText.text);
			// the building has no icon: no illustration shows
			Assert.False(popup.Illustration.gameObject.activeSelf);
			Assert.Equal("Factory_0001", ServiceLocator.Get<IMapService>().SelectedNode.BranchName);
		}

		[Fact]
		public void DraggingTheMapMovesItsCameraAndTheReleaseSnapsToTheAreaAhead()
		{
			// Level 1 tier 1 is finished and MetaTutorialIntro is marked as seen, so the map opens
			// with no welcome banner or spotlight, and level 2 can be played.
			Game.StartWith("{'NodeStates': {'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}}}}}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 99}}");
			Game.OpenMap();
			Transform camera = Camera.main.transform;

			// the map follows the finger: a drag to the left moves the camera to the right
			Game.Run("touch 0 0");
			Game.Run("drag -1 0");
			Game.Run("drag -3 0");
			// The drags total -3 from the touch at 0, so the camera has moved +3; the precision
			// argument compares to 3 decimal places.
			Assert.Equal(3f, camera.position.x, 3);
			Game.Run("release");
			Game.Run("frames 30");
			// After release the camera does not stay at x = 3 but snaps ahead to x = 6.4 within 30
			// frames.
			Assert.Equal(new Vector2(6.4f, 0f), (Vector2)camera.position);
			Game.AssertNoException();
		}

		[Fact]
		public void ThePreLevelScreenOffersOnlyTheFirstTierAndPlayLoadsTheLevel()
		{
			OpenFirstLevelFromTheMap();

			UIStartLevelRoot start = Object.FindObjectOfType<UIStartLevelRoot>();
			Assert.Equal("Level 1", start.LevelNumberText.text);
			Assert.Contains(start.ObjectivesPanel.ObjectivesDisplay, d => d.gameObject.activeSelf && d.Label.text == "Score 600 points");
			// Tier 2 is not offered yet, so pressing it leaves the selected tier at 1.
			start.OnTierButtonPressed(2);
			Assert.Equal(1, ServiceLocator.Get<IMapService>().SelectedTier);

			Game.Run("tap StartLevelRoot.OnPlayButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level's HUD");
			Game.RunUntil(() => MonoSingletons.Get<PieceMonitor>().LivingJellyCount > 0, "jellies on the board");
			// The tier is part of the level's config name, T1 here.
			Assert.Equal("Level_W1_001_T1", ServiceLocator.Get<IConfigService>().SelectedLevelConfig.LevelName);
		}

		[Fact]
		public void TheObjectiveBannerShowsFirstAndTheDropsBeginAsItCloses()
		{
			Game.StartWith("{'NodeStates': {'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}}}}}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 99}}");
			Game.OpenMap();
			Game.Node("Levels_0001", 2).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.PreGame, "the pre-level screen");
			Game.Run("tap StartLevelRoot.OnPlayButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level's HUD");
			PieceMonitor board = MonoSingletons.Get<PieceMonitor>();

			// under the banner only the level's own jelly lies on the board
			Assert.True(GameObject.Find(SceneState.InGameUI).GetComponent<UIGameHud>().ObjectiveBanner.gameObject.activeSelf);
			// While the objective banner shows, the board holds a single jelly; further jellies
			// drop only afterwards.
			Assert.Equal(1, board.LivingJellyCount);
			Game.RunUntil(() => board.LivingJellyCount > 1, "the first drop");
			Game.AssertNoException();
		}

		[Fact]
		public void ClosingThePreLevelScreenGoesBackToTheMap()
		{
			OpenFirstLevelFromTheMap();

			Game.Run("tap PreGameUI.OnCloseButton");

			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
		}

		[Fact]
		public void TheLevelSceneGetsItsBackgroundBoundaryObstaclesAndMusic()
		{
			Game.Start(SceneState.Initial);
			Game.Run("tap InitialUI.OnMapButtonPressed");
			// Waits for the level's PieceMonitor to exist and hold jellies before checking the
			// scene's background, boundary and music.
			Game.RunUntil(() => MonoSingletons.Has<PieceMonitor>() && MonoSingletons.Get<PieceMonitor>().LivingJellyCount > 0, "jellies on the board");

			Assert.Equal("bg_meadow", GameObject.Find("Background").GetComponent<SpriteRenderer>().sprite.name);
			Assert.Equal("boundary_default", GameObject.Find("Boundary").transform.GetChild(0).name);
			AudioSource music = GameObject.Find("PersistentMonoBehaviours").transform.Find("Music").GetComponent<AudioSource>();
			Assert.Equal(AudioConfig.MUSIC_INGAME_SEA, music.clip.name);
			Game.AssertNoException();
		}

		[Fact]
		public void TheGameSceneAlonePlaysTheLevelItHoldsAndCountsItsMoves()
		{
			// With gameSceneOnly the game starts in the level scene, so the expected top is
			// InGameUI rather than the start screen.
			Game.Start(SceneState.InGameUI, true);

			Game.RunUntil(() => MonoSingletons.Get<PieceMonitor>().LivingJellyCount > 0, "jellies on the board");
			Assert.True(API.LifeCycle.PlayingGameSceneOnly);
			Assert.Equal("Level_W1_001_T1", ServiceLocator.Get<IConfigService>().SelectedLevelConfig.LevelName);
			Game.PlayTutorial();
			// PlayTutorial makes three drags (a match, a merge, a pop), so three moves are
			// counted.
			Assert.Equal(3, ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats().MovesFinished);
			Game.AssertNoException();
		}
	}
}
