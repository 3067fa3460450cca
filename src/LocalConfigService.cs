using System;
using System.Collections.Generic;
using Alsanor.Services.ConfigService;

namespace DorlaRia
{
    /// <summary>
    /// The config service of a game-scene-only run, where no SBS service is set up. The global
    /// configs are read once at Start from the game's own files under Resources
    /// (ResourceLocator.CONFIGS_PATH + the key of each config type in
    /// RemoteConfigServiceHandler.ConfigFileNamesByType); a config that can't be read is left out
    /// and logged. There are no remote configs, no pending set and no A/B tests. World and level
    /// data are served as in ConfigService.
    /// </summary>
    public class LocalConfigService : ConfigService
    {
        private ConfigContainer _configs = new ConfigContainer();

        public override void Start()
        {
            Dictionary<Type, object> configs = new Dictionary<Type, object>();
            foreach (KeyValuePair<Type, string> entry in RemoteConfigServiceHandler.ConfigFileNamesByType)
            {
                try
                {
                    object config = JsonWrapper.LoadJSON(ResourceLocator.CONFIGS_PATH + entry.Value, entry.Key);
                    if (config != null)
                    {
                        configs.Add(entry.Key, config);
                    }
                }
                catch (Exception e)
                {
                    JPDebug.LogWarning("LocalConfigService", string.Format("Couldn't load config {0}: {1}", entry.Value, e.Message));
                }
            }
            _configs = new ConfigContainer(configs, string.Empty);
        }

        public override void Cleanup(bool triggeredManually)
        {
            _configs = new ConfigContainer();
            base.Cleanup(triggeredManually);
        }

        public override string CurrentABTestGroups
        {
            get { return _configs.ABTestGroups; }
        }

        public override Option<T> GetConfig<T>()
        {
            return _configs.Get<T>();
        }

        public override bool SwitchToPendingConfigs()
        {
            return false;
        }

        public override void OverrideABTestPinning(string abTestPinning)
        {
        }

        public override List<SbsAbTestConfig> GetABTests()
        {
            return new List<SbsAbTestConfig>();
        }

        public override bool FetchAndWait()
        {
            return false;
        }
    }
}
