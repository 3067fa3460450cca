namespace DorlaRia
{
    /// <summary>
    /// Param of the blocker (monument) popup: the node to build, its price and the level that
    /// must be finished first.
    /// </summary>
    public class BlockerPopupConfig
    {
        public readonly string Title;
        public readonly string Info;
        public readonly Resource Price;
        public readonly string MainButtonLabel;
        public readonly bool HasEnoughResources;
        public readonly NodeModel Node;
        public readonly int CurrentResources;
        public readonly NodeModel RequiredLevel;
        public readonly bool ShowMainButton;

        public BlockerPopupConfig(string title, string info, Resource price, string mainButtonLabel, bool hasEnoughResources, NodeModel node, int currentResources, NodeModel requiredLevel, bool showMainButton)
        {
            Title = title;
            Info = info;
            Price = price;
            MainButtonLabel = mainButtonLabel;
            HasEnoughResources = hasEnoughResources;
            Node = node;
            CurrentResources = currentResources;
            RequiredLevel = requiredLevel;
            ShowMainButton = showMainButton;
        }
    }
}
