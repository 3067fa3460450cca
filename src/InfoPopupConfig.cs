/*
 * Carries the title, body, header, node and button settings for an info popup, which
 * UIInfoPopupRoot reads to decide what to show. The short constructor keeps the defaults: close
 * button shown, empty labels, no callbacks and popping before callbacks.
 */
using System;

namespace DorlaRia
{
    public class InfoPopupConfig
    {
        public bool ShowOnTopLayer;
        public bool ShowDebugUserInfo;

        public readonly bool CloseButtonShown = true;
        public bool PopBeforeCallback = true;
        public readonly string FirstButtonLabel = string.Empty;
        public readonly string SecondButtonLabel = string.Empty;
        public readonly Action OnFirstButtonTap;
        public readonly Action OnSecondButtonTap;

		public readonly string PopupTitle;
		public readonly string TextBody;
        public CustomInfoPopupIllustration CustomIllustration;

        public readonly MetaStateTrackingData MetaStateTrackingData;
		public readonly InfoPopupHeader Header;
        public readonly NodeModel Node = null;

        public InfoPopupConfig(string popupTitle, string textBody, MetaStateTrackingData metaStateTrackingData, InfoPopupHeader header, NodeModel node = null) {
            PopupTitle = popupTitle;
            TextBody = textBody;
            MetaStateTrackingData = metaStateTrackingData;
            Header = header;
            Node = node;
			
        }

        /// <summary>
        /// Chains to the short constructor for the shared fields, then overrides the button
        /// settings.
        /// </summary>
        public InfoPopupConfig(string popupTitle, string textBody, bool showCloseButton, 
            string firstButtonLabel, Action onFirstButtonTap = null, string secondButtonLabel = null, 
            Action onSecondButtonTap = null, MetaStateTrackingData metaStateTrackingData = null,
			InfoPopupHeader header = InfoPopupHeader.None, NodeModel node = null) : this(popupTitle, textBody, metaStateTrackingData, header, node) {
            
            CloseButtonShown = showCloseButton;
            FirstButtonLabel = firstButtonLabel;
            OnFirstButtonTap = onFirstButtonTap;
            SecondButtonLabel = secondButtonLabel;
            OnSecondButtonTap = onSecondButtonTap;

            // With no second label, no second callback and the close button hidden, the first
            // button's callback runs without popping the popup. For example, a lone first button
            // with close hidden leaves the popup open unless the callback itself closes it.
            if (string.IsNullOrEmpty(secondButtonLabel) && onSecondButtonTap == null && showCloseButton == false)
            {
                PopBeforeCallback = false;
            }
            

        }
    }
}
