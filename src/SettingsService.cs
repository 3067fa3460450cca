/*
 * Keeps an in-memory cache of player settings backed by PlayerPrefs. Start loads boolean toggles
 * and string values once, the setters write through to PlayerPrefs and mark the cache dirty, and
 * SaveIfChanged flushes to disk only when something was set or deleted since the last flush.
 * Cleanup empties both caches and clears the started flag, so the next Start reloads from
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using DorlaRia;

namespace DorlaRia
{
    public class SettingsService : AbstractService, ISettingsService
    {
        protected bool _started = false;
        /// <summary>
        /// Set by every setter and by DeletePrefEntry, then read and cleared by SaveIfChanged.
        /// Cleanup leaves it as is, so a pending flush survives a restart of the service.
        /// </summary>
        protected bool _changed = false;

        private readonly Dictionary<string, bool> _toggleSettings = new Dictionary<string, bool>();
        private readonly Dictionary<string, string> _valueSettings = new Dictionary<string, string>();


        public static string PPREFS_KEY_LOCAL_NOTIFICATIONS         = "notifications";
        public static string PPREFS_KEY_SFX                         = "enable_sfx";
        public static string PPREFS_KEY_MUSIC                       = "enable_music";
        public static string PPREFS_KEY_FORCE_BUNDLED_CONFIGS       = "forceBundles";
        public static string PPREFS_KEY_OVERRIDE_ABTEST_PINNING     = "abTestPinning";

        public static string PPREFS_KEY_MERGE_HINT                  = "enable_merge_hint";
        public static string PPREFS_KEY_MATCH_COUNTER               = "enable_match_counter";

        public static string PPREFS_KEY_LAST_CACHED_CONFIG_VERSION  = "last_cached_v";
        public static string PPREFS_KEY_OFFLINE_MANIFEST            = "AB_Offline_Manifest";




        public override void Start()
        {
            if (!_started)
            {
                Load();
                _started = true;
                _changed = false;
            }
        }

        /// <summary>
        /// Toggles are stored as ints where only 1 means on. Sound, music, merge hint and match
        /// counter default to on, notifications and forced bundles default to off, and string
        /// values default to empty. The last cached config version key isn't read here.
        /// </summary>
        public void Load()
        {
            // set to default values then load from ppref

            _toggleSettings[PPREFS_KEY_SFX]                = (PlayerPrefs.GetInt(PPREFS_KEY_SFX, 1) == 1);
            _toggleSettings[PPREFS_KEY_MUSIC]              = (PlayerPrefs.GetInt(PPREFS_KEY_MUSIC, 1) == 1);
            _toggleSettings[PPREFS_KEY_LOCAL_NOTIFICATIONS]= (PlayerPrefs.GetInt(PPREFS_KEY_LOCAL_NOTIFICATIONS, 0) == 1);
            _toggleSettings[PPREFS_KEY_FORCE_BUNDLED_CONFIGS] = (PlayerPrefs.GetInt(PPREFS_KEY_FORCE_BUNDLED_CONFIGS, 0) == 1);
            _valueSettings [PPREFS_KEY_OVERRIDE_ABTEST_PINNING] = (PlayerPrefs.GetString(PPREFS_KEY_OVERRIDE_ABTEST_PINNING, string.Empty));
            _valueSettings [PPREFS_KEY_OFFLINE_MANIFEST]     = (PlayerPrefs.GetString(PPREFS_KEY_OFFLINE_MANIFEST, string.Empty));
            _toggleSettings[PPREFS_KEY_MERGE_HINT]         = (PlayerPrefs.GetInt(PPREFS_KEY_MERGE_HINT, 1) == 1);
            _toggleSettings[PPREFS_KEY_MATCH_COUNTER]         = (PlayerPrefs.GetInt(PPREFS_KEY_MATCH_COUNTER, 1) == 1);
        }

        public void SaveIfChanged()
        {
            // The PlayerPrefs setters already update PlayerPrefs itself; this step only forces the
            // write to disk.
            if (_changed)
            {
                JPDebug.LogInfo("SettingsService: Save");
                PlayerPrefs.Save();
                _changed = false;
            }
        }

        public bool IsEnabled(string key)
        {
            // Unknown keys read as off rather than throwing.
            return _toggleSettings.ContainsKey(key) && _toggleSettings[key];
        }

        public void SetEnabled(string key, bool state)
        {
            PlayerPrefs.SetInt(key, state ? 1 : 0);
            _toggleSettings[key] = state;
            _changed = true;
        }

        /// <summary>
        /// Returns the new state. A key that was never loaded or set counts as off, so its first
        /// toggle turns it on and stores 1.
        /// </summary>
        public bool Toggle(string key)
        {
            bool state = IsEnabled(key);

            SetEnabled(key, !state);
            return !state;
        }

        public string GetPrefValue(string key)
        {
            string result;

            // A key that Load didn't read and that wasn't set this session returns empty, even if
            // PlayerPrefs holds a value for it.
            if (_valueSettings.TryGetValue(key, out result))
            {
                return result;
            }

            return string.Empty;
        }

        public void SetPrefValue(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            _valueSettings[key] = value;
            _changed = true;
        }

        public void DeletePrefEntry(string key)
        {
            // Only the string cache is cleared; a toggle cached under the same key keeps its
            // cached state until the next Load.
            PlayerPrefs.DeleteKey(key);
            _valueSettings.Remove(key);
            _changed = true;
        }

        public override void Cleanup(bool triggeredManually)
        {
            _started = false;
            _toggleSettings.Clear();
            _valueSettings.Clear();
        }
    }
}
