using System;
using System.Collections.Generic;
using System.IO;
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
		static IPlayerStateService PlayerState
		{
			get { return ServiceLocator.Get<IPlayerStateService>(); }
		}

		static void Reload()
		{
			LifeCycle.ReloadGame();
			Game.RunUntil(() => Game.Top == SceneState.Initial, "the start screen after the reload");
		}

		static void PressBack()
		{
			EngineHost.SetKey(KeyCode.Escape, true);
			Game.Run("frames 1");
			EngineHost.SetKey(KeyCode.Escape, false);
			Game.Run("frames 30");
		}

		/// <summary>
		/// Into the first level with its tutorial already seen, past the objective banner.
		/// </summary>
		static void PlayFirstLevel()
		{
			PlayerState.MarkTutorialFinished("TutorialBasicV3");
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level's HUD");
			Game.Run("tap InGameUI.OnWholeScreenButtonPressed");
			Game.Run("frames 60");
		}

		static string SaveFile
		{
			get { return Path.Combine(Environment.GetEnvironmentVariable("DORLARIA_DATA"), "PlayerState.json"); }
		}

		[Fact]
		public void TheSaveIsSignedAndReloadedAndATamperedSaveIsRefused()
		{
			Game.Start(SceneState.Initial);
			PlayerState.GivePlayerResources(new List<Resource> { new Resource(ResourceType.HardCurrency, 7) });
			PlayerState.SaveState(false);
			bool? synced = null;
			PlayerState.SyncUser(ok => synced = ok);

			Reload();
			Assert.Equal(7, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));

			JObject file = JObject.Parse(File.ReadAllText(SaveFile));
			file["data"] = ((string)file["data"]).Replace("\"amount\": 7", "\"amount\": 700");
			File.WriteAllText(SaveFile, file.ToString());
			Reload();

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
			new DataStore<JObject>("PlayerState", 2).WriteData(JObject.Parse(old));

			LifeCycle.ReloadGame();
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the after-update popup");

			Assert.Equal(5, PlayerState.GetCurrentResourceAmount(ResourceType.SoftCurrencyA));
			Assert.Equal(12, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Assert.True(GameObject.Find("InfoPopupRoot").GetComponent<UIInfoPopupRoot>().PostUpdateInfoThing.activeSelf);
			Game.AssertNoException();
		}

		[Fact]
		public void AForcedUpdateBlocksTheGameAndOnlyOpensTheStore()
		{
			Game.Start(SceneState.Load);
			// a config that asks for a newer client than this one (1.0.0)
			ServiceLocator.Get<IConfigService>().GetConfig<GameConfig>().Value.MinClientVersion = "1.0.1";
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the update popup");
			UIInfoPopupRoot popup = GameObject.Find("InfoPopupRoot").GetComponent<UIInfoPopupRoot>();
			Game.Run("frames 2");

			Assert.False(popup.CloseButton.gameObject.activeSelf);
			Assert.False(popup.SecondButton.gameObject.activeSelf);
			Game.Run("tap InfoPopupRoot.OnFirstButtonTap");
			Game.Run("frames 30");

			Assert.Contains("Log Application.OpenURL: " + LifeCycle.APP_STORE_URL_ANDROID, Game.Log);
			Assert.Equal(SceneState.InfoPopup, Game.Top);
			Game.AssertNoException();
		}

		[Fact]
		public void AnErrorShowsTheReportAndOkResetsThePlayerStateAndReloads()
		{
			Game.Start(SceneState.Initial);
			PlayerState.GivePlayerResources(new List<Resource> { new Resource(ResourceType.HardCurrency, 7) });
			PlayFirstLevel();

			ExceptionHandler.Handle(new ParsedException { errorMessage = "NullReferenceException" });
			Game.Run("frames 2");
			Assert.True(MonoSingletons.Get<UIExceptionReporter>().Visuals.activeSelf);
			Assert.True(MonoSingletons.Get<UIInteractionBlocker>().IsBlocking);

			Game.Run("tap ExceptionReporter.OnOKButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Initial, "the start screen after the reload");
			Assert.Equal(0, PlayerState.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Game.AssertNoException();
		}

		[Fact]
		public void MusicFollowsTheGameAndTheSoundTogglesAreSavedAndHonoured()
		{
			Game.Start(SceneState.Initial);
			Transform sources = GameObject.Find("PersistentMonoBehaviours").transform;
			Assert.Equal(AudioConfig.MUSIC_START_THEME, sources.Find("Music").GetComponent<AudioSource>().clip.name);
			PlayFirstLevel();
			Assert.Equal(AudioConfig.MUSIC_INGAME_SEA, sources.Find("Music").GetComponent<AudioSource>().clip.name);

			Game.Run("tap InGameUI.OnPauseButton");
			Game.Run("tap AudioSettings.OnMusicButtonPressed");
			Game.Run("tap AudioSettings.OnSFXButtonPressed");
			Assert.True(sources.Find("Music").GetComponent<AudioSource>().mute);
			Assert.True(sources.Find("SFX").GetComponent<AudioSource>().mute);
			Game.Run("tap PauseUIAnimated.OnCloseButton");
			Game.Run("frames 30");
			Reload();

			sources = GameObject.Find("PersistentMonoBehaviours").transform;
			Assert.True(sources.Find("Music").GetComponent<AudioSource>().mute);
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
			Reload();
			Game.Run("tap InitialUI.OnMapButtonPressed");

			Assert.Single(Game.Log, line => line.Contains("step_description=l000_load100"));
			Assert.Single(Game.Log, line => line.Contains("step_description=l000_start_tap"));
			Game.AssertNoException();
		}

		[Fact]
		public void TheCheatsStayHiddenOutsideACheatEnvironment()
		{
			Game.Start(SceneState.Initial);
			PlayFirstLevel();

			Assert.False(JPEnvironment.Config.CanCheat);
			Assert.False(GameObject.Find("CheatPanel").GetComponent<UICheats>().CheatButton.gameObject.activeSelf);
			Assert.False(GameObject.Find("InGameUI").GetComponent<UIGameHud>().LevelInfo.gameObject.activeSelf);
			Game.AssertNoException();
		}
	}
}
