/*
 * Debug actions for the current level: restart through the gameplay API and set the game HUD up
 * again, load the next stage, or reload the active scene after unpausing. Restart and reset also
 * hide the object named CheatPanel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using JPAPI = DorlaRia.API;

namespace DorlaRia
{
    public class UIDebugInfo : MonoBehaviour
    {
        public void DebugRestartLevel()
        {
            // The flag is true unless the game scene is playing on its own.
            JPAPI.GamePlay.RestartCurrentLevel(!JPAPI.LifeCycle.PlayingGameSceneOnly);
            FindObjectOfType<UIGameHud>().Setup();
            GameObject.Find("CheatPanel").SetActive(false);
        }

        public void LoadNextStage()
        {
            JPAPI.GamePlay.LoadNextLevelStage();
        }

        public void DebugLevelReset()
        {
            ServiceLocator.Get<ILevelPlayService>().UnPauseGame();
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            GameObject.Find("CheatPanel").SetActive(false);
        }

    }
}
