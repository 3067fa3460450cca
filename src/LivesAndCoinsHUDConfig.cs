/*
 * Settings for registering a lives and coins HUD. The constructor shows both views, turns off past
 * state, animation and both buy buttons, clears the callback and keeps the tracking flow.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
	public struct LivesAndCoinsHUDConfig
	{
		public bool ShowLivesView;
		public bool ShowCoinsView;
		public bool ShowPastState;
		public bool ShouldAnimate;
		public Action OnUpdateFinished;

		public bool LifeButtonActive;
		public bool CoinsButtonActive;

		public string TrackingFlow;

		public LivesAndCoinsHUDConfig(string trackingFlow)
		{
			ShowLivesView = true;
			ShowCoinsView = true;
			ShowPastState = false;
			ShouldAnimate = false;
			OnUpdateFinished = null;
			LifeButtonActive = false;
			CoinsButtonActive = false;

			TrackingFlow = trackingFlow;
		}
	}
}
