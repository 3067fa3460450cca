using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



namespace DorlaRia
{
    public class OutcomeBadgeUIRoot : MonoBehaviour
    {
        public GameObject WinningPanel;
        public TextMeshProUGUI WinningText;
        public float WinningDelay;

        public GameObject LosingPanel;
        public OutcomeBadgeBuyMoreMoves OutOfMovesPanel;

        public Button ContinueButton;

        public GameObject FlyingHeartDestination;

        private bool _continuePressed;

        private void OnValidate()
        {
#if UNITY_EDITOR
            if (ContinueButton != null)
            {
                ContinueButton.SetTag("button_continue");
            }
#endif
        }

        public void UnregisterLivesAndCoinsHUD()
        {
            OutOfMovesPanel.UnregisterLivesAndCoinsHUD();
        }

        public void Show(LevelPlayOutcome outcome, Resource currentHCBalance, Resource additionalMovesCost)
        {
            DeactivatePanels();
            _continuePressed = false;

            switch (outcome)
            {
                case LevelPlayOutcome.OutOfMoves:
                    List<IObjective> objectives = ServiceLocator.Get<IObjectivesService>().Objectives;
                    OutOfMovesPanel.gameObject.SetActive(true);
                    OutOfMovesPanel.Setup(this, currentHCBalance, additionalMovesCost, objectives);
                    break;

                case LevelPlayOutcome.Lose:
                    API.GamePlay.FinishedLevel();
                    LosingPanel.gameObject.SetActive(true);
                    break;

                case LevelPlayOutcome.Win:
                    ShowWinning();
                    break;

                default:
                    throw new UIException("OutcomeBadgeUIRoot: can't handle levelplayoutcome parameter");
            }

            PlaySFX(outcome);
        }

        private void ShowWinning()
        {
            ServiceLocator.Get<ILevelPlayService>().StopProcessingInputs();
            WinningText.text = API.GamePlay.IsLevelSequence() ? JPLocalization.uiOutcomebadgeStageComplete : JPLocalization.uiOutcomebadgeYouWon;
            WinningPanel.gameObject.SetActive(true);
            ServiceLocator.Get<IScheduler>().ScheduleAction(OnContinuePressed, WinningDelay);
        }

        private void PlaySFX(LevelPlayOutcome outcome)
        {
            ServiceLocator.Get<IAudioService>().PlaySFX(outcome == LevelPlayOutcome.Win ? AudioConfig.SFX_OBJ_ROUND_WIN : AudioConfig.SFX_OBJ_ROUND_LOSE);
        }

        public void DeactivatePanels()
        {
            WinningPanel.gameObject.SetActive(false);
            LosingPanel.gameObject.SetActive(false);
            OutOfMovesPanel.gameObject.SetActive(false);
        }

        public void OnContinuePressed()
        {
            if (!_continuePressed)
            {
                _continuePressed = true;

                ServiceLocator.Get<ILevelPlayService>().StopProcessingInputs();

                ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
                ContinueToEOR();
            }
        }

        public void ContinueToEOR()
        {
            LevelPlayOutcome currentObjectiveStatus = ServiceLocator.Get<IObjectivesService>().CurrentObjectiveStatus;

            if(currentObjectiveStatus == LevelPlayOutcome.Win)
            {
                ServiceLocator.Get<ISceneLoadService>().ReplaceTopWith(SceneState.SplashTime);
            }
            else
            {
                ServiceLocator.Get<ISceneLoadService>().ReplaceTopWith(SceneState.LevelRetry);
            }
        }
    }
}
