/*
 * Runs the end-of-level result screen. Show fills in the level number and score and locks the OK
 * button. Activate unlocks the button, refreshes the Facebook panel and animates the score. The OK
 * or close button then loads the meta game once, passing the rewards from the player-state
 * service. _buttonPressed guards against repeated taps between activations.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DorlaRia
{
	public class LevelResultUIRoot : MonoBehaviour
	{
        public EndOfRoundFacebook FacebookPanel;
		public UIJellyBeeMessageBox JellyBeeTutorial;
		public TextMeshProUGUI YourScoreText;
		public TextMeshProUGUI ScoreText;
		public TextMeshProUGUI LevelNumberText;
		public TextMeshProUGUI NoRewards;
		public Button OKButton;

		bool _buttonPressed;

		void OnValidate ()
		{
		}

		/// <summary>
		/// The object always ends active; only its interactable flag changes.
		/// </summary>
		void ToggleOKButton (bool state)
		{
			OKButton.gameObject.SetActive (false);
			OKButton.interactable = state;
			OKButton.gameObject.SetActive (true);
		}

		public void Show (bool won)
		{
			this.SetupLevelNumbers ();
			JellyBeeTutorial.gameObject.SetActive (false);
            this.ToggleOKButton (false);
		}

		void SetupLevelNumbers ()
		{
            var level = ServiceLocator.Get<ILevelPlayService> ().LastPlayedLevel;
            LevelNumberText.text = JPLocalization.UiPregameSceneLevelWithValue(level.ShownIndex.ToString());
            // YourScoreText gets the full current score at once, bonus included.
            YourScoreText.text = ServiceLocator.Get<IScoreService>().CurrentScore.ToString();
        }

        public void Activate ()
        {
            // Reset here so each activation accepts exactly one OK tap.
            this._buttonPressed = false;
            this.ToggleOKButton (true);
            FacebookPanel.Refresh ();
            this.AnimateScore ();
        }

		public void SetupTutorial (MetaTutorialStepConfig config)
		{
			this.JellyBeeTutorial.gameObject.SetActive (false);
			if (config.GetRawTriggerView () == SceneState.LevelResult) {
				this.JellyBeeTutorial.gameObject.SetActive (true);
				this.JellyBeeTutorial.SetText (config.BannerConfig.GetMessage ());
			}
		}

        internal void ShowNoRewardsLabel(bool value)
        {
            this.NoRewards.gameObject.SetActive(value);
        }

        void AnimateScore ()
        {
            var scoreService = ServiceLocator.Get<IScoreService> ();

            var totalScore = scoreService.CurrentScore;
            var bonusScore = scoreService.BonusScore;
            // The bonus is split off so the count runs in two stages. For example, CurrentScore
            // 1200 with BonusScore 200 gives rawScore 1000.
            var rawScore = totalScore - bonusScore;

            var scoreAnimRaw = DOTween.To (SetScore, 0, rawScore, 1f);
            var scoreAnimBonus = DOTween.To (SetScore, rawScore, totalScore, 1f);
            // With those numbers this plays 0 to 1000 over one second, waits half a second, then
            // plays 1000 to 1200 over one second, passing each value to SetScore.
            DOTween.Sequence ().Append (scoreAnimRaw).AppendInterval (0.5f).Append (scoreAnimBonus);
        }

        void SetScore (float score)
        {
        }

        public void OnOKButtonTap ()
        {
            if (!this._buttonPressed) {

				this._buttonPressed = true;
				this.ToggleOKButton (false);
                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
                this.GoToMetaGame ();
			}
		}

		void GoToMetaGame ()
		{
			//When we emergency quit Back() gets called first, so we need to set the correct state when we're going back.
			//This scene might display new rewards
			var wonRewards = ServiceLocator.Get<IPlayerStateService> ().LastWonRewards;
            var bonusRewards = ServiceLocator.Get<IPlayerStateService>().BonusRewardsByType;

            // If the load fails, its error string is shown through the world-init error popup.
            API.LifeCycle.LoadMetaGame((string error)=> { API.Worlds.ShowWorldInitErrorPopup(error); },
			                              wonRewards, bonusRewards);
            // Tracking fires after LoadMetaGame returns.
            ServiceLocator.Get<ITrackingService> ().TrackFunnelCompleteLevel ();
        }

        LevelTierConfig FindLevelTierBeaten ()
        {
            LevelTierConfig tier = null;

            // find beaten tier
            var node = ServiceLocator.Get<IMapService> ().SelectedNode;
            // Only level nodes have tiers; any other node yields null.
            if (node.NodeConfig.LevelNode != null) {
                var tierIndex = ServiceLocator.Get<IMapService> ().SelectedTier;
                // The selected tier index is expected not to exceed the node's tier count.
                JPDebug.Assert (tierIndex <= node.NodeConfig.LevelNode.tiersCount, "EndOfRoundUIRoot: Invalid selected tier.");
                tier = node.NodeConfig.LevelNode.TryGetTierConfig (tierIndex).Value;
            }

            return tier;
        }

        public void OnCloseButtonTap()
        {
            // Closing behaves exactly like OK, including the single-tap guard.
            this.OnOKButtonTap();
        }
    }
}
