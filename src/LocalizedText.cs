using TMPro;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Fills the TextMeshProUGUI on the same GameObject with the localized text of its key. The
    /// text is refreshed on enable, when the key is set, and when the language changes
    /// (Localization.UpdateLocalizedTexts).
    /// </summary>
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField]
        private string _locaKey;

        public string CurrentLocaKey
        {
            get { return _locaKey; }
            set
            {
                _locaKey = value;
                ReplaceTextWithLoca();
            }
        }

        void OnEnable()
        {
            ReplaceTextWithLoca();
        }

        /// <summary>
        /// An empty key leaves the text as it is.
        /// </summary>
        public void ReplaceTextWithLoca()
        {
            if (string.IsNullOrEmpty(_locaKey))
            {
                return;
            }

            TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
            if (text != null)
            {
                text.text = JPLocalization.GetContent(_locaKey);
            }
        }
    }
}
