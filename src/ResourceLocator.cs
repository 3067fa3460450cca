using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Paths under Resources (no extension, always ending in '/') and the names of the sprites,
    /// prefabs and profiles the game looks up there.
    /// </summary>
    public static class ResourceLocator
    {
        // Asset folder of the Resources tree, relative to Application.dataPath (editor writes only).
        public const string RESOURCE_PATH = "Resources/";

        // Configs
        public const string CONFIGS_PATH = "Configs/";
        public const string ENVIRONMENT_CONFIG_PATH = "Configs/Environment/";

        // Level data
        public const string LEVEL_DEFINITIONS_PATH = "Levels/Definitions/";
        public const string LEVEL_OBSTACLES_PATH = "Levels/Obstacles/";
        public const string LEVEL_BACKGROUNDS_PATH = "Levels/Backgrounds/";
        public const string LEVEL_BOUNDARIES_PATH = "Levels/Boundaries/";
        public const string TUTORIAL_CONFIG_PATH = "Levels/Tutorials/";
        public const string COLOR_PROGRESSION_PROFILES_PATH = "Levels/ColorProgressionProfiles/";
        public const string SIZE_PROGRESSION_PROFILES_PATH = "Levels/SizeProgressionProfiles/";
        public const string CONDITIONAL_DROPS_PROFILES_PATH = "Levels/ConditionalDropsProfiles/";

        // Map data
        public const string AREA_OVERVIEW_PATH = "Map/WorldOverviews/";
        public const string MAP_NODE_LAYOUT_FOLDER = "Map/Layouts/";
        public const string MAP_BRANCH_FOLDER = "Map/Branches/";
        public const string META_TUTORIAL_CONFIG_PATH = "Map/MetaTutorials/";

        // Prefabs
        public const string MAP_PREFABS_FOLDER = "Prefabs/Map/";
        public const string PREFABS_SPRITECOLLECTIONS = "Prefabs/SpriteCollections/Normal/";
        public const string PREFABS_SPRITECOLLECTIONS_MEDIUM = "Prefabs/SpriteCollections/Medium/";
        public const string PREFABS_SPRITECOLLECTIONS_FAT = "Prefabs/SpriteCollections/Fat/";
        public const string PREFAB_AUDIO_CONTROLLER = "Prefabs/Audio/AudioController";
        public const string PREFAB_AUDIO_SOURCE_SFX = "Prefabs/Audio/SFXSource";
        public const string PREFAB_AUDIO_SOURCE_MUSIC = "Prefabs/Audio/MusicSource";

        // Sprites
        public const string MAP_ASSETS_PATH = "Art/Textures/Map/";
        public const string CURRENCY_ICONS_PATH = "Art/Textures/UI/Currencies/";
        public const string BOOST_ICONS_PATH = "Art/Textures/UI/Boosts/";
        public const string OBJECTIVE_ICONS_PATH = "Art/Textures/UI/Objectives/";

        public const string MAP_GROW_BOOST = "map_boost_grow";
        public const string MAP_METEOR_BOOST = "map_boost_meteor";
        public const string MAP_COLOR_BOOST = "map_boost_color";
        public const string GROW_BOOST = "ic_growboost";
        public const string METEOR_BOOST = "ic_meteorboost";
        public const string COLOR_BOOST = "ic_swapboost";
        public const string CURRENCY_HARD_STACK = "ic_hardcurrency_stack";

        /// <summary>
        /// The name is a path under Resources: a bare icon name such as "ic_lives" or a full path.
        /// </summary>
        public static Sprite GetSpriteForName(string name)
        {
            return Resources.Load<Sprite>(name);
        }

        public static Sprite GetSpriteForName(string name, string folder)
        {
            return Resources.Load<Sprite>(folder + name);
        }

        public static Sprite GetSpriteForResource(ResourceType type)
        {
            return GetSpriteForName(GetSpriteNameForResource(type));
        }

        public static Sprite GetSpriteForResource(ResourceType type, bool large)
        {
            return GetSpriteForName(GetSpriteNameForResource(type, 0, large));
        }

        /// <summary>
        /// "ic_" and the lower-cased type name, e.g. "ic_softcurrencya" (API.SoftCurrency).
        /// </summary>
        public static string GetSpriteNameForResource(ResourceType type)
        {
            return API.SoftCurrency.SpriteNameForType(type);
        }

        public static string GetSpriteNameForResource(ResourceType type, int amount)
        {
            return GetSpriteNameForResource(type);
        }

        public static string GetSpriteNameForResource(ResourceType type, int amount, bool large)
        {
            return large ? GetSpriteNameForResource(type) + "_large" : GetSpriteNameForResource(type);
        }

        /// <summary>
        /// Each world has its own mid-currency icon, e.g. "ic_midcurrency_2" in world 2.
        /// </summary>
        public static string GetMidCurrencySprite(NodeModel node)
        {
            return GetSpriteNameForResource(ResourceType.MidCurrency) + "_" + node.WorldID;
        }

        public static string GetFolderPathFor(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.SwapBoost:
                case ResourceType.MeteorBoost:
                case ResourceType.GrowBoost:
                    return BOOST_ICONS_PATH;
                default:
                    return CURRENCY_ICONS_PATH;
            }
        }

        /// <summary>
        /// The icon path is named after the objective kind and, where it has one, the piece it
        /// counts, e.g. "Art/Textures/UI/Objectives/CollectColor_Jelly_Second".
        /// </summary>
        public static string GetObjectiveIconFor(IObjective objective)
        {
            string name = objective.ObjectiveConfigType.ToString();
            PuzzlePieceConfig piece = objective.ObjectivePuzzlePieceConfig();
            if (piece != null)
            {
                name += "_" + piece.Type + "_" + piece.Color;
            }
            return OBJECTIVE_ICONS_PATH + name;
        }

        /// <summary>
        /// E.g. "Jelly_Third" for a third-colour jelly; the size type only picks the folder.
        /// </summary>
        public static string GetSpriteCollectionNameFor(PuzzlePieceColor color, DisplayType displayType, CollectionSizeType sizeType)
        {
            return displayType + "_" + color;
        }

        public static SpriteCollectionContainer GetSpriteCollectionContainer(PuzzlePieceColor color, DisplayType displayType, CollectionSizeType sizeType)
        {
            return MonoSingletons.Get<SpriteCollectionDatabase>().GetSpriteCollection(GetSpriteCollectionNameFor(color, displayType, sizeType), sizeType);
        }

        /// <summary>
        /// Name of a conditional drops profile, e.g. "ChurnDrops_normal".
        /// </summary>
        public static string GetDropProfileForChurnGroup(ChurnGroup group)
        {
            return "ChurnDrops_" + group.ToString().ToLower();
        }

        /// <summary>
        /// Layout file of an area under MAP_NODE_LAYOUT_FOLDER, e.g. "Area_6".
        /// </summary>
        public static string GetLayoutFilePathForArea(int id)
        {
            return "Area_" + id;
        }
    }
}
