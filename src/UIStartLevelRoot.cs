using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    /// <summary>
    /// Content of the pre-level screen: level number, the selected tier's objectives, the rewards
    /// of every tier, the tier selector and the Play button that starts the level.
    /// </summary>
    public class UIStartLevelRoot : MonoBehaviour
    {
        public TextMeshProUGUI LevelNumberText;
        public PregameObjectivesPanel ObjectivesPanel;
        public PreGameUIRewardPanelsContainer RewardPanels;
        /// <summary>
        /// One button per tier: entry 0 selects tier 1.
        /// </summary>
        public List<Button> TierButtons;
        public Button PlayButton;
        public UIJellyBeeMessageBox JellyBeeTutorial;

        private PreGameUIConfig _config;
        private NodeModel _node;
        private int _selectedTier;
        private bool _buttonPressed;

        void OnValidate()
        {
        }

        /// <summary>
        /// Tiers up to the node's current tier (the next one to beat, or the last one) can be
        /// chosen; the config's tier is selected.
        /// </summary>
        public void SetupView(PreGameUIConfig config)
        {
            _config = config;
            _node = ServiceLocator.Get<IMapService>().SelectedNode;
            _buttonPressed = false;

            JellyBeeTutorial.gameObject.SetActive(false);
            LevelNumberText.text = JPLocalization.UiPregameSceneLevelWithValue(config.LevelIdentifier.ShownIndex.ToString());

            int tiersCount = config.MapNodeConfig.LevelNode.tiersCount;
            int currentTier = MapService.GetCurrentTier(_node);
            for (int i = 0; i < TierButtons.Count; i++)
            {
                TierButtons[i].gameObject.SetActive(i < tiersCount);
                TierButtons[i].interactable = i + 1 <= currentTier;
            }

            SelectTier(config.SelectedTier);
        }

        /// <summary>
        /// Tier selector handler. Tiers that cannot be chosen yet are ignored.
        /// </summary>
        public void OnTierButtonPressed(int tier)
        {
            if (_buttonPressed || tier == _selectedTier || tier < 1 || tier > MapService.GetCurrentTier(_node))
            {
                return;
            }

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
            SelectTier(tier);
        }

        /// <summary>
        /// Prepares the selected tier's level, from its first stage, and loads it. Only the first
        /// tap counts; the guard is cleared by the next setup or activation.
        /// </summary>
        public void OnPlayButtonPressed()
        {
            if (_buttonPressed)
            {
                return;
            }

            _buttonPressed = true;
            PlayButton.interactable = false;
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_PLAY);

            LevelTierConfig tierConfig = _config.MapNodeConfig.LevelNode.TryGetTierConfig(_selectedTier).Value;
            tierConfig.Dispose();
            API.GamePlay.PrepareLevel(tierConfig.CurrentLevelDefinitionName, _config.LevelIdentifier, _selectedTier);
            // Opened inside the game scene (a restart), the level plays there: this screen leaves it.
            bool inGameScene = ServiceLocator.Get<ISceneLoadService>().CurrentRootScene() == SceneState.GameScene;
            API.LifeCycle.LoadInGame();
            if (inGameScene)
            {
                ServiceLocator.Get<ISceneLoadService>().Pop();
            }
        }

        public void ToggleButton(bool on)
        {
            if (on)
            {
                _buttonPressed = false;
            }
            PlayButton.interactable = on;
        }

        public void SetupTutorial(MetaTutorialStepConfig stepConfig)
        {
            JellyBeeTutorial.gameObject.SetActive(false);
            if (stepConfig.GetRawTriggerView() == SceneState.PreGame)
            {
                JellyBeeTutorial.gameObject.SetActive(true);
                JellyBeeTutorial.SetText(stepConfig.BannerConfig.GetMessage());
            }
        }

        private void SelectTier(int tier)
        {
            _selectedTier = tier;
            ServiceLocator.Get<IMapService>().SelectTier(tier);
            ServiceLocator.Get<IScoreService>().SelectTier(tier);

            List<IObjective> objectives;
            if (!_config.ObjectivesByTier.TryGetValue(tier, out objectives))
            {
                objectives = new List<IObjective>();
            }
            ObjectivesPanel.Setup(objectives, SortingLayer.NameToID("Screens"));

            LevelNodeConfig levelNode = _config.MapNodeConfig.LevelNode;
            // What each tier pays now: its jelly bees multiplied by tier, its icons, nothing for a
            // beaten tier.
            List<List<Resource>> rewardsForTiers = ServiceLocator.Get<IMapService>().GetRewardsForAllTiers();
            // Once every tier is beaten, the level can only be replayed.
            bool replayHighestTier = _node.State.LevelState.LastTierFinished >= levelNode.tiersCount;
            RewardPanels.Setup(rewardsForTiers, tier, replayHighestTier, levelNode.tiersCount > 1);
        }
    }
}
