/*
 * One tier of a level node: the level definitions played in order as stages, and the rewards it
 * grants. _selectedStage is a zero-based cursor into LevelDefinitionNames. IncreaseStageAndGetName
 * moves it forward and Dispose resets it to 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorlaRia
{
    [Serializable]
    public class LevelTierConfig : IDisposable, IValidatable
    {
        public List<string> LevelDefinitionNames = new List<string>();
        public List<Resource> Rewards = new List<Resource>();

        private int _selectedStage;

        public LevelTierConfig()
        {
        }

        public LevelTierConfig(int tier)
        {
            Rewards = new List<Resource>();
            Rewards.Add(Resource.CreateDefaultRewardForTier(tier));
        }

        [JsonIgnore]
        public string CurrentLevelDefinitionName
        {
            // Reads the name at the cursor, so an empty LevelDefinitionNames throws here.
            get { return LevelDefinitionNames[_selectedStage]; }
        }

        public bool IsSequence()
        {
            return LevelDefinitionNames.Count > 1;
        }

        /// <summary>
        /// Here stage is 1-based: stage 1 reads index 0. Anything outside 1..Count returns an empty
        /// string.
        /// </summary>
        public string GetLevelDefinitionForStage(int stage)
        {
            if (stage > 0 && stage <= LevelDefinitionNames.Count)
            {
                return LevelDefinitionNames[stage - 1];
            }
            return String.Empty;
        }

        public string IncreaseStageAndGetName()
        {
            // The cursor stops at the last stage. With 3 names, successive calls return the 2nd,
            // the 3rd, then the 3rd again.
            if (_selectedStage < LevelDefinitionNames.Count - 1)
            {
                _selectedStage += 1;
            }
            return LevelDefinitionNames[_selectedStage];
        }

        public bool IsLastStage()
        {
            // With an empty list, Count - 1 is -1, so this is false.
            return _selectedStage == LevelDefinitionNames.Count - 1;
        }

        public bool HasRewards()
        {
            return Rewards != null && Rewards.Count > 0;
        }

        public bool DoesGiveAsReward(ResourceType resourceType)
        {
            if (Rewards == null)
            {
                return false;
            }

            foreach (var reward in Rewards)
            {
                if (reward.type == resourceType)
                {
                    return true;
                }
            }

            return false;
        }

        public void Dispose()
        {
            _selectedStage = 0;
        }
    }
}
