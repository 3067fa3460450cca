/*
 * Recovers the game after a reported exception. Handle first stops the player-state life-loss
 * flag, the scheduler and touch input, then asks the exception reporter popup to show the error.
 * Only if that popup cannot be shown does it fall back to RecoverFromError, which may clear and
 * save player state before reloading the game.
 */
using System;
using System.Linq;
using Alsanor.Services.ErrorAnalytics;

namespace DorlaRia.API
{
	public static class ExceptionHandler
	{
		public static string NotWhiteListedExceptionMsg = "NotWhiteListed";

		public static void Handle(ParsedException ex)
		{
			if (!IsWhiteListed(ex))
			{
				PrepareForReboot();
				JPDebug.LogWarning("ExceptionHandler", string.Format("Recovering from exception: {0}", ex.errorMessage));
				bool shouldTryToResetState = ShouldTryToResetState(ex);
				// TryShowExceptionPopup returns false when getting or showing the reporter throws,
				// and in that case recovery runs at once instead of being left to the popup.
				if (!TryShowExceptionPopup(ex, shouldTryToResetState))
				{
					RecoverFromError(shouldTryToResetState);
				}
			}

		}

		static void PrepareForReboot()
		{
			JPDebug.LogInfo("ExceptionHandler - Prepare for reboot");
			// Each step checks Has first, so a service or singleton that is not registered is
			// skipped rather than looked up.
			if (ServiceLocator.Has<IPlayerStateService>())
			{
				ServiceLocator.Get<IPlayerStateService>().SetLifeLossPending(false, true);
			}
			if (ServiceLocator.Has<IScheduler>())
			{
				ServiceLocator.Get<IScheduler>().Cleanup(true);
			}
			if (MonoSingletons.Has<TouchController>())
			{
				MonoSingletons.Get<TouchController>().IsActive = false;
			}
		}

		static bool IsWhiteListed(ParsedException ex)
		{
			return false;
		}

		static bool TryShowExceptionPopup(ParsedException ex, bool shouldTryToResetState)
		{
			bool success = false;
			try
			{
				MonoSingletons.Get<UIExceptionReporter>(true).Show(ex, shouldTryToResetState);
				success = true;
			}
			catch (Exception)
			{
				//Oh, well. We tried...
				success = false;
			}
			return success;
		}

		static bool ShouldTryToResetState(ParsedException ex)
		{

			return true;
		}

		public static void RecoverFromError(bool shouldTryToResetState)
		{
			if (shouldTryToResetState)
			{
				TryResetState();
			}
			// The reload runs whether or not the state reset was requested.
			LifeCycle.ReloadGame();
		}

		static void TryResetState()
		{
			if (ServiceLocator.Has<IPlayerStateService>())
			{
				ServiceLocator.Get<IPlayerStateService>().ResetPlayerState(onlyClear: true);
				ServiceLocator.Get<IPlayerStateService>().SaveState(false);
			}
		}
	}
}
