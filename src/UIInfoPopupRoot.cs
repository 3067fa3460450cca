/*
 * Renders an info popup from an InfoPopupConfig. Setup defers the real work to the end of the
 * frame through the SimpleCoroutineRunner singleton, or runs it at once if that singleton is
 * missing. DoSetup sends Intro and Outro headers to the monument container and everything else to
 * the standard popup with header, buttons and illustration. Button taps pass through a one-shot
 * guard into PopAndCallback. That method either hands the callback to the scene loader's Pop or
 * calls it directly and reopens the buttons.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DorlaRia
{
    public class UIInfoPopupRoot : MonoBehaviour
	{
        public GameObject InfoPopup;

        public UIMonumentContainer MonumentContainerPopup;

        private UIBuildingIconContainer _buildingIconContainer;
        public UIBuildingIconContainer BuildingIconContainer
        {
            get
            {
                // The container is looked up on first use and cached. A failed lookup stores null,
                // so the lookup is retried on the next access.
                return _buildingIconContainer ?? (_buildingIconContainer = MonoSingletons.Get<UIBuildingIconContainer>(false));
            }
        }

        // Header buttons
        public Image JelliesHeader;
        public Image SlimeHeader;

        // Body
        public Image Illustration;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI InfoText;

        // Footer buttons
        public Button CloseButton;
        public Button FirstButton;
		public Button SecondButton;

        public TextMeshProUGUI FirstButtonLabel;
        public TextMeshProUGUI SecondButtonLabel;

        public UIConfigInfo DebugUserInfo;
        public Canvas InfoPopupCanvas;

		private Action _onFirstButtonTap;
		private Action _onSecondButtonTap;
		private bool _buttonTapped;

		private bool _popBeforeCallback;

        public GameObject PaymentSuccess;
        public GameObject PaymentFailure;

        public GameObject UpdateIllustration;
        public GameObject PostUpdateInfoThing;


        void OnValidate ()
		{
		}

        public void Setup(InfoPopupConfig config)
        {
            var coroutineRunner = MonoSingletons.Get<SimpleCoroutineRunner>(false) as MonoBehaviour;

            if(coroutineRunner != null)
            {
                // The coroutine runs on the runner rather than on this component.
                coroutineRunner.StartCoroutine(SetupInNextFrame(config));
            }
            else //warning case, excuting sync
            {
                DoSetup(config);
            }
        }

        private IEnumerator SetupInNextFrame(InfoPopupConfig config)
        {
            // Contents are filled at the end of the current frame, not during the Setup call.
            yield return new WaitForEndOfFrame();
            DoSetup(config);

            yield return null;
        }

        private void DoSetup(InfoPopupConfig config)
        {
            this.Title.text = config.PopupTitle;
            this.InfoText.text = config.TextBody;
            this.DebugUserInfo.gameObject.SetActive(config.ShowDebugUserInfo);


            // Intro and Outro use the monument container instead of the standard popup, so header,
            // buttons, illustration, callback mode and sorting layer are not set up for them.
            if (config.Header == InfoPopupHeader.Outro || config.Header == InfoPopupHeader.Intro)
            {
                this.SetupIntroOutroView(config);
                this.MonumentContainerPopup.gameObject.SetActive(true);
                this.InfoPopup.SetActive(false);
            }
            else
            {
                this.InfoPopup.SetActive(true);
                this.MonumentContainerPopup.gameObject.SetActive(false);
                this.SetupHeader(config.Header);
                this.SetupButtons(config);
                this.SetupIllustration(config);
                this._popBeforeCallback = config.PopBeforeCallback;
                // Top-layer popups move to the TopScreens sorting layer; all others use Screens.
                this.InfoPopupCanvas.sortingLayerName = config.ShowOnTopLayer ? "TopScreens" : "Screens";
            }
		}



        private void SetupIntroOutroView(InfoPopupConfig config)
        {
               // The image choice depends only on whether the header is Intro; the text comes from
               // the whole config.
               MonumentContainerPopup.SetImage(config.Header == InfoPopupHeader.Intro);
               MonumentContainerPopup.SetText(config);
        }

        private void SetupIllustration(InfoPopupConfig config)
        {
            // A node illustration is shown only when a node is given, and FindIconFor hides it
            // again if no container or icon is found.
            if (config.Node != null)
            {
                this.Illustration.gameObject.SetActive(true);
                FindIconFor(config.Node);
            }
            else
            {
                this.Illustration.gameObject.SetActive(false);
            }

            // Each custom illustration object is active only for its own enum value, so at most
            // one of them shows.
            this.PaymentSuccess.gameObject.SetActive(config.CustomIllustration == CustomInfoPopupIllustration.PurchaseMade);
            this.PaymentFailure.gameObject.SetActive(config.CustomIllustration == CustomInfoPopupIllustration.PurchaseFailed);
            this.PostUpdateInfoThing.gameObject.SetActive(config.CustomIllustration == CustomInfoPopupIllustration.PostUpdateInfoStarSystemSwitch);
            this.UpdateIllustration.gameObject.SetActive(config.CustomIllustration == CustomInfoPopupIllustration.Update);

            var hasCustomIllustration = !(config.CustomIllustration == CustomInfoPopupIllustration.None);
            // Any custom illustration pushes the body text to the top; otherwise the text is
            // centered.
            this.InfoText.alignment = hasCustomIllustration ? TextAlignmentOptions.Top : TextAlignmentOptions.Center;
        }

        private void FindIconFor(NodeModel node)
        {
            if(BuildingIconContainer == null)
            {
                JPDebug.LogWarning("UIInfoPopupRoot", "Couldn't find UIBuildingIconContainer singleton");
                this.Illustration.gameObject.SetActive(false);
                return;
            }

            var iconImage = BuildingIconContainer.GetIconFor(node);
            if(iconImage != null)
            {
                this.Illustration.sprite = iconImage.sprite;
            }
            else
            {
                this.Illustration.gameObject.SetActive(false);
            }
        }

        private void SetupButtons(InfoPopupConfig config)
        {
            this.CloseButton.gameObject.SetActive(config.CloseButtonShown);

            // A button appears only with a non-empty label, even if a callback was given.
            this.FirstButton.gameObject.SetActive(!string.IsNullOrEmpty(config.FirstButtonLabel));
			this.FirstButtonLabel.text = config.FirstButtonLabel;
            
			this.SecondButton.gameObject.SetActive(!string.IsNullOrEmpty(config.SecondButtonLabel));
			this.SecondButtonLabel.text = config.SecondButtonLabel;

			this._onFirstButtonTap = config.OnFirstButtonTap;
			this._onSecondButtonTap = config.OnSecondButtonTap;

			// Reset so a popup set up again with a new config accepts taps again.
			this._buttonTapped = false;
		}

		void SetupHeader (InfoPopupHeader header)
		{
			this.JelliesHeader.gameObject.SetActive (header == InfoPopupHeader.Jellies);
			this.SlimeHeader.gameObject.SetActive (header == InfoPopupHeader.Slime);
		}

		public void OnFirstButtonTap ()
		{
			// Both buttons share one flag, so only the first tap on either one counts.
			if (!this._buttonTapped) {
				this._buttonTapped = true;
				PopAndCallback (this._onFirstButtonTap);
			}
		}

		public void OnSecondButtonTap ()
		{
			if (!this._buttonTapped) {
				this._buttonTapped = true;
				PopAndCallback (this._onSecondButtonTap);
			}
		}

		void PopAndCallback (Action callback)
		{
			if (this._popBeforeCallback) {
				// The callback is handed to the scene loader's Pop instead of being called here.
				ServiceLocator.Get<ISceneLoadService> ().Pop (false, callback);
			} else {
				if (callback != null) {
					callback ();
                    // Just in case. Most callbacks are expected to pop the scene so this setting
                    // it to false again wont matter. But there may be callbacks who don't. like
                    // some interface configurations like "Reload Warning" which don't.
                    // User should be able to rebuy and cancel
                    // the order after they are done so we need it to set this back so 
                    // they are able to press other buttons
                    this._buttonTapped = false;
				}
			}

		}
	}
}
