/*
 * Loads game configs by name. Each loader first asks the asset bundle service obtained from
 * ServiceLocator and, on a miss, falls back to a JSON text asset under a fixed Resources folder
 * from ResourceLocator. Every method returns an empty string on success and the caught exception's
 * message on failure, and hands the config back through its out parameter. The world name only
 * reaches the bundle service; the Resources paths use just the file or profile name, except the
 * area overview, which is named after the world.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace DorlaRia {

	public static class LoadUtil {

        /// <summary>
        /// Example: a profileName of "Forest" that is not in a bundle loads
        /// COLOR_PROGRESSION_PROFILES_PATH + "Forest". If that asset is missing, LoadJSON throws,
        /// profile is null and the message is returned.
        /// </summary>
        public static string TryLoadColorProgressionProfile(string profileName, out ColorProgressionProfile profile)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            // The service must assign the out argument even on a miss, so the fallback below
            // overwrites it.
            if (abs.TryGetColorProgressionProfile(profileName, out profile))
            {
                // A bundle hit skips Resources entirely, so a bundled config takes precedence over
                // the built-in one of the same name.
                return string.Empty;
            }
            else
            {
                try
                {
                    // LoadJSON throws JsonException for a missing asset and Newtonsoft exceptions
                    // for malformed text; both land in the catch.
                    profile = JsonWrapper.LoadJSON<ColorProgressionProfile>(ResourceLocator.COLOR_PROGRESSION_PROFILES_PATH + profileName);
                }
                catch (Exception e)
                {
                    // Set to null on failure, so a caller that gets a message back receives no
                    // partial config.
                    profile = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same bundle-then-Resources order as the color profile loader, reading a SizeWeightConfig
        /// from SIZE_PROGRESSION_PROFILES_PATH.
        /// </summary>
        public static string TryLoadSizeProgressionProfile(string profileName, out SizeWeightConfig profile)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if (abs.TryGetSizeProgressionProfile(profileName, out profile))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    profile = JsonWrapper.LoadJSON<SizeWeightConfig>(ResourceLocator.SIZE_PROGRESSION_PROFILES_PATH + profileName);
                }
                catch (Exception e)
                {
                    profile = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }        

        /// <summary>
        /// The bundle lookup uses the conditional drops getter; the fallback reads
        /// CONDITIONAL_DROPS_PROFILES_PATH + profileName.
        /// </summary>
        public static string TryLoadConditionalProfile(string profileName, out ConditionalProfile profile)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if (abs.TryGetConditionalDropsProfile(profileName, out profile))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    profile = JsonWrapper.LoadJSON<ConditionalProfile>(ResourceLocator.CONDITIONAL_DROPS_PROFILES_PATH + profileName);
                }
                catch (Exception e)
                {
                    profile = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The bundle service is keyed by world and branch, but the fallback path MAP_BRANCH_FOLDER
        /// + branchName does not use worldName, so equal branch names in different worlds share one
        /// Resources file.
        /// </summary>
        public static string TryLoadBranch(string worldName, string branchName, out MapBranchConfig config)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if (abs.TryGetMapBranchConfig(worldName, branchName, out config))
            {
                return string.Empty;
            }
            else
            {
                try {
                    config = JsonWrapper.LoadJSON<MapBranchConfig>(ResourceLocator.MAP_BRANCH_FOLDER + branchName);
                }
                catch (Exception e) {
                    config = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Tutorial configs fall back to TUTORIAL_CONFIG_PATH + tutorialName, again independent of
        /// worldName.
        /// </summary>
        public static string TryLoadTutorial(string worldName, string tutorialName, out TutorialConfig config)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if (abs.TryGetTutorialConfig(worldName, tutorialName, out config))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    config = JsonWrapper.LoadJSON<TutorialConfig>(ResourceLocator.TUTORIAL_CONFIG_PATH + tutorialName);
                }
                catch (Exception e)
                {
                    config = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Meta tutorial sequences use a separate folder, META_TUTORIAL_CONFIG_PATH, from the plain
        /// tutorial configs above.
        /// </summary>
        public static string TryLoadMetaTutorialSequence(string worldName, string tutorialName, out MetaTutorialSequence sequence)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if (abs.TryGetMetaTutorialSequence(worldName, tutorialName, out sequence))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    sequence = JsonWrapper.LoadJSON<MetaTutorialSequence>(ResourceLocator.META_TUTORIAL_CONFIG_PATH + tutorialName);
                }
                catch (Exception e)
                {
                    sequence = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Level definitions fall back to LEVEL_DEFINITIONS_PATH + levelDefinitionName.
        /// </summary>
        public static string TryLoadLevelDefinition(string worldName, string levelDefinitionName, out LevelDefinitionConfig config)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if (abs.TryGetLevelDefinition(worldName, levelDefinitionName, out config))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    config = JsonWrapper.LoadJSON<LevelDefinitionConfig>(ResourceLocator.LEVEL_DEFINITIONS_PATH + levelDefinitionName);
                }
                catch (Exception e)
                {
                    config = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Obstacle files fall back to LEVEL_OBSTACLES_PATH + obstacleFileName.
        /// </summary>
        public static string TryLoadObstacle(string worldName, string obstacleFileName, out ObstacleConfig config)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if (abs.TryGetLevelObstacle(worldName, obstacleFileName, out config))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    config = JsonWrapper.LoadJSON<ObstacleConfig>(ResourceLocator.LEVEL_OBSTACLES_PATH + obstacleFileName);
                }
                catch (Exception e)
                {
                    config = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }        

        public static string TryLoadAreaOverview(string worldName, out AreaOverviewConfig config)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if(abs.TryGetAreaOverviewConfig(worldName, out config))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    // The world name itself is the file name here; for example, worldName "Desert"
                    // reads AREA_OVERVIEW_PATH + "Desert".
                    config = JsonWrapper.LoadJSON<AreaOverviewConfig>(ResourceLocator.AREA_OVERVIEW_PATH + worldName);
                }
                catch (Exception e)
                {
                    // This catch does not reset config, so config keeps whatever value the bundle
                    // service left in it.
                    return e.Message;
                }

                return string.Empty;
            }
        }

        public static string TryLoadAreaLayout(string worldName, string layoutFile, out MapNodeLayoutConfig config)
        {
            IAssetBundleService abs = ServiceLocator.Get<IAssetBundleService>();
            if (abs.TryGetMapNodeLayoutConfig(worldName, layoutFile, out config))
            {
                return string.Empty;
            }
            else
            {
                try
                {
                    // Layout files are looked up by layoutFile alone in MAP_NODE_LAYOUT_FOLDER.
                    config = JsonWrapper.LoadJSON<MapNodeLayoutConfig>(ResourceLocator.MAP_NODE_LAYOUT_FOLDER + layoutFile);
                }
                catch (Exception e)
                {
                    config = null;
                    return e.Message;
                }

                return string.Empty;
            }
        }

    }
}
