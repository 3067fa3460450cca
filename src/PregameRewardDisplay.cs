/*
 * Shows one reward's amount and currency icon, or hides itself when given null.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DorlaRia
{
    public class PregameRewardDisplay : MonoBehaviour
    {
        public TextMeshProUGUI Label;
        public Image Image;

        public void SetupReward(Resource reward)
        {
            if (reward == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            // Label may be left unassigned, but Image is used without a check.
            if(Label != null)
                Label.text = reward.amount.ToString();
            Image.sprite = ResourceLocator.GetSpriteForName(reward.currencyIconName);
        }
    }
}
