/*
 * Inspector-selectable configs for the three boost modifiers. Each concrete class passes its
 * ModifierType to the base, sets TypeLocked and a display-name key, and creates a BoostConfig of
 * the matching BoostType. BoostModifier.Configure then copies that BoostConfig into the modifier.
 */
using FullInspector;

namespace DorlaRia
{
    public abstract class BoostModifierConfig : ModifierConfig
    {
        public BoostConfig BoostConfig;

        public BoostModifierConfig(ModifierType type)
            : base(type)
        {

        }
    }

    /// <summary>
    /// FullInspector's attribute supplies the label shown for this type in the inspector's type
    /// dropdown.
    /// </summary>
    [InspectorDropdownName("Boost Meteor")]
    public class MeteorBoostModifierConfig : BoostModifierConfig
    {
        public MeteorBoostModifierConfig() : base(ModifierType.MeteorBoost)
        {
            TypeLocked = true;
            DisplayName = "MeteorBoostDisplay";
            BoostConfig = new BoostConfig(BoostType.Meteor);
        }
    }

    [InspectorDropdownName("Boost Grow")]
    public class GrowBoostModifierConfig : BoostModifierConfig
    {
        public GrowBoostModifierConfig() : base(ModifierType.GrowBoost)
        {
            TypeLocked = true;
            DisplayName = "GrowBoostDisplay";
            BoostConfig = new BoostConfig(BoostType.Grow);
        }
    }

    [InspectorDropdownName("Boost Swap")]
    public class SwapBoostModifierConfig : BoostModifierConfig
    {
        public SwapBoostModifierConfig() : base(ModifierType.SwapBoost)
        {
            TypeLocked = true;
            DisplayName = "SwapBoostDisplay";
            BoostConfig = new BoostConfig(BoostType.Swap);
        }
    }
}
