/*
 * Fills in a tutorial banner from the sprites, text and LightboxType passed to Setup: the
 * background, the narrator art, an optional icon, the message text and which buttons are
 * available. The box's own Button is fetched lazily with GetComponent, cached, and made
 * interactable only for WaitForTapAnywhere.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DorlaRia
{
	public class UIMessageBox : MonoBehaviour
	{
		public Image MessageIcon;
		public Image BackgroundImage;
		public TextMeshProUGUI MessageText;
		public Button CloseButton;
		public Button OKButton;
		public GameObject SpeechBublleTip;
		public Image InGameNarrator;
		public Image MetaGameNarrator;

		private Button _messageBoxButton;

		private Button MessageBoxButton
		{
			get
			{
				return _messageBoxButton ?? (_messageBoxButton = GetComponent<Button>());
			}
		}

		/******************************************************
		 * Lifecycle
		 ******************************************************/
		private void OnValidate()
		{
			ComponentUtils.ValidateFields(this);
		}

		/******************************************************
		 * Public API
		 ******************************************************/
		public void Setup(Sprite sprite = null, Sprite bgSprite = null, string msg = "nothing", LightboxType type = LightboxType.WaitForTapAnywhere, bool inGameNarrator = false)
		{
			// A null background keeps whatever sprite the image already has.
			if(bgSprite != null)
			{
				SetupIcon(BackgroundImage, bgSprite);
			}

			// The speech bubble tip and the meta narrator are shown together, and the in-game
			// narrator replaces both.
			SpeechBublleTip.SetActive(!inGameNarrator);
			MetaGameNarrator.gameObject.SetActive(!inGameNarrator);
			InGameNarrator.gameObject.SetActive(inGameNarrator);

			bool iconActive = SetupIcon(MessageIcon, sprite);
			SetupText(msg, iconActive);
			SetupButtons(type);
		}
		
		/******************************************************
		 * Private Methods
		 ******************************************************/
		private void SetupButtons(LightboxType type)
		{
			CloseButton.gameObject.SetActive(type == LightboxType.WaitForTapOnCloseButton);
			// Tap-anywhere also shows the OK button, and in addition makes the whole box
			// clickable.
			OKButton.gameObject.SetActive(type == LightboxType.WaitForTapOnOKButton || type == LightboxType.WaitForTapAnywhere);

			MessageBoxButton.interactable = type == LightboxType.WaitForTapAnywhere;
		}

		/// <summary>
		/// Returns whether an icon is shown, which decides how the text is aligned.
		/// </summary>
		private bool SetupIcon(Image image, Sprite sprite)
		{
			if (sprite != null)
			{
				image.gameObject.SetActive(true);
				image.sprite = sprite;
				return true;
			}
			else
			{
				image.gameObject.SetActive(false);
			}
			return false;
		}

		private void SetupText(string msg, bool isIconSetup)
		{
			// An empty or null message hides the text object.
			MessageText.gameObject.SetActive(!string.IsNullOrEmpty(msg));
			MessageText.text = msg;
			// With an icon the text aligns left beside it; otherwise it is centred.
			MessageText.alignment = isIconSetup ? TextAlignmentOptions.Left : TextAlignmentOptions.Center;
		}
	}
}
