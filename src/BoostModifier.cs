/*
 * Modifiers that charge a boost when their piece is collected or merged. The three concrete
 * classes only set their ModifierType. BoostModifier holds the BoostConfig copied from a
 * BoostModifierConfig and passes it to the level-play service's ChargeBoost after the base
 * handling runs.
 */
namespace DorlaRia
{
    public class MeteorBoostModifier : BoostModifier
    {
        public MeteorBoostModifier() : base()
        {
            Type = ModifierType.MeteorBoost;
        }
    }

    public class GrowBoostModifier : BoostModifier
    {
        public GrowBoostModifier() : base()
        {
            Type = ModifierType.GrowBoost;
        }
    }

    public class SwapBoostModifier : BoostModifier
    {
        public SwapBoostModifier() : base()
        {
            Type = ModifierType.SwapBoost;
        }
    }


    public class BoostModifier : NonDestroyableModifier
    {
        public BoostConfig BoostConfig;

        public BoostModifier()
        {
            // Stays None until a subclass constructor or Configure supplies a real type.
            Type = ModifierType.None;
        }

        public override void Configure(ModifierConfig config)
        {
            base.Configure(config);

            var bconfig = config as BoostModifierConfig;
            if (bconfig != null)
            {
                // A config of another type leaves BoostConfig as it was, and that value is what
                // both charging paths send.
                BoostConfig = bconfig.BoostConfig;
            }
        }

        public override void GetCollected(CollectionReason collectionReason)
        {
            base.GetCollected(collectionReason);
            ServiceLocator.Get<ILevelPlayService>().ChargeBoost(BoostConfig);
        }

        public override void Merge(int puzzlePieceSize, int orderInMerge, int totalMergeCount)
        {
            base.Merge(puzzlePieceSize, orderInMerge, totalMergeCount);
            ServiceLocator.Get<ILevelPlayService>().ChargeBoost(BoostConfig);
        }
    }
}
