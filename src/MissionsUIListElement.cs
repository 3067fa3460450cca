/*
 * Displays one mission row and reports which of its two buttons was used. Setup copies a
 * MissionState's id, description, progress and reward into the serialized UI fields, then shows
 * either the find button or the claim button depending on whether the mission is complete.
 * PressButton works out which button is visible to pick the ButtonType and raises OnButtonPressed
 * with the element itself, so a listener identifies the mission through MissionId.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class MissionsUIListElement : MonoBehaviour
	{
		/// <summary>
		/// Starts as an empty delegate so raising the event with no subscribers does not throw a
		/// NullReferenceException.
		/// </summary>
		public event Action<MissionsUIListElement, ButtonType> OnButtonPressed = delegate { };

		[SerializeField] private Image _objectiveImage;
		[SerializeField] private TextMeshProUGUI _description;
		[SerializeField] private Image _progressBarFill;
		[SerializeField] private TextMeshProUGUI _progressBarCounter;
		[SerializeField] private TextMeshProUGUI _rewardTitle;
		[SerializeField] private Image _rewardImage;
		[SerializeField] private TextMeshProUGUI _rewardQuantity;
		[SerializeField] private Button _findButton;
		[SerializeField] private Button _claimButton;

		/// <summary>
		/// Holds the objective sprite that was assigned before the first Setup, so a row reused for
		/// another mission can restore it before a building icon may replace it.
		/// </summary>
		private Sprite _defaultObjectiveSprite;
		private bool _defaultObjectiveCaptured;
		
		public string MissionId { get; private set; }

		/******************************************************
		 * Lifecycle
		 ******************************************************/
		void OnValidate()
		{
			ComponentUtils.ValidateFields(this);
		}

		/******************************************************
		 * Public API
		 ******************************************************/
		public void Setup(MissionState missionState)
		{
			MissionId = missionState.Id;
			
			if (_objectiveImage)
			{
				// The sprite is captured only once; capturing again later could pick up a building
				// icon left behind by an earlier mission.
				if (!_defaultObjectiveCaptured)
				{
					_defaultObjectiveSprite = _objectiveImage.sprite;
					_defaultObjectiveCaptured = true;
				}
				_objectiveImage.sprite = _defaultObjectiveSprite;
			}

			// Only ConstructBuilding missions swap in a monument icon; if no icon is found, the
			// restored default stays.
			if (missionState.Type == MissionType.ConstructBuilding)
			{
				Image icon = MonoSingletons.Get<UIBuildingIconContainer>(true).GetMonumentIcon(missionState.NodePath);
				if (_objectiveImage && icon != null)
				{
					_objectiveImage.sprite = icon.sprite;
				}
			}

			_description.text = LocalizationHelper.MissionDescription(missionState);
			// Progress is written straight to fillAmount, which Unity clamps to the 0..1 range.
			_progressBarFill.fillAmount = missionState.Progress;
			// For example, a CurrentAmount of 3 and a TargetAmount of 10 give "3/10".
			_progressBarCounter.text = string.Format("{0}/{1}", missionState.CurrentAmount, missionState.TargetAmount);
			_rewardTitle.text = JPLocalization.uiLevelResultSceneRewards;
			_rewardImage.sprite = ResourceLocator.GetSpriteForResource(missionState.Definition.Reward.type, false);
			_rewardQuantity.text = missionState.Definition.Reward.amount.ToString();

			SetupButtons(missionState.IsComplete);
		}

		private void SetupButtons(bool canClaim)
		{
			// Exactly one of the two buttons is visible after this call, and PressButton relies on
			// that.
			_findButton.gameObject.SetActive(!canClaim);
			_claimButton.gameObject.SetActive(canClaim);
		}

		public void PressButton()
		{
			// The visible button decides the type: a visible find button means the mission is
			// incomplete, and otherwise the type is Claim.
			ButtonType buttonType = _findButton.gameObject.activeSelf ? ButtonType.Find : ButtonType.Claim;
			if (buttonType == ButtonType.Claim)
			{
				ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
			}
			OnButtonPressed(this, buttonType);
		}

		public enum ButtonType
		{
			Find,
			Claim
		}
	}
}
