/*
 * Drives a row of boost toggles during a level and keeps them in sync with the level play service.
 * A toggle switched on arms its boost through the service. A toggle switched off disarms it. When
 * API.LifeCycle.PlayingGameSceneOnly is false and the player owns none of that boost, a buy popup
 * opens instead, and the type is remembered so the next Init can arm it once bought. Init must run
 * before service events are handled. Move start and finish lock and unlock the toggles, a resolved
 * boost clears every selection, and OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// RequireComponent makes the editor add a ToggleGroup to this object, which the lazy
    /// ToggleGroup property relies on finding.
    /// </summary>
    [RequireComponent(typeof(ToggleGroup))]
    public class UIBoostHud : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the inspector; each view's BoostType is compared with the armed boost to
        /// decide its animator state and interactability.
        /// </summary>
        public List<UIBoostHUDBoostView> BoostViews;

        /// <summary>
        /// Set by SelectBoost; ArmBoost activates this view's BoostType, so a SelectBoost call has
        /// to come first.
        /// </summary>
        UIBoostHUDBoostView _lastSelectedBoostToggle;

        ToggleGroup _toggleGroup;
        /// <summary>
        /// Fetched on first use and cached; Unity's null comparison also re-fetches if the cached
        /// component has been destroyed.
        /// </summary>
        ToggleGroup ToggleGroup {
            get {
                if (_toggleGroup == null) {
                    _toggleGroup = GetComponent<ToggleGroup>();
                }
                return _toggleGroup;
            }
        }

        Toggle[] _toggleButtons;
        /// <summary>
        /// Collected once on first access; GetComponentsInChildren skips inactive children by
        /// default, so toggles inactive or added after that first access are never included.
        /// </summary>
        Toggle[] ToggleButtons {
            get {
                if (_toggleButtons == null) {
                    _toggleButtons = ToggleGroup.gameObject.GetComponentsInChildren<Toggle>();
                }
                return _toggleButtons;
            }
        }

        /// <summary>
        /// Unsubscribes so the level play service stops calling into a destroyed component.
        /// </summary>
        void OnDestroy()
        {
            RemoveListeners();
        }

        void AddListeners()
        {
            ServiceLocator.Get<ILevelPlayService>().OnBoostResolved += HandleOnBoostResolved;
            ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveStarted += DisableToggleGroup;
            ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveFinished += EnableToggleGroup;
        }

        void RemoveListeners()
        {
            // Only unsubscribes while a level play service is still registered.
            if (ServiceLocator.Has<ILevelPlayService>()) {
                ServiceLocator.Get<ILevelPlayService>().OnBoostResolved -= HandleOnBoostResolved;
                ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveStarted -= DisableToggleGroup;
                ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveFinished -= EnableToggleGroup;
            }
        }

        /// <summary>
        /// The stats argument is ignored; while the player's move runs, every toggle is made
        /// non-interactable.
        /// </summary>
        void DisableToggleGroup(LevelPlayStats _)
        {
            ToggleToggleGroup(false);
        }

        void EnableToggleGroup(LevelPlayStats _)
        {
            ToggleToggleGroup(true);
        }

        /// <summary>
        /// Sets interactable on every toggle in the group, then refreshes each view's alpha so its
        /// plus image, counter and label fade along with the toggle's disabled colour.
        /// </summary>
        void ToggleToggleGroup(bool state)
        {
            foreach (Toggle button in ToggleButtons) {
                button.interactable = state;
            }
            foreach (var boostView in BoostViews) {
                boostView.UpdateImageTransparency();
            }
        }

        //When we fire a boost others are disabled because only one boost at a time is active
        void HandleOnBoostResolved()
        {
            // Arming None disarms the service and, through SetToggleVisuals, makes every toggle
            // interactable again. Clearing isOn then leaves no toggle selected, and the labels are
            // refreshed to show the current amounts.
            SelectNothing();
            ToggleGroup.SetAllTogglesOff();
            UpdateBoostViews();
        }

        //Labels can change at runtime
        public void UpdateBoostViews()
        {
            foreach (var boostView in BoostViews) {
                boostView.UpdateLabel();
            }
        }

        void SelectNothing()
        {
            // None goes through the same ActivateBoost path as a real boost, so the service is
            // told too, not only the visuals.
            ActivateBoost(BoostType.None);
        }

        void Start()
        {
            // Starts each instance with no boost armed and all toggles usable.
            SelectNothing();
        }

        #region Initialisation

        /// <summary>
        /// Removing before adding keeps handlers from stacking when Init runs again, as it does on
        /// each UIGameHud setup. Toggles are re-enabled before a pending purchase is resolved.
        /// </summary>
        public void Init()
        {
            RemoveListeners();
            AddListeners();
            ToggleToggleGroup(true);
            SelectBoughtBoost();
        }

        /// <summary>
        /// Boost whose buy popup was opened; None means no purchase is pending. While set, ArmBoost
        /// opens no further popup, and SelectBoughtBoost clears it.
        /// </summary>
        BoostType _buyingBoostType;
        void SelectBoughtBoost()
        {
            if (_buyingBoostType != BoostType.None) {
                IPlayerStateService playerStateService = ServiceLocator.Get<IPlayerStateService>();
                // Example: the player taps Meteor with 0 owned, the popup opens, and
                // _buyingBoostType becomes Meteor. If the next Init reads an amount of 2, the
                // labels update and Meteor is armed. If it still reads 0, all toggles are switched
                // off.
                if (playerStateService.GetBoostAmount(_buyingBoostType) > 0) {
                    UpdateBoostViews();
                    ActivateBoost(_buyingBoostType);
                } else {
                    ToggleGroup.SetAllTogglesOff();
                }
            }
            _buyingBoostType = BoostType.None;
        }

        #endregion
        #region Buttons

        //Needs to be an object because the UIButton component does not provide a strong-type reference to its own object
        public void SelectBoost(UnityEngine.Object boostButtonObject)
        {
            if (boostButtonObject == null) {
                throw new UIException("UIBoostHud: boost toggle handler missing it's toggle reference!");
            }

            // The argument must be the toggle's GameObject; any other Object type makes the `as`
            // cast null before GetComponent is called.
            _lastSelectedBoostToggle = (boostButtonObject as GameObject).GetComponent<UIBoostHUDBoostView>();
            // A toggle that is now on arms its boost; one switched off clears the armed boost.
            if (_lastSelectedBoostToggle.Toggle.isOn) {
                ArmBoost(_lastSelectedBoostToggle.BoostType);
            } else {
                SelectNothing();
            }
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
        }

        /// <summary>
        /// When API.LifeCycle.PlayingGameSceneOnly is true, the boost is armed without checking
        /// stock. Otherwise, zero stock with no pending purchase opens the buy popup and returns,
        /// stock above zero arms it, and zero stock with a purchase already pending arms nothing.
        /// </summary>
        public void ArmBoost(BoostType boostType)
        {
            //Buy boost if not playing
            if (!API.LifeCycle.PlayingGameSceneOnly) {
                IPlayerStateService playerStateService = ServiceLocator.Get<IPlayerStateService>();
                if (_buyingBoostType == BoostType.None && playerStateService.GetBoostAmount(boostType) == 0) {
                    _buyingBoostType = boostType;
                    //Call BuyBoostPopup
                    API.MetaGame.ShowBuyBoostPopup(boostType);
                    return;
                }
                if (playerStateService.GetBoostAmount(boostType) > 0) {
                    ActivateBoost(_lastSelectedBoostToggle.BoostType);
                }
            } else {
                ActivateBoost(_lastSelectedBoostToggle.BoostType);
            }

            // Prevent animations on hidden booster buttons
            if (ServiceLocator.Get<ISceneLoadService>().IsLightboxViewShown()) {
                ToggleToggleGroup(false);
                ServiceLocator.Get<ISceneLoadService>().Pop(false);
            }
        }

        /// <summary>
        /// The service is armed before the visuals change, so the views always reflect what the
        /// service was just told.
        /// </summary>
        void ActivateBoost(BoostType boost)
        {
            ServiceLocator.Get<ILevelPlayService>().ArmBoost(boost);
            SetToggleVisuals(boost);
        }

        /// <summary>
        /// Inactive views are skipped. Only the armed view gets Armed = true and stays
        /// interactable, so it alone can be switched off. Example: Swap armed → the Swap view
        /// animates armed and the Grow and Meteor views fade. With None, every view loses
        /// interactability, then ToggleToggleGroup(true) restores all of them.
        /// </summary>
        void SetToggleVisuals(BoostType activeBoost)
        {
            foreach (UIBoostHUDBoostView boostView in BoostViews) {
                if (!boostView.gameObject.activeInHierarchy) {
                    continue;
                }
                boostView.BoostButtonAnimator.SetBool("Armed", boostView.BoostType == activeBoost);
                boostView.Toggle.interactable = boostView.BoostType == activeBoost;
                boostView.UpdateImageTransparency();
            }
            if (activeBoost == BoostType.None) {
                ToggleToggleGroup(true);
            }
        }

        #endregion
    }
}
