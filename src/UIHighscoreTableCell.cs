/*
 * Shows one highscore row. Setup stores the entry's Facebook id, fills texts and profile picture,
 * and picks the main-player or friend background and a minimum width of 130 or 110. The
 * ask-for-life button shows only for other entries when that feature is enabled, and pressing it
 * sends an app request to the stored id.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIHighscoreTableCell : MonoBehaviour
    {
	    public Button ShareButton;
	    public FBProfilePicture ProfilePicture;
	    public UIHighScoreEntryTexts HighscoreEntry;
	    public Sprite MainPlayerBG;
	    public Sprite FriendsBG;
	    public Image BackgroundImage;
	    public LayoutElement LayoutElement;

	    /// <summary>
	    /// Set by Setup and read by OnSendLivesPressed, so Setup must run before a press.
	    /// </summary>
	    private string _facebookId;

	    private void OnValidate()
	    {
	    }

        public void Setup(HighscoreItem highscoreItem)
        {
            _facebookId = highscoreItem.FacebookId;

            SetupScoreTexts(highscoreItem);
            SetupProfilePicture(highscoreItem);

	        BackgroundImage.sprite = highscoreItem.IsMainPlayer ? MainPlayerBG : FriendsBG;
	        LayoutElement.minWidth = highscoreItem.IsMainPlayer ? 130 : 110;

            ShareButton.gameObject.SetActive(!highscoreItem.IsMainPlayer && ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.AskForLives));
        }

        private void SetupProfilePicture(HighscoreItem highscoreItem)
	    {
	        ProfilePicture.SetFacebookUserId(highscoreItem.FacebookId);
	    }

        private void SetupScoreTexts(HighscoreItem highscoreItem)
        {
            HighscoreEntry.Setup(highscoreItem);
            HighscoreEntry.gameObject.SetActive(true);
        }

        /// <summary>
        /// The request goes only to the id kept from the most recent Setup.
        /// </summary>
        public void OnSendLivesPressed()
        {
            string message = "Can you send me a life?";

            var toIds = new List<string>();
            toIds.Add(_facebookId);

            FB.AppRequest(message, toIds, null, null, null, "add_encoded_ask_life_request_data", string.Empty);
        }
    }
}
