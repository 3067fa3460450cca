/*
 * Runs the out-of-moves prompt, which offers either buying more moves or losing a life to
 * continue. Setup stores the root and the move cost, enables the buttons according to
 * affordability, registers the lives-and-coins HUD and fills the objectives panel. _buttonPressed
 * gates both actions so that only one can run at a time, and a failed purchase re-opens input and
 * points the player to the shop. A successful purchase continues the level and, through an action
 * group of coin and HUD animations, leads to popping the view. Losing a life either goes straight
 * to the root's ContinueToEOR or first flies a heart.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class OutcomeBadgeBuyMoreMoves : MonoBehaviour
	{
		public UIResourceContainer AdditionalMovesCost;
		public Button BuyMoreMovesButton;
		public Button LoseALifeButton;
		public Transform FlyingCoinDestination;
		public Transform FlyingHeartDestination;
		public GameObject HeartPanel;
		public PregameObjectivesPanel ObjectivesPanel;
		public UILivesAndCoinsHUD LivesAndCoinsHud;
		public Animator MyAnimator;

		public const float COIN_ANIM_FULL_DURATION = 1.5f;
		public const float COIN_ANIM_SINGLE_DELAY = 0.2f;
		public const float LIFE_ANIM_DURATION = 1.5f;

		private Resource _additionalMovesCost;
		private bool _buttonPressed = false;
		private OutcomeBadgeUIRoot _root;

		/******************************************************
		 * Lifecycle
		 ******************************************************/
		private void OnValidate()
		{
			ComponentUtils.ValidateFields(this);
		}

		/// <summary>
		/// Buy is interactable only when the buttons are enabled and the player can afford it.
		/// Because the default is false, a plain ToggleButtons(true), as used after a failed
		/// purchase, leaves Buy disabled.
		/// </summary>
		private void ToggleButtons(bool state, bool hasEnoughResource = false)
		{
			BuyMoreMovesButton.interactable = state && hasEnoughResource;
			LoseALifeButton.interactable = state;
		}

		/******************************************************
		 * Public Methods
		 ******************************************************/
		public void Setup(OutcomeBadgeUIRoot root, Resource currentHardCurrency, Resource additionalMovesCost, List<IObjective> objectives)
		{
			_root = root;
			_additionalMovesCost = additionalMovesCost;
			_buttonPressed = false;
			ToggleButtons(true, enoughHardCurrency(currentHardCurrency));
			SetupContainers();
			SetupLivesAndCoinsHud();
			HeartPanel.SetActive(!ServiceLocator.Get<IPlayerStateService>().HasUnlimitedLives());
			ObjectivesPanel.Setup(objectives, SortingLayer.NameToID("Screens"), true);

			// This local function captures the additionalMovesCost parameter; for example, 50 held
			// against a cost of 60 returns false, which disables Buy.
			bool enoughHardCurrency(Resource resource)
			{
				return resource.amount >= additionalMovesCost.amount;
			}
		}

		private void SetupLivesAndCoinsHud()
		{
			LivesAndCoinsHUDConfig buttonConfig = new LivesAndCoinsHUDConfig(SceneState.OutcomeBadge);
			buttonConfig.CoinsButtonActive = true;
			LivesAndCoinsHud.Register(buttonConfig);
		}

		public void UnregisterLivesAndCoinsHUD()
		{
			LivesAndCoinsHud.Unregister();
		}

		private void OnEnable()
		{
			// SetupContainers also runs on enable. Before the first Setup, _additionalMovesCost is
			// null, so only the buttons are shown.
			SetupContainers();
		}

		private void SetupContainers()
		{
			if (_additionalMovesCost != null)
			{
				AdditionalMovesCost.Setup(_additionalMovesCost);
			}
			BuyMoreMovesButton.gameObject.SetActive(true);
			LoseALifeButton.gameObject.SetActive(true);
		}

		public void BuyMoreMoves()
		{
			if (!_buttonPressed)
			{
				// The flag is set before the transaction so that repeated taps cannot start a
				// second purchase.
				_buttonPressed = true;
				ToggleButtons(false);
				LivesAndCoinsHud.ActivateButtons(false);
				TransactionResult transactionResult = API.Shop.BuyMoreMoves();
				if (transactionResult == TransactionResult.Success)
				{
					ServiceLocator.Get<IObjectivesService>().ContinueLevel();

					ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

					AnimateCoinsThenPopView();
				}
				else
				{
					ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
					// Input is restored with Buy still disabled, and the HUD's shop button is used
					// to open the shop.
					ToggleButtons(true);
					LivesAndCoinsHud.ActivateButtons(false, true);
					LivesAndCoinsHud.OnShopButtonPressed();
					// The flag is cleared last so the player can try either action again.
					_buttonPressed = false;
				}
			}
		}

		public void LoseALifeAndContinue()
		{
			if (!_buttonPressed)
			{
				_buttonPressed = true;
				// The level is marked as finished before input stops and before either
				// continuation path runs.
				API.GamePlay.FinishedLevel();
				ToggleButtons(false);
				LivesAndCoinsHud.ActivateButtons(false);
				ServiceLocator.Get<ILevelPlayService>().StopProcessingInputs();
				ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

				// With unlimited lives there is no heart to animate, so the flow continues at
				// once.
				if (ServiceLocator.Get<IPlayerStateService>().HasUnlimitedLives())
				{
					_root.ContinueToEOR();
				}
				else
				{
					AnimateFlyingHeartAndContinue();
				}
			}
		}

		private void AnimateFlyingHeartAndContinue()
		{
			var actionGroup = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
			// ContinueToEOR is handed to Init as the group's completion, and the heart flight
			// reports back through ReceiveCallback.
			actionGroup.Init(_root.ContinueToEOR);
			actionGroup.Add(() =>
			{
				// The heart flies from the destination to a point 1.5 units above it over
				// LIFE_ANIM_DURATION.
				API.Animation.FlyResource(new Resource(ResourceType.Lives, 1), FlyingHeartDestination.position,
					FlyingHeartDestination.position + new Vector3(0.0f, 1.5f, 0.0f), transform, actionGroup.ReceiveCallback, LIFE_ANIM_DURATION);
			});
			actionGroup.Play();
		}

		private void AnimateCoinsThenPopView()
		{
			var actionGroup = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
			// The group's completion resets the player state delta and pops this view. Both the
			// coin flight and the HUD update report through ReceiveCallback, which ties the pop to
			// the group.
			actionGroup.Init(() =>
			{
				ServiceLocator.Get<IPlayerStateService>().ResetDelta();
				ServiceLocator.Get<ISceneLoadService>().Pop(pushTransitionClearance: true, callback: null);
			});
			actionGroup.Add(() =>
			{
				API.Animation.FlyResourceTo(new Resource(_additionalMovesCost), FlyingCoinDestination.position, transform, actionGroup.ReceiveCallback, COIN_ANIM_FULL_DURATION, COIN_ANIM_SINGLE_DELAY);
			});
			actionGroup.Add(() =>
			{
				LivesAndCoinsHud.UpdateUI(false, true, actionGroup.ReceiveCallback);
			});
			actionGroup.Play();
		}
	}
}
