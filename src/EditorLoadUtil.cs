/*
 * Each loader joins a ResourceLocator folder or path constant with the caller's name and passes
 * the result to JsonWrapper.LoadJSON, which returns it deserialized as the requested config type.
 * The loaders share no state and can be called in any order.
 */
namespace DorlaRia
{
    /// <summary>
    /// Editor counterpart of LoadUtil: loads straight from Resources, without asset bundles, and
    /// lets errors propagate.
    /// </summary>
    public static class EditorLoadUtil
    {
        public static SizeWeightConfig LoadSizeProgressionConfig(string name)
        {
            return JsonWrapper.LoadJSON<SizeWeightConfig>(ResourceLocator.SIZE_PROGRESSION_PROFILES_PATH + name);
        }

        public static ColorProgressionProfile LoadColorProgressionProfile(string name)
        {
            return JsonWrapper.LoadJSON<ColorProgressionProfile>(ResourceLocator.COLOR_PROGRESSION_PROFILES_PATH + name);
        }

        public static ConditionalProfile LoadConditionalProfile(string name)
        {
            return JsonWrapper.LoadJSON<ConditionalProfile>(ResourceLocator.CONDITIONAL_DROPS_PROFILES_PATH + name);
        }

        public static MapBranchConfig LoadBranch(string branchName)
        {
            return JsonWrapper.LoadJSON<MapBranchConfig>(ResourceLocator.MAP_BRANCH_FOLDER + branchName);
        }

        /// <summary>
        /// The argument is concatenated with no separator, so MAP_NODE_LAYOUT_FOLDER must already
        /// end with whatever the path needs between folder and file, or filePath must supply it.
        /// </summary>
        public static MapNodeLayoutConfig LoadAreaLayout(string filePath)
        {
            return JsonWrapper.LoadJSON<MapNodeLayoutConfig>(ResourceLocator.MAP_NODE_LAYOUT_FOLDER + filePath);
        }

        public static MetaTutorialSequence LoadMetaTutorialSequence(string name)
        {
            return JsonWrapper.LoadJSON<MetaTutorialSequence>(ResourceLocator.META_TUTORIAL_CONFIG_PATH + name);
        }
    }
}
