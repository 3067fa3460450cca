/*
 * Drives the end-of-round screen in two stages. Show records the outcome, pauses play, writes the
 * level number to every label and disables OK. Activate then shows the win or loss panel and
 * enables OK. On a win it refreshes highscores and animates the score; on a loss it sets up the
 * losing panel with the remaining lives. The replay, OK, close and buy-lives handlers share one
 * pressed flag, reset on each Activate, so only the first tap acts.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    using DG.Tweening;
    using DorlaRia.API;

    public class EndOfRoundUIRoot : MonoBehaviour
	{
        public GameObject WinningPanel;
		public EndOfRoundLosing LosingPanel;
		public EndOfRoundFacebook FacebookPanel;

		public TextMeshProUGUI ScoreText;

		public TextMeshProUGUI[] LevelNumberLabels;

        public Button OKButton;

		/// <summary>
		/// Set by the first handled tap and cleared only in Activate, so double taps cannot start
		/// two scene loads.
		/// </summary>
		private bool _buttonPressed;
		private bool _won;

		private void OnValidate()
		{
		}

		private void ToggleOKButton(bool state)
		{
			OKButton.interactable = state;
		}

		/// <summary>
		/// Must run before Activate, which reads _won to pick the panel and the flow.
		/// </summary>
		public void Show(bool won)
		{
			_won = won;

			ServiceLocator.Get<ILevelPlayService>().PauseGame();

			SetupLevelNumbers();

			ToggleOKButton(false);
		}

		private void SetupLevelNumbers()
		{
			NodePath levelID = ServiceLocator.Get<ILevelPlayService>().LastPlayedLevel;
			foreach (var label in LevelNumberLabels)
			{
				label.text = string.Format("{0}", levelID.ShownIndex);
			}
		}

        public void Activate()
		{
			_buttonPressed = false;

            WinningPanel.gameObject.SetActive(_won);
            LosingPanel.gameObject.SetActive(!_won);

            ToggleOKButton(true);

			if(_won)
			{
				FacebookPanel.Refresh();
				AnimateScore();
			}
			else
			{
				var remainingLivesCount = ServiceLocator.Get<IPlayerStateService>().GetLivesAmount();
				var objectives = ServiceLocator.Get<IObjectivesService>().Objectives;

				LosingPanel.Setup(remainingLivesCount, objectives);
			}
		}

		/// <summary>
		/// Counts from 0 to the score without bonus, waits half a second, then counts up to the
		/// full score. With current 1200 and bonus 200 it shows 0 to 1000 over 1 s, then 1000 to
		/// 1200 over 1 s.
		/// </summary>
		private void AnimateScore()
		{
			var scoreService = ServiceLocator.Get<IScoreService>();
			var currentScore = scoreService.CurrentScore;
			var bonusScore = scoreService.BonusScore;
			var middleScore = currentScore - bonusScore;

			var firstPartTween = DOTween.To(SetScore, 0, middleScore, 1f);
			var secondPartTween = DOTween.To(SetScore, middleScore, currentScore, 1f);

			DOTween.Sequence().Append(firstPartTween).AppendInterval(.5f).Append(secondPartTween);
		}

		/// <summary>
		/// N0 drops decimals from the tweened float and groups thousands per the current culture.
		/// </summary>
		private void SetScore(float score)
		{
			ScoreText.text = string.Format("{0:N0}", score);
		}

		public void UnregisterLivesAndCoinsHUD()
		{
			LosingPanel.UnregisterLivesAndCoinsHUD();
		}

		/// <summary>
		/// Cleanup runs only on a loss, because only the losing panel subscribed to lives changes
		/// in Activate.
		/// </summary>
		public void OnReplayButtonTap()
		{
			if(_buttonPressed)
			{
				return;
			}

			_buttonPressed = true;

			ToggleOKButton(false);

			if(!_won)
			{
				LosingPanel.Cleanup();
			}

			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_PLAY);

			// The level restart runs as the completion callback of popping this scene.
			ServiceLocator.Get<ISceneLoadService>().Pop(false,
				() => GamePlay.RestartCurrentLevel(false));
		}

		public void OnOKButtonTap()
		{
			if(_buttonPressed)
			{
				return;
			}

			_buttonPressed = true;

			ToggleOKButton(false);

			ServiceLocator.Get<ILevelPlayService>().UnPauseGame(0f);

			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

			GoToMetaGame();
		}

		public void OnBuyLivesTap()
		{
			if(_buttonPressed)
			{
				return;
			}

			_buttonPressed = true;

			ToggleOKButton(false);

			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

			BuyHardCurrencyFlowTrackingData trackingData = new BuyHardCurrencyFlowTrackingData("out_of_lives");

			Shop.ShowLivesShop(trackingData);
		}

		/// <summary>
		/// A win passes the last won and bonus rewards to the meta game and tracks level
		/// completion; a loss unhooks the losing panel first and loads without rewards. Both report
		/// load errors through the world init popup.
		/// </summary>
		private void GoToMetaGame()
		{
			if (_won)
			{
				var levelRewards = ServiceLocator.Get<IPlayerStateService>().LastWonRewards;
				var bonusRewards = ServiceLocator.Get<IPlayerStateService>().BonusRewardsByType;

				LifeCycle.LoadMetaGame(error => Worlds.ShowWorldInitErrorPopup(error, -1), levelRewards, bonusRewards);

				ServiceLocator.Get<ITrackingService>().TrackFunnelCompleteLevel();
			}
			else
			{
				LosingPanel.Cleanup();

				LifeCycle.LoadMetaGame(error => Worlds.ShowWorldInitErrorPopup(error, -1));
			}
		}

		private LevelTierConfig FindLevelTierBeaten()
		{
			LevelTierConfig result = null;
			var node = ServiceLocator.Get<IMapService>().SelectedNode;
			if(node.NodeConfig.LevelNode != null)
			{
				var selectedTierIndex = ServiceLocator.Get<IMapService>().SelectedTier;
				JPDebug.Assert(selectedTierIndex <= node.NodeConfig.LevelNode.tiersCount, "EndOfRoundUIRoot: Invalid selected tier.");
				result = node.NodeConfig.LevelNode.TryGetTierConfig(selectedTierIndex).Value;
			}
			return result;
		}

		/// <summary>
		/// Behaves exactly like OK, sharing its pressed guard.
		/// </summary>
		public void OnCloseButtonTap()
		{
			OnOKButtonTap();
		}
	}
}
