namespace DorlaRia
{
    /// <summary>
    /// Represents a loaded scene with some basic properties and a concreation of a BasicView for gameplay/introspection.
    /// </summary>
    public class SceneState
    {
        public string Name;
        public string SceneName;
        public BasicView View;
        public bool Active;
        /// <summary>
        /// Mirrors !view.IsBlocking when built from a view.
        /// </summary>
        public bool IsNonBlocking; // a non-blocking scene will let touch events fall to those scenes below it

        public SceneState()
        {
        }

        /// <summary>
        /// Initializes a scene state with a name and reference to the view within a scene.
        /// </summary>
        /// <param name="view">View within the scene.</param>
        /// <param name="name">Name by which to refer to SceneStates</param>
        public SceneState(BasicView view, string name)
        {
            Name = name;
            // The GameObject name, not the Name key, is stored here.
            SceneName = view.gameObject.name;

            View = view;
            IsNonBlocking = !view.IsBlocking;
        }

        /// <summary>
        /// View keys used with FindView and the scene configs; they must match the scene names.
        /// </summary>
        public static string GameScene = "GameScene";
        public static string InGameUI = "InGameUI";
        public static string Pause = "PauseUIAnimated";
        public static string PreGame = "PreGameUI";
        public static string OutcomeBadge = "OutcomeBadgeUI";

        public static string Initial = "InitialUI";
        public static string Load = "LoadingUI";

        public static string BlockerPopup = "BlockerPopupUI";
        public static string InfoPopup = "InfoPopupUI";

        public static string ResCardPopup = "ResCardPopupUI";
        public static string FactoryPopup = "FactoryPopupUI";
        public static string BoostPopup = "BoostPopupUI";

        public static string LivesShop = "LivesShopUI";
        public static string Shop = "ShopUI";

        public static string PaymentPopup = "PaymentPopupUI";
        public static string Lightbox = "LightboxUI";
        public static string BuyBoostPopup = "BuyBoostPopupUI";

        public static string SplashTime = "SplashTimeUI";
        public static string StartingScene = "StartingScene";

        public static string IdentityConflictPopup = "IdentityConflictPopupUI";
        public static string Settings = "SettingsUI";
        public static string ReloadWarningPopup = "ReloadWarningPopupUI";

        public static string MetaGameUI = "MetaGameUI";
        public static string LevelResult = "LevelResultUI";
        public static string LevelRetry = "LevelRetryUI";

        public static string StarterPack = "StarterPackUI";

        public static string WorldHub = "WorldHubUI";

        public static string SmallInfoPopup = "SmallInfoPopupUI";

        public static string MissionsUI = "MissionsUI";
    }
}
