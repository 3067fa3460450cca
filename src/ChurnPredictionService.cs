using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Predicts players about to give up: a player belongs to a churn group when the activity of
    /// the last 24 hours and 7 days (finished rounds, sessions) reaches the group's thresholds and
    /// the tries on the selected level's current tier lie between the group's stuck and max tries
    /// for that tier. Rounds and session starts are kept as timestamps in a small local store,
    /// trimmed to the last 7 days.
    /// </summary>
    public class ChurnPredictionService : AbstractService, IChurnPredictionService
    {
        private const int SECONDS_PER_DAY = 24 * 60 * 60;
        private const int SECONDS_PER_WEEK = 7 * SECONDS_PER_DAY;

        private class ChurnPredictionData
        {
            public const int VERSION = 1;
            public const string BUCKET_NAME = "ChurnPredictionData";

            public List<int> RoundTimestamps = new List<int>();
            public List<int> SessionTimestamps = new List<int>();
        }

        private DataStore<ChurnPredictionData> _store;
        private ChurnPredictionData _data;

        public ChurnPredictionService()
        {
        }

        public override void Start()
        {
            _store = new DataStore<ChurnPredictionData>(ChurnPredictionData.BUCKET_NAME, ChurnPredictionData.VERSION);
            _data = _store.ReadData() ?? new ChurnPredictionData();
            TrackSession();
        }

        public override void Cleanup(bool triggeredManually)
        {
            _store = null;
            _data = null;
        }

        /// <summary>
        /// Returning to the app starts a new session.
        /// </summary>
        public override void OnApplicationPause(bool paused)
        {
            if (!paused && _data != null)
            {
                TrackSession();
            }
        }

        public void TrackFinishLevel()
        {
            _data.RoundTimestamps.Add(JPTime.Now);
            Save();
        }

        /// <summary>
        /// The first group of ChurnPredictionConfig whose conditions the player meets, else None.
        /// </summary>
        public ChurnGroup GetCurrentChurnGroup()
        {
            Option<ChurnPredictionConfig> config = ServiceLocator.Get<IConfigService>().GetConfig<ChurnPredictionConfig>();
            if (!config.HasValue || config.Value.GroupsByID == null)
            {
                return ChurnGroup.None;
            }

            int tries;
            int tier;
            if (!TryGetTriesOnSelectedLevel(out tries, out tier))
            {
                return ChurnGroup.None;
            }

            int now = JPTime.Now;
            int rounds24h = CountSince(_data.RoundTimestamps, now - SECONDS_PER_DAY);
            int rounds7d = CountSince(_data.RoundTimestamps, now - SECONDS_PER_WEEK);
            int sessions24h = CountSince(_data.SessionTimestamps, now - SECONDS_PER_DAY);
            int sessions7d = CountSince(_data.SessionTimestamps, now - SECONDS_PER_WEEK);

            foreach (KeyValuePair<ChurnGroup, ChurnPredictionGroupConfig> entry in config.Value.GroupsByID)
            {
                ChurnPredictionGroupConfig group = entry.Value;
                if (entry.Key == ChurnGroup.None || group == null)
                {
                    continue;
                }

                bool active = rounds24h >= group.Rounds24h && rounds7d >= group.Rounds7d &&
                              sessions24h >= group.Sessions24h && sessions7d >= group.Sessions7d;
                if (active && IsStuck(group, tier, tries))
                {
                    return entry.Key;
                }
            }

            return ChurnGroup.None;
        }

        /// <summary>
        /// Stuck means at least the tier's stuck tries and fewer than its max tries.
        /// </summary>
        private static bool IsStuck(ChurnPredictionGroupConfig group, int tier, int tries)
        {
            switch (tier)
            {
                case 1:
                    return tries >= group.StuckTriesTier1 && tries < group.MaxTriesTier1;
                case 2:
                    return tries >= group.StuckTriesTier2 && tries < group.MaxTriesTier2;
                case 3:
                    return tries >= group.StuckTriesTier3 && tries < group.MaxTriesTier3;
                default:
                    return false;
            }
        }

        private static bool TryGetTriesOnSelectedLevel(out int tries, out int tier)
        {
            tries = 0;
            tier = 0;

            IMapService mapService = ServiceLocator.Get<IMapService>();
            NodeModel node = mapService.SelectedNode;
            if (node == null || node.NodeConfig.Type != MapNodeType.Level || node.State.LevelState == null)
            {
                return false;
            }

            tries = node.State.LevelState.TriesOnCurrentTier;
            tier = mapService.SelectedTier;
            return true;
        }

        private void TrackSession()
        {
            _data.SessionTimestamps.Add(JPTime.Now);
            Save();
        }

        private void Save()
        {
            int weekAgo = JPTime.Now - SECONDS_PER_WEEK;
            _data.RoundTimestamps.RemoveAll(timestamp => timestamp < weekAgo);
            _data.SessionTimestamps.RemoveAll(timestamp => timestamp < weekAgo);
            _store.WriteData(_data);
        }

        private static int CountSince(List<int> timestamps, int since)
        {
            return timestamps.FindAll(timestamp => timestamp >= since).Count;
        }
    }
}
