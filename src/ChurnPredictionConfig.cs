/*
 * Serializable churn prediction thresholds: each ChurnPredictionGroupConfig holds round and
 * session counts plus stuck and max try counts for three tiers, and GroupsByID indexes the groups
 * by ChurnGroup.
 */
using System;
using System.Collections.Generic;

using Alsanor.Coroutines;

namespace DorlaRia
{
    [Serializable]
    public class ChurnPredictionGroupConfig
    {
        public ChurnGroup ID;
        public int Rounds7d;
        public int Rounds24h;
        public int Sessions7d;
        public int Sessions24h;
        public int StuckTriesTier1;
        public int MaxTriesTier1;
        public int StuckTriesTier2;
        public int MaxTriesTier2;
        public int StuckTriesTier3;
        public int MaxTriesTier3;
    }

    [Serializable]
    public class ChurnPredictionConfig {
        public Dictionary<ChurnGroup, ChurnPredictionGroupConfig> GroupsByID;
    }
}
