using UnityEngine;
using System;

namespace DorlaRia
{
    /// <summary>
    /// Utilities for accessing environment-based settings and values.
    /// </summary>
    /// <remarks>This is a static class, accessed via JPEnvironment.Config; it loads the EnvironmentConfig for the current
    /// environment and platform from Resources.</remarks>
    public static class JPEnvironment
    {
        static string _type;
        static EnvironmentConfig _config;
        /// <summary>
        /// Read once and then cached. The type defaults to "CI" unless the EnvironmentId resource
        /// exists, in which case its trimmed text is used.
        /// </summary>
        public static string Type
        {
            get
            {
                if (String.IsNullOrEmpty(_type))
                {
                    // this is only the fallback in case the environment has not been set up correctly.
                    _type = "CI";
                    var envTextAsset = Resources.Load<TextAsset>(ResourceLocator.CONFIGS_PATH + "EnvironmentId");
                    if(envTextAsset != null)
                    {
                        _type = envTextAsset.text.Trim();
                    }
                }
                return _type;
            }
        }

        public static EnvironmentConfig Config
        {
            get {
                // Loaded lazily on first access. It stays null and is retried on the next access
                // if the load returns null.
                if (_config == null)
                {
                    LoadConfig();
                }
                return _config; 
                }
        }

        private static void LoadConfig()
        {
            // The platform is fixed, so only the Android environment files are ever loaded.
            var platform = "Android";
            // use environment id + platform as identifier of config. this allows us to deliver different configs per
            // environment and platform.
            var configId = "Environment_" + platform + "_" + Type;
            _config = JsonWrapper.LoadJSON<EnvironmentConfig>(ResourceLocator.ENVIRONMENT_CONFIG_PATH + configId);
        }
    }
}
