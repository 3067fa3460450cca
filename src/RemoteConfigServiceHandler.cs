/*
 * Loads every typed game config listed in ConfigFileNamesByType from the remote config service
 * into two containers: a pending one and the current one that GetConfig reads. The constructor
 * sets up the service with the environment's public key and applies the force-bundled setting. It
 * then reads all configs, clearing the cache and retrying once on failure, promotes the result and
 * can start an async fetch. Synchronous and async fetches are validated by RuntimeConfigValidator
 * and only fill _pendingConfigs; callers see them after SwitchToPendingConfigs. _isBusyFetching
 * blocks overlapping fetches, and Cleanup drops the service so later callbacks are ignored through
 * IsContextValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Alsanor.Services;
using Alsanor.Services.ConfigService;
using Alsanor.Foundation.Json;
using Alsanor.Tracking;
using DorlaRia.API;

namespace DorlaRia
{
    public class RemoteConfigServiceHandler
    {
        /// <summary>
        /// A collection of ConfigTypes and their file names.
        /// </summary>
        public static Dictionary<System.Type, string> ConfigFileNamesByType = new Dictionary<System.Type, string>
        {
            {typeof(BoostsConfig), "boostsconfig"},
            {typeof(FeatureConfig), "featureconfig"},
            {typeof(FeatureUnlockConfig), "featureunlockconfig"},
            {typeof(GameConfig), "gameconfig"},
            {typeof(JellyConfig), "jelliesconfig"},
            {typeof(LevelDefOverrideConfig), "leveldefoverrideconfig"},
            {typeof(LevelObstacleOverrideConfig), "levelobstacleoverrideconfig"},
            {typeof(MapNodeOverrideConfig), "mapnodeoverrideconfig"},
            {typeof(MetaGameConfig), "metagameconfig"},
            {typeof(MetaTutorialConfig), "metatutorialconfig"},
            {typeof(PaymentConfig), "paymentconfig"},
            {typeof(ShopConfig), "shopconfig"},
            {typeof(ChurnPredictionConfig), "churnpredictionconfig"},
            {typeof(WorldSceneConfig), "worldsceneconfig"},
            {typeof(OffersConfig), "offersconfig"},
            {typeof(MissionsConfig), "missionsconfig"}
        };

        /// <summary>
        /// Replaced as a whole, never edited in place; it starts empty, so GetConfig returns none
        /// until a full read has been switched in.
        /// </summary>
        protected ConfigContainer _currentConfigs = new ConfigContainer();

        /// <summary>
        /// Set once in InitSBSConfigService and set to null by Cleanup; its null state is what
        /// IsContextValid reports.
        /// </summary>
        SbsConfigService _sbsConfigService;

        /// <summary>
        /// Set only by a fully successful TryReadConfigs and set back to null by
        /// SwitchToPendingConfigs. A newer successful read overwrites a set that was never switched
        /// in.
        /// </summary>
        protected ConfigContainer _pendingConfigs;

        /// <summary>
        /// Set when an async fetch starts and cleared by its handlers; FetchAndWait refuses to run
        /// while it is set.
        /// </summary>
        bool _isBusyFetching;

        private bool IsContextValid
        {
            get { return _sbsConfigService != null; }
        }

        public string CurrentABTestGroups
        {
            get
            {
                string abTestGroups = string.Empty;
                // Either the service or its abTesting member can be null; the catch turns that
                // into an empty group string instead of an exception.
                try
                {
                    abTestGroups = _sbsConfigService.abTesting.abTestGroups;
                }
                catch (NullReferenceException)
                {
                    JPDebug.LogInfo("ConfigService: A/B testing not set up.");
                }
                return abTestGroups;
            }
        }

        /// <summary>
        /// Passing false skips the background fetch, so only locally cached or bundled configs are
        /// active until FetchAndWait and SwitchToPendingConfigs run.
        /// </summary>
        public RemoteConfigServiceHandler(bool fetchConfigsAsync = true)
        {
            InitSBSConfigService(fetchConfigsAsync);
        }

        /// <summary>
        /// Frees the resources of this ConfigServiceHandler.
        /// </summary>
        /// <remarks>This will release all connections of this handler to the SBS object, so it will be unable to retrieve new configs.</remarks>
        public void Cleanup()
        {
            // With the service gone, async handlers return early and FetchAndWait throws
            // ConfigException.
            _sbsConfigService = null;
            _pendingConfigs = null;
            // A fresh empty container makes GetConfig return none after cleanup rather than stale
            // values.
            _currentConfigs = new ConfigContainer();
        }

        /// <summary>
        /// Gets the current config of type T.
        /// </summary>
        /// <returns>The current config of type T. Options.None if no such config exists.</returns>
        public Option<T> GetConfig<T>()
        {
            return _currentConfigs.Get<T>();
        }

        public List<SbsAbTestConfig> GetABTests()
        {
            var abTests = new List<SbsAbTestConfig>();
            // Any exception, including a null service after Cleanup, falls back to the empty list
            // created above.
            try
            {
                abTests = _sbsConfigService.GetApplicableAbTests();
            }
            catch
            {
                Debug.LogWarning("RemoteConfigServiceHandler: AB tests not set up.");
            }

            return abTests;
        }

        private void InitSBSConfigService(bool fetchConfigsAsync = true)
        {
            if (_sbsConfigService != null)
                return;

            _pendingConfigs = null;
            _currentConfigs = new ConfigContainer();
            _isBusyFetching = false;
            // GetPublicKey throws for an environment name it does not know, which aborts
            // construction before the service is obtained.
            var publicKey = GetPublicKey();
            _sbsConfigService = Alsanor.Services.SBS.GetConfigService();
            _sbsConfigService.Init(publicKey);

            // Must run before the first read so that a forced-bundled setting has already cleared
            // the cache.
            CheckIfForceBundles();

            // On failure the cache is cleared and the read retried once; the retry's result is not
            // checked. If both reads fail, _pendingConfigs stays null and _currentConfigs stays
            // empty.
            if (!TryReadConfigs())
            {
                JPDebug.LogWarning("ConfigService", "Local data corrupted -> switching to bundled version");
                _sbsConfigService.ClearConfigsCache();
                TryReadConfigs();
            }

            // Promotes the startup read at once so configs are usable before any fetch finishes.
            SwitchToPendingConfigs();

            if (fetchConfigsAsync)
            {
                FetchRemoteConfigs();
            }
        }

        private void CheckIfForceBundles()
        {
            if (ServiceLocator.Get<ISettingsService>().IsEnabled(SettingsService.PPREFS_KEY_FORCE_BUNDLED_CONFIGS))
            {
                JPDebug.LogInfo("ConfigService: Force using bundled configs.");
                _sbsConfigService.ClearConfigsCache();
                _sbsConfigService.BundledOnly = true;
            }
            else
            {
                _sbsConfigService.BundledOnly = false;
            }
        }

        private bool TryReadConfigs()
        {
            var success = true;

            // Results collect here and are published only when every type succeeded, so a partial
            // set never reaches _pendingConfigs.
            var configs = new Dictionary<Type, object>();

            JPDebug.Assert(ConfigFileNamesByType != null,"RemoteConfigs: ConfigFileNamesByType is null.");
            JPDebug.Assert(_sbsConfigService!=null, "RemoteConfigs: _sbsConfigService is null.");

            foreach (var pair in ConfigFileNamesByType)
            {
                Type type = pair.Key;
                string key = pair.Value;

                // A missing node ends the loop at once, since the whole set will be discarded
                // anyway. A deserialization failure still lets later types load and log before the
                // set is rejected.
                JSONNode element = _sbsConfigService.GetConfig(key);

                if (element != null)
                {
                    try
                    {
                        // The node is turned back into JSON text so that JsonWrapper can
                        // deserialize it into the type mapped to this file name.
                        var content = JSON.Serialize(element, false, 1, ' ');
                        var config = JsonWrapper.DeserializeObject(content, type);
                        if (config != null)
                        {
                            JPDebug.LogInfo(string.Format("Loaded config: {0}", key));

                            configs.Add(pair.Key, config);
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    catch (Exception e)
                    {
                        JPDebug.LogWarning("ConfigService", e.Message);
                        success = false;
                    }
                }
                else
                {
                    JPDebug.LogInfo(string.Format("Couldn't load config: {0}; reverting to bundles.", key));
                    success = false;
                    break;
                }
            }

            if (success)
                CreatePendingConfigs(configs, CurrentABTestGroups);

            return success;
        }

        /// <summary>
        /// Switches to the pending (= updated) configs that were fetched during the last Fetch operation (or attempted Init).
        /// </summary>
        /// <returns>True if successful.</returns>
        public bool SwitchToPendingConfigs()
        {
            var success = false;

            if (_pendingConfigs != null)
            {
                JPDebug.LogInfo("ConfigService: Switching to updated - pending - configs.");
                // The whole container reference is swapped, and Tracking gets the same container's
                // groups, keeping tracking in step with the active configs.
                _currentConfigs = _pendingConfigs;
                Tracking.abTestGroups = _pendingConfigs.ABTestGroups;
                _pendingConfigs = null;
                success = true;
            }

            return success;
        }
        /// <summary>
        /// Allows for overriding the current AB tests with a pinning string.
        /// This can only be done on staging and CI environments.
        /// </summary>
        public void OverrideABTestPinning(string abTestPinning)
        {
            // In any other environment the call does nothing and reports nothing.
            if (JPEnvironment.Type == "CI" || JPEnvironment.Type == "Staging")
            {
                // Pinning is only attempted when remote configs are allowed and the string length
                // matches the number of applicable tests.
                if (!string.IsNullOrEmpty(abTestPinning) && _sbsConfigService.BundledOnly == false &&  (CheckABTestPinningLength(abTestPinning)))
                {
                    try
                    {
                        // Only IndexOutOfRangeException is caught; any other exception propagates,
                        // but only after the finally block has run.
                        _sbsConfigService.ReloadConfigs(abTestPinning);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        JPDebug.LogWarning("RemoteConfigServiceHandler", string.Format("Index Out of Range when overriding AB test pinning: '{0}'", abTestPinning));
                    }
                    finally
                    {
                        // Runs even when reload threw. If the read fails, no pending set is
                        // created and the current configs stay active.
                        TryReadConfigs();
                        SwitchToPendingConfigs();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the string, without its group delimiters ("-"), has as many characters as there are current ab tests.
        /// </summary>
        private bool CheckABTestPinningLength(string abTestPinning)
        {
            var isSuccess = true;
            List<SbsAbTestConfig> allABTests = null;
            var trimmedABTestPinning = new StringBuilder();
            try
            {
                allABTests = _sbsConfigService.GetApplicableAbTests();
                if (allABTests == null)
                {
                    isSuccess = false;
                }
            }
            catch (NullReferenceException)
            {
                isSuccess = false;
            }

            //Strip the group delimiters from the string
            if (isSuccess == true && !string.IsNullOrEmpty(abTestPinning))
            {
                foreach (char character in abTestPinning)
                {
                    if (character != '-')
                        trimmedABTestPinning.Append(character);
                }
            }

            // Example: "12-3" with three applicable tests strips to "123", length 3, so it returns
            // true. When the test list was unavailable, isSuccess is false and the && stops before
            // allABTests.Count is read.
            return isSuccess && (trimmedABTestPinning.ToString().Length == allABTests.Count);
        }

        private void CreatePendingConfigs(Dictionary<System.Type, object> configs, string abTestGroups)
        {
            _pendingConfigs = new ConfigContainer(configs, abTestGroups);
        }

        /*
         * This currently looks redundant, but when we add more environments, it will be important.
         * Each environment needs to be signed by a different public key, but they all equally need to be secure.
         */







        private string GetPublicKey()
        {
            // Matching is exact and case-sensitive, so "staging" reaches the throw below.
            switch (JPEnvironment.Type)
            {
            	               case "CI"                :
                return EnvironmentConfig.ConfigPublicKeyCI;
            case "Staging":
            	               return EnvironmentConfig.ConfigPublicKeyStaging;
                case "Production":
            	               return EnvironmentConfig.ConfigPublicKeyProduction;
            	                                                           
            	                
            }
            throw new ConfigException("ConfigService: Unknown environment: " + JPEnvironment.Config.Type);
        }

        /// <summary>
        /// Fetches new configs from the remote server and returns a bool indicating whether they were successfully fetched; if so, 
        /// invoking SwitchToPendingConfigs() will activate them.
        /// </summary>
        public bool FetchAndWait()
        {
            // Unlike the async path, this throws instead of returning quietly when the handler was
            // cleaned up or a fetch is running.
            if (_sbsConfigService == null)
            {
                throw new ConfigException("RemoteConfigServiceHandler: _sbsConfigService is null.");
            }

            if (_isBusyFetching)
            {
                throw new ConfigException("RemoteConfigServiceHandler: Busy fetching already.");
            }

            _sbsConfigService.ClearConfigsCache();

            var fetchResult = _sbsConfigService.Fetch(ValidateRemoteConfig);

            // Rejected and Failed return false. Success returns whether every config could be read
            // into _pendingConfigs. Any other result, such as NotModified, returns true and leaves
            // _pendingConfigs as it was.
            switch (fetchResult)
            {
                case SbsConfigLoader.FetchResult.Rejected:
                case SbsConfigLoader.FetchResult.Failed:
                    return false;
                case SbsConfigLoader.FetchResult.Success:
                    return TryReadConfigs();
                default:
                    return true;
            }
        }

        private void FetchRemoteConfigs()
        {
            if (_sbsConfigService == null || _isBusyFetching)
                return;

            // Set before the request starts so a second call made meanwhile returns at the guard
            // above.
            _isBusyFetching = true;

            var resultCallback = new Promises.Promise<SbsConfigLoader.FetchResult>.Fulfilled(HandleConfigsFetched);
            var exceptionCallback = new Promises.Promise<SbsConfigLoader.FetchResult>.Failed(HandleConfigFetchFailed);

            JPDebug.LogInfo("ConfigService: Starting to fetch new configs");
            // The fetched result goes to HandleConfigsFetched and exceptions go to
            // HandleConfigFetchFailed, both queued through QueueOnMainThread.
            _sbsConfigService.FetchAsync(ValidateRemoteConfig)
                .QueueOnMainThread(resultCallback, exceptionCallback);
        }

        /// <summary>
        /// This method is expected to extract the configs node from a remote config json blob and validate it against a schema.
        /// It is a separate method to allow tests to easily mock a validator.
        /// </summary>
        private bool ValidateRemoteConfig(JSONNode config)
        {
            // All file names are required, so a blob lacking any single config is rejected.
            return RuntimeConfigValidator.Validate(config, ConfigFileNamesByType.Values);
        }

        private void HandleConfigFetchFailed(Exception exception)
        {
            // After Cleanup the exception is ignored and nothing is logged.
            if (IsContextValid)
            {
                JPDebug.LogWarning("ConfigService", string.Format("Exception while fetching remote configs: {0}", exception.Message));
                _isBusyFetching = false;
            }
        }

        private void HandleConfigsFetched(SbsConfigLoader.FetchResult result)
        {
            if (!IsContextValid)
                return;

            switch (result)
            {
                case SbsConfigLoader.FetchResult.Success:
                    // A successful read only fills _pendingConfigs; the new configs become active
                    // on the next SwitchToPendingConfigs. It also resets
                    // LifeCycle.SoftUpdatePopupShown.
                    if (TryReadConfigs())
                    {
                        LifeCycle.SoftUpdatePopupShown = false;
                        JPDebug.LogInfo("ConfigService: Fetched new configs!");
                    }
                    else
                    {
                        // On a failed read the cache is cleared, while the existing pending and
                        // current containers are left untouched.
                        _sbsConfigService.ClearConfigsCache();
                        JPDebug.LogInfo("ConfigService: Fetched new configs but failed to load 'em.");
                    }
                    break;
                case SbsConfigLoader.FetchResult.NotModified:
                    JPDebug.LogInfo("ConfigService: Fetched new configs, no change detected.");
                    break;
                case SbsConfigLoader.FetchResult.Rejected:
                    JPDebug.LogInfo("ConfigService: Fetched new configs, but they are invalid.");
                    break;
                case SbsConfigLoader.FetchResult.Failed:
                    JPDebug.LogInfo("ConfigService: Failed to fetch new configs.");
                    break;
            }

            // Reached for every result, so a new fetch can start afterwards.
            _isBusyFetching = false;
        }

    }

}
