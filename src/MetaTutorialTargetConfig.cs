namespace DorlaRia
{
    /// <summary>
    /// What a meta-tutorial step spotlights: a map node (world, area, branch and index), a UI
    /// element, or a screen rectangle (X, Y from the top left, Width, Height in pixels).
    /// </summary>
    public class MetaTutorialTargetConfig
    {
        public TutorialTargetType type;

        public int WorldID;
        public int AreaID;
        public string Branch;
        public int BranchIndex;

        public UIElement TargetUIElement;

        public float X;
        public float Y;
        public float Width;
        public float Height;

        public bool shouldTween;
        public float Scale = 1f;
    }
}
