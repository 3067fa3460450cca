/*
 * Settings for the jelly modifier, with the type locked and JellyDisplay as its display.
 */
using FullInspector;

namespace DorlaRia
{
	public class JellyModifierConfig : ModifierConfig
	{
		public JellyModifierConfig() : base(ModifierType.Jelly)
		{
			TypeLocked = true;
			DisplayName = "JellyDisplay";
		}
	}
}
