namespace DorlaRia
{
    /// <summary>
    /// The level being played: its LevelDefinitionConfig with the obstacles and tutorial loaded,
    /// plus the map node it was started from (BranchName empty and Index 0 when none).
    /// </summary>
    public class LevelConfig
    {
        public string LevelName;
        public string BranchName;
        public int Index;
        public string LevelBackground;
        public string LevelBoundary;
        public PuzzlePieceConfig[] LevelObstacles;
        public TutorialConfig TutorialConfig;
        public DropsDefinitionConfig DropsDefinitionConfig;
        public ObjectiveConfig[] LevelObjectives;
    }
}
