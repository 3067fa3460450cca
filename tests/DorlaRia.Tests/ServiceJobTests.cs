/*
 * Drives the game through its test host and checks the services around play: the signed save and
 * its migration, the forced-update gate, the exception reporter, audio and settings persistence,
 * the back button, sign-in and social login without a network, offline configs and shipped data,
 * funnel and round tracking, the cheat unlock, and mission claims. Each fact begins with
 * Game.Start or Game.StartWith, directly or through OpenTheMapAsAnAdvancedPlayer, before any other
 * Game call. The helpers below build on that start. Tests share the data directory named by
 * DORLARIA_DATA and the static JPEnvironment.Config.CanCheat flag, which the cheat test resets on
 * its way out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ParsedException = Alsanor.Services.ErrorAnalytics.ParsedException;
using DorlaRia.API;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace DorlaRia.Tests
{
	/// <summary>
	/// The service jobs: save, version gate, error recovery, audio, settings, missions, back button
	/// and the offline stand-ins behind them.
	/// </summary>
	public class ServiceJobTests
	{
		/// <summary>
		/// Resolved through the service locator on every read, so code after Game.Restart gets
		/// whatever state service the locator holds at that moment rather than one captured
		/// earlier.
		/// </summary>
		static IPlayerStateService PlayerState
		{
			get { return ServiceLocator.Get<IPlayerStateService>(); }
		}

		/// <summary>
		/// The Escape key is the host's back button. The 30 frames give the resulting scene change
		/// time to finish before callers read Game.Top.
		/// </summary>
		static void PressBack()
		{
			Game.Run("key Escape");
			Game.Run("frames 30");
		}

		/// <summary>
		/// Into the first level with its tutorial already seen, past the objective banner.
		/// </summary>
		static void PlayFirstLevel()
		{
			// Marking the basic tutorial finished first means the first level opens without its
			// teaching steps. The map button on the start screen then leads straight to the
			// level's HUD.
			PlayerState.MarkTutorialFinished("TutorialBasicV3");
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level's HUD");
			// The whole-screen tap dismisses the objective banner, and the 60 frames let it close
			// before the test acts on the board.
			Game.Run("tap InGameUI.OnWholeScreenButtonPressed");
			Game.Run("frames 60");
		}

		/// <summary>
		/// A player past the first area: its three levels won with three stars, its monument built
		/// and the map's intro seen; then onto the map.
		/// </summary>
		static void OpenTheMapAsAnAdvancedPlayer()
		{
			// The save gives tier 3 as finished on levels 1 to 3, marks the monument at node 4 as
			// built and marks the map intro as seen, so the map opens with no intro in the way.
			Game.StartWith("{'NodeStates': {'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 3},"
				+ " '2': {'LastTierFinished': 3}, '3': {'LastTierFinished': 3}}}}, 'Monuments': {'NodeStatesByBranch': {"
				+ " 'Levels_0001': {'4': {'IsBuilt': true}}}}}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 99}}");
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => ServiceLocator.Get<ISceneLoadService>().IsInMetaGame, "the map");
			Game.Run("frames 30");
		}

		/// <summary>
		/// Returns null when no row with that id is on screen, because Array.Find yields the
		/// default for a reference type. The missions test relies on this to show that a claimed
		/// row has left the list.
		/// </summary>
		static MissionsUIListElement MissionRow(string id)
		{
			return Array.Find(UnityEngine.Object.FindObjectsOfType<MissionsUIListElement>(), row => row.MissionId == id);
		}

		static string SaveFile
		{
			// Path.Combine throws when the environment variable is unset, so the host must set
			// DORLARIA_DATA before these tests read the save.
			get { return Path.Combine(Environment.GetEnvironmentVariable("DORLARIA_DATA"), "PlayerState.json"); }
		}

		[Fact]
		public void TheSaveIsSignedAndReadOnTheNextStartAndATamperedSaveIsRefused()
		{
			Game.Start(SceneState.Initial);
			PlayerState.GivePlayerResources(new List<Resource> { new Resource(ResourceType.HardCurrency, 7) });
			// the app goes to the background: the state is saved
			EngineHost.SendApplicationPause(true);
			bool? synced = null;
			// The callback records the sync result, and synced stays null if it never runs.
			// Assert.False on a nullable fails for null, so the final check needs the callback to
			// have run and reported false.
			PlayerState.SyncUser(ok => synced = ok);

			Game.Restart(SceneState.Initial);
			Assert.Equal(7, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));

			JObject file = JObject.Parse(File.ReadAllText(SaveFile));
			// Only the payload under "data" is edited, from 7 to 700 coins, while the stored
			// signature is left as it was. At the next start the signature check fails, the save
			// is refused and the player has 0 coins, not 7 or 700.
			file["data"] = ((string)file["data"]).Replace("\"amount\": 7", "\"amount\": 700");
			File.WriteAllText(SaveFile, file.ToString());
			Game.Restart(SceneState.Initial);

			Assert.Equal(0, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Assert.Contains(Game.Log, line => line.Contains("signature does not match"));
			Assert.False(synced);
			Game.AssertNoException();
		}

		[Fact]
		public void AnOldSaveIsMigratedAndThePlayerIsToldWhatChanged()
		{
			Game.Start(SceneState.Initial);
			// a version 2 save as the older game wrote it: stars per level, no soft currency yet
			string old = "{'UnlockedFeatures': 3, 'NodeStates': {'Levels': {'NodeStatesByBranch': {'Levels_0001': {"
				+ "'1': {'LastTierFinished': 3}, '2': {'LastTierFinished': 2}}}}}, 'Inventory': {'ResByType': {"
				+ "'hardCurrency': {'type': 'hardCurrency', 'amount': 12}}}, 'TimeStamp': '2020-01-01T00:00:00Z'}";
			// Writing through a DataStore at version 2 puts the old-format save where the game
			// reads its player state. The restart then has to migrate it and opens on the info
			// popup.
			new DataStore<JObject>("PlayerState", 2).WriteData(JObject.Parse(old));

			Game.Restart(SceneState.InfoPopup);

			// After migration the player holds 5 of soft currency A, which the old save never had,
			// and still holds the 12 coins it did have.
			Assert.Equal(5, PlayerState.GetCurrentResourceAmount(ResourceType.SoftCurrencyA));
			Assert.Equal(12, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Assert.True(GameObject.Find("InfoPopupRoot").GetComponent<UIInfoPopupRoot>().PostUpdateInfoThing.activeSelf);
			Game.AssertNoException();
		}

		[Fact]
		public void AForcedUpdateBlocksTheGameAndOnlyOpensTheStore()
		{
			// Starting at the Load scene means the version check has not run yet, so raising
			// MinClientVersion above the client's 1.0.0 here is what sends the game to the update
			// popup.
			Game.Start(SceneState.Load);
			// a config that asks for a newer client than this one (1.0.0)
			ServiceLocator.Get<IConfigService>().GetConfig<GameConfig>().Value.MinClientVersion = "1.0.1";
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the update popup");
			UIInfoPopupRoot popup = GameObject.Find("InfoPopupRoot").GetComponent<UIInfoPopupRoot>();
			Game.Run("frames 2");

			// With no close button and no second button, the first button is the only way out. It
			// opens the store and the popup stays on top.
			Assert.False(popup.CloseButton.gameObject.activeSelf);
			Assert.False(popup.SecondButton.gameObject.activeSelf);
			Game.Run("tap InfoPopupRoot.OnFirstButtonTap");
			Game.Run("frames 30");

			Assert.Contains("Log Application.OpenURL: " + LifeCycle.APP_STORE_URL_ANDROID, Game.Log);
			Assert.Equal(SceneState.InfoPopup, Game.Top);
			Game.AssertNoException();
		}

		[Fact]
		public void AnExceptionInAHandlerShowsTheReportAndOkResetsThePlayerStateAndReloads()
		{
			Game.Start(SceneState.Initial);
			PlayerState.GivePlayerResources(new List<Resource> { new Resource(ResourceType.HardCurrency, 7) });
			PlayFirstLevel();

			// The cheat panel's throw button raises an exception inside a UI handler. The reporter
			// then shows the exception text, ending in the not-whitelisted message, and blocks
			// interaction until OK is pressed.
			Game.Run("tap Cheats.OnThrowPressed");
			Game.Run("frames 2");
			UIExceptionReporter reporter = MonoSingletons.Get<UIExceptionReporter>();
			Assert.True(reporter.Visuals.activeSelf);
			Assert.EndsWith("DorlaRia.GamePlayException: " + ExceptionHandler.NotWhiteListedExceptionMsg, reporter.ExceptionReportLabel.text);
			Assert.True(MonoSingletons.Get<UIInteractionBlocker>().IsBlocking);

			Game.Run("tap ExceptionReporter.OnOKButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Initial, "the start screen after the reload");
			// The 7 coins given before the level are gone after OK, since the reload starts from a
			// reset player state.
			Assert.Equal(0, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));
			// Exactly one line starting with "Exception" means the reset and reload themselves
			// logged no further exception.
			Assert.Single(Game.Log, line => line.StartsWith("Exception"));
		}

		[Fact]
		public void MusicFollowsTheGameAndTheSoundTogglesAreSavedAndHonoured()
		{
			Game.Start(SceneState.Initial);
			Transform sources = GameObject.Find("PersistentMonoBehaviours").transform;
			// Music follows the scene: the start theme on the start screen, the sea theme once the
			// level is in play.
			Assert.Equal(AudioConfig.MUSIC_START_THEME, sources.Find("Music").GetComponent<AudioSource>().clip.name);
			PlayFirstLevel();
			Assert.Equal(AudioConfig.MUSIC_INGAME_SEA, sources.Find("Music").GetComponent<AudioSource>().clip.name);

			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Game.Run("tap AudioSettings.OnMusicButtonPressed");
			Game.Run("tap AudioSettings.OnSFXButtonPressed");
			Assert.True(sources.Find("Music").GetComponent<AudioSource>().mute);
			Assert.True(sources.Find("SFX").GetComponent<AudioSource>().mute);
			Game.Run("tap PauseUIAnimated.OnCloseButton");
			Game.Run("frames 30");
			Game.Restart(SceneState.Initial);

			// The transform is looked up again after the restart rather than reused from before
			// it.
			sources = GameObject.Find("PersistentMonoBehaviours").transform;
			Assert.True(sources.Find("Music").GetComponent<AudioSource>().mute);
			// The SFX toggle silences the pitched effects source too once the settings are read
			// back at the next start.
			Assert.True(sources.Find("PitchedSFX").GetComponent<AudioSource>().mute);
			Game.AssertNoException();
		}

		[Fact]
		public void TheBackButtonPausesALevelAndClosesThePause()
		{
			Game.Start(SceneState.Initial);
			PlayFirstLevel();

			PressBack();
			Assert.Equal(SceneState.Pause, Game.Top);
			PressBack();
			Assert.Equal(SceneState.InGameUI, Game.Top);
			Game.AssertNoException();
		}

		[Fact]
		public void WithoutSbsSignInTheIdentityGateHoldsAndNoConflictArises()
		{
			Game.Start(SceneState.Initial);
			ISocialdentityService identity = ServiceLocator.Get<ISocialdentityService>();
			// Without a sign-in on this host, the first sign-in attempt never reaches validation,
			// stays logged out and leaves no identity conflict to resolve.
			identity.TryFirstSignIn();

			Assert.DoesNotContain("Log SOCIAL ID SERVICE: validating", Game.Log);
			Assert.Equal(LoginState.LoggedOut, identity.LoginState);
			Assert.False(LifeCycle.TryResolveIdentityConflict());
			Game.AssertNoException();
		}

		[Fact]
		public void TextsAreInEnglishWhereNoOtherLanguageIsChosen()
		{
			Game.Start(SceneState.Initial);
			PlayFirstLevel();
			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");

			Assert.Equal(LocalizationConstants.Language.en, Localization.GetCurrentLanguage());
			Assert.Equal("Paused", GameObject.Find("PauseUIAnimated").GetComponent<PauseUIView>().title.text);
			Assert.Equal("Music", GameObject.Find("AudioSettings").GetComponent<UIAudioSettings>().MusicSettingsLabel.text);
			Game.AssertNoException();
		}

		[Fact]
		public void NoRemoteConfigArrivesAndTheShippedConfigsServe()
		{
			Game.Start(SceneState.Initial);
			IConfigService configs = ServiceLocator.Get<IConfigService>();

			// Offline, the remote fetch fails at start and later fetches and switches report
			// false. The shipped config, with minimum version 1.0.0 and no A/B test groups, stays
			// in force.
			Assert.Contains("Log ConfigService: Failed to fetch new configs.", Game.Log);
			Assert.False(configs.FetchAndWait());
			Assert.False(configs.SwitchToPendingConfigs());
			Assert.Equal("1.0.0", configs.GetConfig<GameConfig>().Value.MinClientVersion);
			Assert.Equal(string.Empty, configs.CurrentABTestGroups);
			Game.AssertNoException();
		}

		[Fact]
		public void WithoutTheCdnTheWorldComesFromTheShippedData()
		{
			Game.Start(SceneState.Initial);

			// With the CDN manifest failing to load, the asset bundle service stays disabled and
			// the first level's config comes from the shipped data.
			Assert.Contains(Game.Log, line => line.Contains("CDN manifest load fail"));
			Assert.False(ServiceLocator.Get<IAssetBundleService>().IsEnabled);
			PlayFirstLevel();
			Assert.Equal("Level_W1_001_T1", ServiceLocator.Get<IConfigService>().SelectedLevelConfig.LevelName);
			Game.AssertNoException();
		}

		[Fact]
		public void EachFunnelStepIsTrackedOnceAcrossRestarts()
		{
			Game.Start(SceneState.Initial);
			// The load step is logged once at the first start. After the restart the log holds
			// neither that step again nor more than one start-tap step.
			Assert.Single(Game.Log, line => line.Contains("step_description=l000_load100"));
			Game.Restart(SceneState.Initial);
			Game.Run("tap InitialUI.OnMapButtonPressed");

			Assert.DoesNotContain(Game.Log, line => line.Contains("step_description=l000_load100"));
			Assert.Single(Game.Log, line => line.Contains("step_description=l000_start_tap"));
			Game.AssertNoException();
		}

		[Fact]
		public void TheCheatsStayHiddenUntilThePauseScreensSequenceThenThePanelsWinWinsAndItsDebugPanelsReadAndRestartTheNextLevel()
		{
			Game.Start(SceneState.Initial);
			PlayFirstLevel();

			// Cheats start off: no cheat button and no level info in the HUD until the direction
			// sequence is entered on the pause screen.
			Assert.False(JPEnvironment.Config.CanCheat);
			Assert.False(GameObject.Find("Cheats").GetComponent<UICheats>().CheatButton.gameObject.activeSelf);
			Assert.False(GameObject.Find("InGameUI").GetComponent<UIGameHud>().LevelInfo.gameObject.activeSelf);
			// The try/finally resets the static cheat flag even when an assertion throws partway
			// through.
			try
			{
				Game.Run("key Escape");
				Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
				// a wrong direction starts the sequence again
				foreach (string direction in "up down left up down up down left right left right left".Split(' '))
				{
					Game.Run("click " + direction);
				}
				Assert.True(JPEnvironment.Config.CanCheat);
				// Once the sequence is accepted, the CheatActivator object no longer exists.
				Assert.Null(GameObject.Find("CheatActivator"));

				Game.Run("tap PauseUIAnimated.OnMapButtonPressed");
				Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the map's welcome banner");
				Game.OpenFirstLevelPastTheMapsWelcome();
				Game.Run("tap StartLevelRoot.OnPlayButtonPressed");
				Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level's HUD");
				Assert.True(GameObject.Find("Cheats").GetComponent<UICheats>().CheatButton.gameObject.activeSelf);
				Game.Run("tap Cheats.ToggleCheatPanel");
				Game.Run("tap Cheats.OnWinButtonPressed");
				Game.RunUntil(() => Game.Top == SceneState.LevelResult, "the prize screen");
				// The win cheat records tier 1 as finished for level 1, just as a real win would.
				Assert.Equal(1, ServiceLocator.Get<IPlayerStateService>().GetNodeState("Levels_0001", 1).LevelState.LastTierFinished);

				// the cheat panel's debug panels, in the next level
				Game.Run("tap LevelResultUI.OnButtonPressed");
				Game.RunUntil(() => Game.Top == SceneState.PreGame, "level 2 offered next");
				Game.Run("tap StartLevelRoot.OnPlayButtonPressed");
				Game.RunUntil(() => Game.Top == SceneState.InGameUI, "level 2's HUD");
				int blockers = MonoSingletons.Get<PieceMonitor>().NonJellyPiecesOnBoard.Count();
				Game.Run("tap Cheats.ToggleCheatPanel");
				// The currency debug panel reads the player's soft currency A, 10 at this point.
				Assert.Equal("Sc A: 10", GameObject.Find("CurrencyDebugPanel").GetComponent<UICurrencyDebugPanel>().scaText.text);
				Game.Run("click ForceBundlesToggle");
				Assert.True(ServiceLocator.Get<ISettingsService>().IsEnabled(SettingsService.PPREFS_KEY_FORCE_BUNDLED_CONFIGS));
				// a restart after a stage change, while the new stage's objective banner is up
				Game.Run("tap DebugInfo.LoadNextStage");
				Game.Run("tap DebugInfo.DebugRestartLevel");
				Game.Run("frames 100");
				Assert.Equal(SceneState.PreGame, Game.Top);
				Assert.Null(GameObject.Find("CheatPanel"));
				Game.Run("tap StartLevelRoot.OnPlayButtonPressed");
				Game.RunUntil(() => Game.Top == SceneState.InGameUI, "level 2 again");
				// the objective banner closes itself and the level plays
				Game.Run("frames 300");
				Assert.True(MonoSingletons.Get<TouchController>().IsActive);
				// The replayed level 2 has as many blockers as its first start did, so the restart
				// rebuilt the board from its config.
				Assert.Equal(blockers, MonoSingletons.Get<PieceMonitor>().NonJellyPiecesOnBoard.Count());
				Game.AssertNoException();
			}
			finally
			{
				// cheat mode lasts as long as the app runs: the next test starts as a fresh app would
				JPEnvironment.Config.CanCheat = false;
			}
		}

		[Fact]
		public void ACompletedMissionsRewardIsClaimedOnceAndShowMeClosesTheList()
		{
			OpenTheMapAsAnAdvancedPlayer();
			// The advanced player starts with one completed mission, the built monument at node 4.
			Assert.Equal(1, ServiceLocator.Get<IMissionService>().MissionsCompletedCount());

			Game.Run("tap _missionsNotifier.ShowMissionsUI");
			Assert.Equal(SceneState.MissionsUI, Game.Top);
			MissionRow("MonumentBuild_Levels_0001_4").PressButton();
			Game.Run("frames 60");

			// Claiming the monument mission adds 5 coins and takes its row off the list. The other
			// row's button closes the missions list instead of claiming.
			Assert.Equal(5, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Assert.Null(MissionRow("MonumentBuild_Levels_0001_4"));
			MissionRow("LevelSubAreaWinTier3_Levels_0001_1").PressButton();
			Game.Run("frames 30");
			Assert.NotEqual(SceneState.MissionsUI, Game.Top);

			Game.Restart(SceneState.Initial);
			// After a restart the coins are still 5, no mission is left completed, and a second
			// claim through the API is refused and pays nothing.
			Assert.Equal(5, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Assert.Equal(0, ServiceLocator.Get<IMissionService>().MissionsCompletedCount());
			Assert.False(API.Missions.TryClaimRewardsForMission("MonumentBuild_Levels_0001_4"));
			Assert.Equal(5, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Game.AssertNoException();
		}

		[Fact]
		public void TheSettingsScreenTogglesSoundAndHintsOpensHelpAndSavesOnClose()
		{
			OpenTheMapAsAnAdvancedPlayer();
			Game.Run("tap MetaGameUI.OnSettingsButtonPressed");
			Assert.Equal(SceneState.Settings, Game.Top);
			Assert.Equal("Settings", GameObject.Find("SettingsUI").GetComponent<SettingsUIView>().title.text);

			// Turning off the merge hint and the music here is what the prefs file must show as 0
			// for both keys after the screen closes.
			Game.Run("tap VisualSettings.OnMergeHintButtonPressed");
			Game.Run("tap AudioSettings.OnMusicButtonPressed");
			Assert.True(GameObject.Find("PersistentMonoBehaviours").transform.Find("Music").GetComponent<AudioSource>().mute);
			Game.Run("tap SettingsUI.OnHelpButtonPressed");
			// Help only logs that it would show the FAQs. The Game Center button leaves the label
			// at "Sign in".
			Assert.Contains(Game.Log, line => line.Contains("Helpshift: would show the FAQs") && line.Contains("contact us after_viewing_faqs"));
			Game.Run("tap SettingsUI.OnGameCenterButtonPressed");
			Assert.Equal("Sign in", GameObject.Find("SettingsUI").GetComponent<SettingsUIView>().GCLoginText.text);
			Game.Run("tap SettingsUI.OnCloseButton");
			Game.Run("frames 30");

			Assert.Contains("Log SettingsService: Save", Game.Log);
			string prefs = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("DORLARIA_DATA"), "playerprefs.json"));
			Assert.Equal(0, (int)JObject.Parse(prefs)["ints"][SettingsService.PPREFS_KEY_MERGE_HINT]);
			Assert.Equal(0, (int)JObject.Parse(prefs)["ints"][SettingsService.PPREFS_KEY_MUSIC]);
			Game.AssertNoException();
		}

		[Fact]
		public void ACancelledFacebookLoginAndAFailedGraphCallLeaveThePlayerSignedOut()
		{
			OpenTheMapAsAnAdvancedPlayer();
			Game.Run("tap MetaGameUI.OnSettingsButtonPressed");
			IFacebookService facebook = ServiceLocator.Get<IFacebookService>();
			Assert.Equal(LoginState.LoggedOut, facebook.LoginState);

			// On this host the login is cancelled, so the state stays logged out and the button
			// keeps its sign-in text.
			Game.Run("tap FacebookButton.OnFacebookButtonPressed");

			Assert.Equal(LoginState.LoggedOut, facebook.LoginState);
			Assert.Contains("Log FACEBOOK SERVICE : user cancelled login", Game.Log);
			Assert.Equal("Sign in", GameObject.Find("FacebookButton").GetComponent<UIFacebookButton>().FBLoginText.text);
			// the Graph call a login would make ends in an error: nothing is shown or stored
			((FacebookService)facebook).FetchFriendsList();
			Assert.Contains("Log FACEBOOK SERVICE: Failed to retrieve basic Facebook data", Game.Log);
			Assert.Null(facebook.MainPlayer);
			Game.AssertNoException();
		}

		[Fact]
		public void OnTheMapTheBackButtonAsksBeforeQuitting()
		{
			OpenTheMapAsAnAdvancedPlayer();
			string top = Game.Top;

			PressBack();
			// The back button on the map asks first. The second button dismisses the question and
			// returns to the same scene, while the first asks the engine host to quit.
			Assert.Equal(SceneState.SmallInfoPopup, Game.Top);
			Game.Run("tap _infoPopupRoot.OnSecondButtonTap");
			Game.Run("frames 30");
			Assert.Equal(top, Game.Top);

			PressBack();
			Game.Run("tap _infoPopupRoot.OnFirstButtonTap");
			Assert.True(EngineHost.QuitRequested);
			Game.AssertNoException();
		}

		[Fact]
		public void AQuitRoundIsTrackedWithNoChurnGroupForANewPlayer()
		{
			Game.Start(SceneState.Initial);
			PlayFirstLevel();
			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Game.Run("tap PauseUIAnimated.OnMapButtonPressed");
			Game.RunUntil(() => ServiceLocator.Get<ISceneLoadService>().IsInMetaGame, "the map");

			// A new player quitting a round from the pause screen is tracked with the None churn
			// group, and the prediction service reports None as well.
			Assert.Contains(Game.Log, line => line.StartsWith("Log Tracking round_end") && line.Contains("churn=Rule_Set_None"));
			Assert.Equal(ChurnGroup.None, ServiceLocator.Get<IChurnPredictionService>().GetCurrentChurnGroup());
			Game.AssertNoException();
		}
	}
}
