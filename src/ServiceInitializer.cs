/*
 * Unity entry component that applies application settings on Awake. On Start it initializes the
 * app lifecycle and, once that completes, loads the meta game. When the initial loading finishes,
 * it starts the title music, pops the scene stack and passes the config version check result to
 * the lifecycle. Pause and quit events are forwarded to the lifecycle.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
	public class ServiceInitializer : MonoBehaviour
	{
		[HideInInspector] public bool UseBundlesInEditor;

		private void Awake()
		{
			SetupApplication();
		}

		private void Start()
		{
			API.LifeCycle.Initialize(false, StartLoadingMetaGame);

			ServiceLocator.Get<ISceneLoadService>().ShouldLoadStartScreen = true;
		}

		private void StartLoadingMetaGame()
		{
			Action initialWorldLoadingComplete = OnInitialLoadingComplete;
			API.LifeCycle.LoadMetaGame(errorMessage => API.Worlds.ShowWorldInitErrorPopup(errorMessage), onSceneLoadingComplete: initialWorldLoadingComplete);
		}

		private void OnInitialLoadingComplete()
		{
			ServiceLocator.Get<IAudioService>().PlayMusic(AudioConfig.MUSIC_START_THEME);

			ServiceLocator.Get<ISceneLoadService>().Pop();

			API.LifeCycle.RespondToVersionCheck(ServiceLocator.Get<IConfigService>().CheckVersion());
		}

		private void LoadMetaGameThenReloadGame()
		{
			ServiceLocator.Get<IAudioService>().StopMusic(0.05f);

			// The reload is scheduled only after the world scene push completes.
			ServiceLocator.Get<ISceneLoadService>().Push(API.Worlds.GetCurrentWorldSceneName(), onPushComplete: ReloadGame);
		}

		private void ReloadGame()
		{
			// Non-recurring, so the reload runs once, 4 seconds later.
			ServiceLocator.Get<IScheduler>().ScheduleAction(API.LifeCycle.ReloadGame, 4f, false);
		}

		private void SetupApplication()
		{
			Application.backgroundLoadingPriority = ThreadPriority.Normal;

			// NOTE: lowered to improve battery consumption and reduce overheating
			Application.targetFrameRate = 30;

			ForceImmersiveMode();
		}

		/// <summary>
		/// Ends in portrait; the landscape assignment just before it is overwritten.
		/// </summary>
		private void ForceImmersiveMode()
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			Screen.orientation = ScreenOrientation.Portrait;
		}

		private void OnApplicationPause(bool paused)
		{
			API.LifeCycle.OnApplicationPause(paused);
		}

		private void OnApplicationQuit()
		{
			API.LifeCycle.OnApplicationQuit();
		}
	}
}
