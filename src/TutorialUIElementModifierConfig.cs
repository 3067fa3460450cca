/*
 * Settings naming the UI element a tutorial highlights and the view that triggers it; both
 * constructors lock the type and clear the display name, and the default one selects no element.
 */
using System;

namespace DorlaRia
{
	[Serializable]
	public class TutorialUIElementModifierConfig : ModifierConfig
	{
		public UIElement UiElement;
		public string TriggerView;

		public TutorialUIElementModifierConfig() : base(ModifierType.TutorialUIElement)
		{
			TypeLocked = true;
			DisplayName = null;
			UiElement = UIElement.None;
		}

		public TutorialUIElementModifierConfig(UIElement uiElement, string triggerView) : base(ModifierType.TutorialUIElement)
		{
			TypeLocked = true;
			DisplayName = null;
			UiElement = uiElement;
			TriggerView = triggerView;
		}
	}
}
