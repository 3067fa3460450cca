using System;
using System.Linq;
using Alsanor.Services.IAPServiceUnifier;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

namespace DorlaRia.Tests
{
	/// <summary>
	/// The end of a level (won, lost, quit, paused), lives, the shops with real and game money,
	/// the starter pack offer and the reminders scheduled after a level.
	/// </summary>
	public class OutcomeAndShopTests
	{
		static IPlayerStateService Player { get { return ServiceLocator.Get<IPlayerStateService>(); } }

		static T View<T>(string scene) where T : Component
		{
			return GameObject.Find(scene).GetComponent<T>();
		}

		static string InfoText()
		{
			return View<InfoPopupUIView>(SceneState.InfoPopup).InfoPopupRoot.Title.text;
		}

		/// <summary>
		/// A player whose save has won level 1 (and seen the map's intro) plays level 2 from the map
		/// with the given lives and coins.
		/// </summary>
		static void StartLevelTwo(int lives = 5, int coins = 0)
		{
			Game.StartWith("{'NodeStates': {'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}}}}}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 99},"
				+ " 'lives': {'type': 'lives', 'amount': " + lives + ", 'LastRenewCycleStart': " + JPTime.Now + "},"
				+ " 'Inventory': {'ResByType': {'hardCurrency': {'type': 'hardCurrency', 'amount': " + coins + "}}}}");
			UnityEngine.Random.InitState(7);
			Game.OpenMap();
			Game.Node("Levels_0001", 2).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.PreGame, "the pre-level screen");
			Game.Run("tap StartLevelRoot.OnPlayButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI && MonoSingletons.Get<TouchController>().IsActive, "level 2 in play");
		}

		/// <summary>
		/// Level 2's goal is its four blockers at the bottom: playing only the new jellies that
		/// drop in at the top never reaches them, so the moves run out.
		/// </summary>
		static void RunOutOfMoves()
		{
			while (Game.Top == SceneState.InGameUI)
			{
				Game.RunUntil(() => Game.Group(g => g.Count >= 3 && g.All(p => p.CachedTransform.position.y > 5)) != null, "a group to play");
				Game.Drag(Game.Group(g => g.Count >= 3 && g.All(p => p.CachedTransform.position.y > 5)).Select(Game.At).ToArray());
			}
			Game.RunUntil(() => Game.Top == SceneState.OutcomeBadge, "the out-of-moves badge");
		}

		[Fact]
		public void WinningTheFirstLevelPaysItsTierRewardsSavesThemAndUnlocksLevelTwo()
		{
			Game.WinFirstLevel();

			Assert.Equal(new[] { "SoftCurrencyA 10", "MidCurrency 1" }, Player.LastWonRewards.Select(r => r.type + " " + r.amount));
			Assert.Equal(10, Player.GetCurrentResourceAmount(ResourceType.SoftCurrencyA));
			Assert.Equal(1, Player.GetNodeState("Levels_0001", 1).LevelState.LastTierFinished);
			Assert.True(Player.GetNodeState("Factory_0001", 1, MapNodeType.Factory).FactoryState.IsBuilt);
			Assert.Equal(InteractionState.Unlocked, Game.Node("Levels_0001", 2).InteractionState);

			Game.Run("tap LevelResultUI.OnButtonPressed");
			Game.RunUntil(() => Game.Top != SceneState.LevelResult && !ServiceLocator.Get<ISceneLoadService>().IsPopping, "the map after the prizes");
			Game.AssertNoException();

			Game.Restart(SceneState.Initial);
			Assert.Equal(10, Player.GetCurrentResourceAmount(ResourceType.SoftCurrencyA));
			Assert.Equal(2, Player.GetMaxLevelUnlocked());
		}

		[Fact]
		public void RunningOutOfMovesCostsALifeAndReplayStartsTheLevelAgain()
		{
			StartLevelTwo();
			RunOutOfMoves();

			Game.Run("tap OutOfMovesPanel.LoseALifeAndContinue");
			Game.RunUntil(() => Game.Top == SceneState.LevelRetry, "the retry screen");
			Assert.Equal(4, Player.GetLivesAmount());
			EndOfRoundLosing panel = View<LevelRetryUIView>(SceneState.LevelRetry).LevelRetryRoot.LosingPanel;
			Assert.True(panel.ReplayButton.gameObject.activeSelf);
			Assert.False(panel.BuyLivesButton.gameObject.activeSelf);

			Game.Run("tap LevelRetryRoot.OnReplayButtonTap");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI && ServiceLocator.Get<ILevelPlayService>().IsPlaying, "level 2 again");
			Assert.Equal(0, ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats().MovesStarted);
			Assert.Equal("Level_W1_002_T1", ServiceLocator.Get<IConfigService>().SelectedLevelConfig.LevelName);
			Game.AssertNoException();
		}

		[Fact]
		public void PauseFreezesTheLevelKeepsTheTogglesAndQuittingAfterAMoveCostsALife()
		{
			Game.StartFirstLevel();
			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Assert.False(MonoSingletons.Get<TouchController>().IsActive);
			Assert.False(View<PauseUIView>(SceneState.Pause).MinusHeart.gameObject.activeSelf);

			Game.Run("tap AudioSettings.OnSFXButtonPressed");
			Game.Run("tap AudioSettings.OnMusicButtonPressed");
			Game.Run("tap VisualSettings.OnMergeHintButtonPressed");
			Game.Run("tap PauseUIAnimated.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI && MonoSingletons.Get<TouchController>().IsActive, "the level again");
			Assert.Equal(new[] { 0, 0, 0 }, new[] { "enable_sfx", "enable_music", "enable_merge_hint" }.Select(key => PlayerPrefs.GetInt(key, 1)));

			Game.Drag("-1 -1", "-0.5 -1", "0 -1");
			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Assert.True(View<PauseUIView>(SceneState.Pause).MinusHeart.gameObject.activeSelf);
			Game.Run("tap PauseUIAnimated.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the map's welcome");
			Assert.Equal(4, Player.GetLivesAmount());

			Game.Restart(SceneState.Initial);
			Assert.Equal(4, Player.GetLivesAmount());
			Assert.False(ServiceLocator.Get<ISettingsService>().IsEnabled(SettingsService.PPREFS_KEY_SFX));
		}

		[Fact]
		public void QuittingALevelSchedulesTheLivesAndComeBackReminders()
		{
			Game.Start(SceneState.Initial);
			Game.QuitFirstLevelToMap(SceneState.InfoPopup);

			CrossPlatformNotification[] reminders = NPBinding.NotificationService.ScheduledLocalNotifications.Values.OrderBy(n => n.FireDate).ToArray();
			Assert.Equal(new[] { 2.5, 168, 336 }, reminders.Select(n => Math.Round((n.FireDate - DateTime.Now).TotalHours, 1)));
			Assert.Equal("Lives refilled!", reminders[0].AndroidProperties.ContentTitle);
			Assert.All(reminders, n => Assert.Equal(LocalNotificationService.NOTIFICATION_TAG, n.AndroidProperties.Tag));
		}
	}
}
