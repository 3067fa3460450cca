using System;

namespace DorlaRia
{
    /// <summary>
    /// Popup of a monument that is not built yet (scene BlockerPopupUI). The root shows the
    /// BlockerPopupConfig; the build button builds the selected monument once the popup is gone.
    /// </summary>
    public class BlockerPopupUIView : AnimatedView
    {
        public UIBlockerPopupRoot BlockerPopupRoot;

        private BlockerPopupConfig _config;
        private bool _buttonPressed;

        public override void Show(object param, Action onShow)
        {
            // A null param keeps the previous setup.
            if (param != null)
            {
                _config = (BlockerPopupConfig)param;
                BlockerPopupRoot.Setup(_config);
            }

            base.Show(param, onShow);
        }

        public override void Activate()
        {
            base.Activate();

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 1.0f, AudioConfig.UI_SLIDE_DELAY);
            // The guard resets on each activation so the button works again.
            _buttonPressed = false;
        }

        public override void Hide(Action onHide)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 1.0f, AudioConfig.UI_SLIDE_DELAY);

            base.Hide(onHide);
        }

        public override void OnCloseButton()
        {
            // Tracked once per showing, like the factory popup.
            if (!_popped)
            {
                TrackPopupClose();
            }

            base.OnCloseButton();
        }

        /// <summary>
        /// Main (build) button. Without the full price the price pulses and the popup stays;
        /// otherwise the popup closes and the build runs in the pop callback.
        /// </summary>
        public void OnBuildButtonPressed()
        {
            if (_buttonPressed)
            {
                return;
            }

            _buttonPressed = true;

            if (!API.Monuments.CouldBuildMonument(_config.Node))
            {
                _buttonPressed = false;
                BlockerPopupRoot.GetResourceContainers().Pulse();
                return;
            }

            ServiceLocator.Get<ISceneLoadService>().Pop(false, BuildMonument);
        }

        /// <summary>
        /// Blocked button, shown instead of the main one while the monument cannot be built yet.
        /// </summary>
        public void OnBlockedButtonPressed()
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
            BlockerPopupRoot.GetResourceContainers().Pulse();
        }

        /// <summary>
        /// After a successful build the map HUD shows the resources left and the map's nodes are
        /// set up again, so the monument plays its build animation, which ends in
        /// Monuments.BuildMonumentComplete.
        /// </summary>
        private void BuildMonument()
        {
            if (API.Monuments.BuildSelectedMonument() == TransactionResult.Success)
            {
                API.UIUpdates.UpdateMapHUD();
                ServiceLocator.Get<IMapService>().RefreshView();
            }
        }

        private void TrackPopupClose()
        {
            string source = new NodePath(_config.Node.BranchName, _config.Node.Index).ToId();
            string uiState = _config.HasEnoughResources ? "unlocked" : "locked";

            ServiceLocator.Get<ITrackingService>().TrackMetaState(
                new MetaStateTrackingData(
                    source,
                    "monument",
                    uiState,
                    "close"
                )
            );
        }
    }
}
