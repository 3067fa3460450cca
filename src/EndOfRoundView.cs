/*
 * Delays the end-of-round view. Show waits 0.1 s, then reads the objective outcome, finishes the
 * level on a win, cleans up the level, passes the outcome to the UI root and runs the base show
 * with a slide-in sound. Activate runs the base activation at once but the root's Activate 0.2 s
 * later.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
	public class EndOfRoundView : AnimatedView
	{
		public EndOfRoundUIRoot EndOfRoundRoot;

		protected override void OnValidate()
		{
			base.OnValidate();
		}

		public override void Show(object param, Action onShow)
		{
			ServiceLocator.Get<IScheduler>().ScheduleAction(() =>
			{
				ShowAfterFrame(param, onShow);
			},
			.1f);
		}

		public override void Activate()
		{
			ServiceLocator.Get<IScheduler>().ScheduleAction(() =>
			{
				EndOfRoundRoot.Activate();
			},
			.2f);
			base.Activate();
		}

		/// <summary>
		/// The HUD is unregistered before the base hide so it stops updating while the popup slides
		/// out.
		/// </summary>
		public override void Hide(Action onHide)
		{
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1f, AudioConfig.UI_SLIDE_DELAY);

			EndOfRoundRoot.UnregisterLivesAndCoinsHUD();

			base.Hide(onHide);
		}

		private void ShowAfterFrame(object param, Action onShow)
		{
			LevelPlayOutcome outcome = ServiceLocator.Get<IObjectivesService>().CurrentObjectiveStatus;

			// If we haven't lived through all phases, but meet goals then accept we've won and WIN! :)
			if(CouldntFinishEarlierBecauseOfExtraPop(outcome))
			{
				DorlaRia.API.GamePlay.FinishedLevel();
			}

			DorlaRia.API.GamePlay.CleanupAfterLevel();

			EndOfRoundRoot.Show(outcome == LevelPlayOutcome.Win);
			base.Show(param, onShow);

			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN);
		}

		/// <summary>
		/// True exactly on a win, so every won round calls FinishedLevel before cleanup.
		/// </summary>
		private bool CouldntFinishEarlierBecauseOfExtraPop(LevelPlayOutcome outcome)
		{
			return outcome == LevelPlayOutcome.Win;
		}
	}
}
