/*
 * Serializable containers: a list of obstacle pieces, plus string-keyed overrides for level
 * definitions, level obstacles and map nodes, each kept in its own dictionary.
 */
using System;
using System.Collections.Generic;
using FullInspector;


namespace DorlaRia {
    [Serializable]
    public class ObstacleConfig {
        public PuzzlePieceConfig[] Obstacles;
    }

    [Serializable]
    public class LevelDefOverrideConfig {
        public Dictionary<string, LevelDefinitionConfig> LevelDefOverrides;
    }

    [Serializable]
    public class LevelObstacleOverrideConfig {
        public Dictionary<string, ObstacleConfig> LevelObstacleOverrides;
    }

    [Serializable]
    public class MapNodeOverrideConfig {
        public Dictionary<string, MapNodeConfig> MapNodeOverrides;
    }
}
