/*
 * Serializable description of how a level's drops are produced. It combines a fill method, defined
 * drops, color and size progressions (with a separate one for cascades), conditional drop rules
 * and a churn prevention mode.
 */
using System;
using FullInspector;


namespace DorlaRia
{
    [Serializable]
    public class DropsDefinitionConfig: IValidatable
    {
        public FillMethodConfig FillMethodConfig;
        public DefinedDropConfig[] DefinedDrops;
        public ColorProgressionConfig ColorProgressionConfig;
        public SizeProgressionConfig SizeProgressionConfig;
        public SizeProgressionConfig CascadesSizeProgressionConfig;
        public ConditionalConfig[] ConditionalDropsConfigs;
        public ChurnPreventionMode ChurnPreventionMode = ChurnPreventionMode.SingleFatJellyDrop;

        /// <summary>
        /// Every sub-config except ConditionalDropsConfigs is created here, with one default
        /// defined drop, so that array is the only null member of a new instance.
        /// </summary>
        public DropsDefinitionConfig()
        {
            FillMethodConfig = new FillMethodConfig();

            DefinedDrops = new DefinedDropConfig[1];
            DefinedDrops[0] = new DefinedDropConfig();

            ColorProgressionConfig = new ColorProgressionConfig();
            SizeProgressionConfig = new SizeProgressionConfig();
            CascadesSizeProgressionConfig = new SizeProgressionConfig();
        }
    }
}
