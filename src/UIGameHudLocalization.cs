/*
 * Sets the moves, chain reaction and cascade labels to their localized strings once, on Start.
 */
using TMPro;
using UnityEngine;

namespace DorlaRia
{
    public class UIGameHudLocalization : MonoBehaviour
    {
        public TextMeshProUGUI MovesLabel;
        public TextMeshProUGUI ChainReactionLabel;
        public TextMeshProUGUI CascadeLabel;
        void Start()
        {
            MovesLabel.text = JPLocalization.uiIngameMovesLabel;
            ChainReactionLabel.text = JPLocalization.uiIngameChainReaction;
            CascadeLabel.text = JPLocalization.uiIngameCascade;
        }
    }
}
