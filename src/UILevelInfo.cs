using TMPro;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// HUD label with the name of the level being played.
    /// </summary>
    public class UILevelInfo : MonoBehaviour
    {
        public TextMeshProUGUI LevelName;

        public void Setup(string levelName)
        {
            LevelName.text = levelName;
        }
    }
}
