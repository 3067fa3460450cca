namespace DorlaRia
{
    /// <summary>
    /// The message box of a meta-tutorial step.
    /// </summary>
    public class MetaTutorialBannerConfig
    {
        public LightboxType Type;
        public MessageBoxPosition Position;
        public float OffsetX;
        public float OffsetY;
        public string ImageName;
        public string BackgroundImageName;

        /// <summary>
        /// A localization key, or a text that is already localized.
        /// </summary>
        public string Message;

        /// <summary>
        /// The localized message; a text that is no key comes back as it is.
        /// </summary>
        public string GetMessage()
        {
            return string.IsNullOrEmpty(Message) ? string.Empty : JPLocalization.GetContent(Message);
        }
    }
}
