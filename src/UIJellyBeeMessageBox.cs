/*
 * Holds a message label and replaces its displayed text with the string passed to SetText.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIJellyBeeMessageBox : MonoBehaviour
    {
        public TextMeshProUGUI MessageText;

        public void SetText(string message)
        {
            MessageText.text = message;
        }
    }
}
