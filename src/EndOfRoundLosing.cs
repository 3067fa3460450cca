/*
 * Sets up the losing panel by registering the lives and coins HUD with a retry-scene config and
 * listening for lives-count changes. This lets the title, labels and the choice between the
 * buy-lives and replay buttons follow whether any lives remain. Cleanup removes that listener and
 * disables replay, and UnregisterLivesAndCoinsHUD releases the HUD.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class EndOfRoundLosing : MonoBehaviour
	{
		public UILivesAndCoinsHUD LivesAndCoinsHud;
		public PregameObjectivesPanel ObjectivesPanel;

		public TextMeshProUGUI Title;
		public Button BuyLivesButton;
		public Button ReplayButton;

		public TextMeshProUGUI BuyLivesButtonLabel;
		public TextMeshProUGUI ReplayButtonLabel;
		public TextMeshProUGUI BackToMapButtonLabel;

		private void OnValidate()
		{
		}

		public void Setup(int remainingLivesCount, List<IObjective> objectives)
		{
			SetupLivesAndCoinsHud();

			SetupTitleAndButtons(remainingLivesCount > 0);
		}

		private void SetupLivesAndCoinsHud()
		{
			var config = new LivesAndCoinsHUDConfig(SceneState.LevelRetry);
			LivesAndCoinsHud.Register(config);

			LivesAndCoinsHud.LivesView.OnLivesCountChanged += HandleLivesCountChanged;
		}

		public void UnregisterLivesAndCoinsHUD()
		{
			LivesAndCoinsHud.Unregister();
		}

		public void Cleanup()
		{
			LivesAndCoinsHud.LivesView.OnLivesCountChanged -= HandleLivesCountChanged;

			ReplayButton.interactable = false;
		}

		/// <summary>
		/// Both buttons are hidden first and only one is shown at the end: buy-lives at 0 lives,
		/// replay otherwise. Replay is made interactable again because Cleanup disables it.
		/// </summary>
		private void SetupTitleAndButtons(bool hasLives)
		{
			BuyLivesButton.gameObject.SetActive(false);
			ReplayButton.gameObject.SetActive(false);

			Title.text = hasLives ? JPLocalization.uiLosingTitleTryAgainQuestion : JPLocalization.uiLosingTitleOutOfLives;
			BuyLivesButtonLabel.text = JPLocalization.uiLosingButtonRefillLives;
			ReplayButtonLabel.text = JPLocalization.uiLosingButtonTryAgainAnswerYes;
			BackToMapButtonLabel.text = hasLives ? JPLocalization.uiLosingButtonTryAgainAnswerNo : JPLocalization.uiLosingButtonBackToMap;

			LivesAndCoinsHud.LivesView.ForceHideBuyMoreButton(true);

			ReplayButton.interactable = true;

			BuyLivesButton.gameObject.SetActive(!hasLives);
			ReplayButton.gameObject.SetActive(hasLives);
		}

		/// <summary>
		/// A refill bought while the panel is open, taking lives from 0 to 5, swaps buy-lives for
		/// replay and the out-of-lives title for the try-again question.
		/// </summary>
		private void HandleLivesCountChanged(int currentLives)
		{
			SetupTitleAndButtons(currentLives > 0);
		}
	}
}
