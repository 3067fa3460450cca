/*
 * Drives the popup that lets the player choose between the current identity's progress and another
 * identity's progress. Show casts its parameter to IdentityConflictPopupConfig, hides all buttons
 * and starts TryFetchNewUser. That method either builds a fresh state locally or reads the other
 * user's saved state from the key-value store, and then fills the Yes and No previews. Any failure
 * shows a try-again-later message with only the OK button and logs out of the social identity
 * service. Yes or No pauses Facebook fetching and subscribes OnResolveConflict, which either swaps
 * in _playerState and reloads the game or resumes fetching and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Promises;
using Alsanor.Foundation.Json;
using Alsanor.Services.Identity;
using Alsanor.Services.KeyValueStore;
using static Alsanor.Services.SBS;

namespace DorlaRia
{
    public class IdentityConflictPopupUIView : AnimatedView
    {
        public TextMeshProUGUI ReasonText;
        public TextMeshProUGUI NewUserNameText;
        public PlayerStateLevelView YesButton;
        public PlayerStateLevelView NoButton;
        public Button OkButton;

        /// <summary>
        /// Set in Show and read by every later step, so the button handlers assume Show has already
        /// run.
        /// </summary>
        private IdentityConflictPopupConfig _config;
        /// <summary>
        /// The state the player would switch to. TryFetchNewUser or ShowConflictResolution fills
        /// it, and only OnResolveConflict commits it.
        /// </summary>
        private PlayerState _playerState;

        public override void Show(object param, Action onShow)
        {
            _config = (IdentityConflictPopupConfig)param;
            // Buttons stay hidden until a candidate state has been built, so no choice can be made
            // before there is something to preview.
            HideButtons();
            ReasonText.text = JPLocalization.uiPaymentProcessing;
            base.Show(param, onShow);

            TryFetchNewUser(_config.NewUserId);
        }

        public void OnYesButtonPressed()
        {
            // Hiding the buttons first prevents a second choice while the identity service is
            // resolving.
            this.HideButtons();
            ReasonText.text = JPLocalization.uiIdentityConflictSwitching;
            NewUserNameText.text = _config.NewUserName;
            ServiceLocator.Get<IFacebookService>().PauseFetchData = true;
            ServiceLocator.Get<ISocialdentityService>().ResolveChange();
            ServiceLocator.Get<ISocialdentityService>().ConflictResolutionComplete += OnResolveConflict;
        }

        public void OnNoButtonPressed()
        {
            this.HideButtons();
            ReasonText.text = JPLocalization.uiIdentityConflictStaying;
            NewUserNameText.text = _config.OldUserName;
            ServiceLocator.Get<IFacebookService>().PauseFetchData = true;
            // The handler is attached before ResolveStay and Logout are called.
            ServiceLocator.Get<ISocialdentityService>().ConflictResolutionComplete += OnResolveConflict;
            ServiceLocator.Get<ISocialdentityService>().ResolveStay();
            ServiceLocator.Get<ISocialdentityService>().Logout();
        }

        private void HideButtons()
        {
            YesButton.gameObject.SetActive(false);
            NoButton.gameObject.SetActive(false);
            OkButton.gameObject.SetActive(false);
        }

        private void TryFetchNewUser(string userId)
        {
            JPDebug.AddBreadcrumb("SOCIAL ID SERVICE: FETCHING SBSID " + userId);
            // This conflict kind needs no remote read, so the Yes side previews a newly created
            // state.
            if (_config.ConflictType == ConflictType.OldIdStateVsNewId)
            {
                _playerState = PlayerState.CreateNewPlayerState(false);
                SetupByConflictType(_config.ConflictType, _config.OldUserName, _config.NewUserName);

                NoButton.Setup(ServiceLocator.Get<IPlayerStateService>().GetCurrentPlayerState(), "Stay on level:");
                YesButton.Setup(_playerState, "Go to level:");

                YesButton.gameObject.SetActive(true);
                NoButton.gameObject.SetActive(true);
            }
            else if (ServiceLocator.Get<ISBSCoreService>().state == AuthState.Authenticated)
            {
                // Results come back through QueueOnMainThread: success goes to
                // ShowConflictResolution and any error goes to FetchFailed with its message.
                var resultHandler = new Promise<SbsReadResult>.Fulfilled((result)=> ShowConflictResolution(result));
                var errorHandler = new Promise<SbsReadResult>.Failed((error)=> FetchFailed(error.Message));
                KeyValueStore.ReadFromBucketAsync("PlayerState", userId).QueueOnMainThread(resultHandler, errorHandler);
            }
            else
            {
                FetchFailed("not authenticated");
            }
        }

        private void ShowConflictResolution(SbsReadResult result)
        {
            // A read that returns no data at all is treated as a failed fetch.
            if (result.Data == null)
            {
                this.FetchFailed("was expecting data");
                return;
            }

            // A saved state in a newer format than this build's PlayerState.VERSION cannot be
            // loaded. The player gets an update message and only the OK button, and is logged out.
            // For example, FormatVersion 5 against VERSION 4 takes this path.
            if (result.Data.FormatVersion > PlayerState.VERSION)
            {
                JPDebug.AddBreadcrumb("SOCIAL ID SERVICE: CONFLICT PLAYER STATE TOO NEW GOT: " + result.Data.FormatVersion + " EXPECTED: " + PlayerState.VERSION);
                ReasonText.text = JPLocalization.uiIdentityConflictUpdate;
                OkButton.gameObject.SetActive(true);
                ServiceLocator.Get<ISocialdentityService>().Logout();
                return;
            }

            // A record with a payload goes through MigrateToCurrentState on the same result.Data
            // that is then deserialized. A record without a payload is treated as a brand-new
            // player.
            if (result.Data.Data != null)
            {
                ServiceLocator.Get<IPlayerStateService>().MigrateToCurrentState(result.Data);
                _playerState = JsonWrapper.DeserializeObject<PlayerState>(result.Data.Data);
            }
            else
            {
                _playerState = PlayerState.CreateNewPlayerState(false);
            }
            SetupByConflictType(_config.ConflictType, _config.OldUserName, _config.NewUserName);
            NoButton.Setup(ServiceLocator.Get<IPlayerStateService>().GetCurrentPlayerState(), "Stay on level:");
            YesButton.Setup(_playerState, "Go to level:");

            YesButton.gameObject.SetActive(true);
            NoButton.gameObject.SetActive(true);
        }

        private void FetchFailed(string error)
        {
            JPDebug.AddBreadcrumb("SOCIAL ID SERVICE: REQUEST FAILED WITH EXCEPTION " + error);
            ReasonText.text = JPLocalization.uiPaymentTryAgainLater;
            OkButton.gameObject.SetActive(true);
            ServiceLocator.Get<ISocialdentityService>().Logout();
        }

        private void OnResolveConflict(IdentityResult result)
        {
            JPDebug.AddBreadcrumb("SOCIAL ID SERVICE: resolving " + result);
            // Unsubscribing first limits this handler to one run per subscription, since Yes and
            // No each add it again.
            ServiceLocator.Get<ISocialdentityService>().ConflictResolutionComplete -= OnResolveConflict;
            // Only these three results mean the identity actually changed. In that case the
            // previewed state replaces the current one, Facebook is logged out and the game
            // reloads.
            if (result == IdentityResult.IdentityChanged || result == IdentityResult.IdentityChangedToNew || result == IdentityResult.IdentityChangedFromNone)
            {
                ServiceLocator.Get<IPlayerStateService>().ReplacePlayerState(_playerState);
                ServiceLocator.Get<IFacebookService>().Logout();
                API.LifeCycle.ReloadGame();
            }
            else
            {
                // Any other result keeps the current identity, so the Facebook fetching paused by
                // the button handlers is resumed before closing.
                ServiceLocator.Get<IFacebookService>().PauseFetchData = false;
                this.OnCloseButton();
            }
        }

        private void SetupByConflictType(ConflictType conflictType, string oldUserName, string newUserName)
        {
            // Conflict kinds not listed here leave ReasonText unchanged, although the new user
            // name is still shown.
            switch (conflictType)
            {
                case ConflictType.OldStateVsNewIdState:
                    ReasonText.text = JPLocalization.uiIdentityConflictLoseLocal;
                    break;

                case ConflictType.OldIdStateVsNewIdState:
                    ReasonText.text = JPLocalization.UiIdentityConflictSwitchWithOldUser(oldUserName);
                    break;
                case ConflictType.OldIdStateVsNewId:
                    ReasonText.text = JPLocalization.uiIdentityConflictRestart;
                    break;
            }
            NewUserNameText.text = newUserName;
        }
    }
}
