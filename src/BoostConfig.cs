
/*
 * Holds the radius and power of one boost type. Instances can be built from per-type defaults,
 * from explicit values, as a copy, or empty, and a static helper maps boost resource types to
 * boost types. The static defaults are mutable fields, so the per-type constructor uses whatever
 * values they hold at the time of the call.
 */
using UnityEngine;

namespace DorlaRia
{
    public class BoostConfig
    {
        public static float GROW_RADIUS_DEFAULT = 1.2f;
        public static float COLOR_RADIUS_DEFAULT = 1.2f;
        public static float METEOR_RADIUS_DEFAULT = 1.2f;
        public static float GROW_POWER_DEFAULT = 7f;
        public static float COLOR_POWER_DEFAULT = 1f;
        public static float METEOR_POWER_DEFAULT = 1f;


        [FullInspector.InspectorDisabled]
        public BoostType type;        
        public float radius;
        public float power;

        /// <summary>
        /// Swap takes the COLOR defaults, and None or any other type gets radius and power 0. For
        /// example, BoostType.Grow yields radius 1.2 and power 7.
        /// </summary>
        public BoostConfig(BoostType myType) {
            type = myType;
            switch(type) {
                case BoostType.Grow:
                    radius = GROW_RADIUS_DEFAULT;
                    power = GROW_POWER_DEFAULT;
                    break;
                case BoostType.Meteor:
                    radius = METEOR_RADIUS_DEFAULT;
                    power = METEOR_POWER_DEFAULT;
                    break;
                case BoostType.Swap:
                    radius = COLOR_RADIUS_DEFAULT;
                    power = COLOR_POWER_DEFAULT;
                    break;
                default:
                    radius = 0f;
                    power = 0f;
                    break;
            }
        }

        /// <summary>
        /// Leaves type at the default value of BoostType and radius and power at 0.
        /// </summary>
        public BoostConfig() { }

        public BoostConfig(BoostType myType, float myRadius, float myPower) {
            this.type = myType;
            this.radius = myRadius;
            this.power = myPower;
        }

        /// <summary>
        /// Copies the three values, so later changes to the copy do not touch the source. It throws
        /// NullReferenceException if config is null.
        /// </summary>
        public BoostConfig(BoostConfig config) {
            this.type = config.type;
            this.radius = config.radius;
            this.power = config.power;
        }
      
        /// <summary>
        /// Despite its name, maps a resource type to its boost type. Any resource that is not one
        /// of the three boosts gives BoostType.None.
        /// </summary>
        public static BoostType GetResourceForBoost(ResourceType resourceType) {
            switch (resourceType) {
                case ResourceType.MeteorBoost:
                    return BoostType.Meteor;
                case ResourceType.GrowBoost:
                    return BoostType.Grow;
                case ResourceType.SwapBoost:
                    return BoostType.Swap;
                default:
                    return BoostType.None;
            }
        }
    }
}
