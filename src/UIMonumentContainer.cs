using TMPro;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Monument layout of the info popup, used for the Intro and Outro headers.
    /// </summary>
    public class UIMonumentContainer : MonoBehaviour
    {
        public GameObject IntroImage;
        public GameObject OutroImage;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI InfoText;

        /// <summary>
        /// Exactly one of the two illustrations is shown.
        /// </summary>
        public void SetImage(bool intro)
        {
            IntroImage.SetActive(intro);
            OutroImage.SetActive(!intro);
        }

        public void SetText(InfoPopupConfig config)
        {
            Title.text = config.PopupTitle;
            InfoText.text = config.TextBody;
        }
    }
}
