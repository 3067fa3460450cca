/*
 * Maps soft currency resource types between worlds and to their display assets. Soft currencies
 * are the enum values 101 to 109, laid out as consecutive A, B, C triples per world. A world-1
 * type plus the world's offset gives that world's type, and GetWorldIDFor reverses the step. The
 * current world is the player state service's LastPlayedWorldID, or world 1 when that service
 * isn't registered. Names and colours exist only for world 1 and world 2 types, while sprite and
 * card names are built from the lowercased enum name.
 */
using UnityEngine;

namespace DorlaRia.API
{
    public static class SoftCurrency
    {
        /// <summary>
        /// One A/B/C set per world: world 2's A is 104.
        /// </summary>
        private const int SoftCurrencyStep = 3;

        /// <summary>
        /// HTML colour strings parsed by ColorForType; LIGHT_BLUE_JELLY_BEE is also the fallback
        /// for types without their own case.
        /// </summary>
        private const string LIGHT_BLUE_JELLY_BEE = "#40ecea";
        private const string GREEN_JELLY_BEE = "#32a500";
        private const string RED_JELLY_BEE = "#d62222";
        private const string YELLOW_JELLY_BEE = "#ffc200";
        private const string BLUE_JELLY_BEE = "#6bafdc";
        private const string PURPLE_JELLY_BEE = "#d278c5";

        /// <summary>
        /// Accepts 101 to 109 only, which is three worlds of three currencies; world 4's A would
        /// compute to 110 and fall outside this range.
        /// </summary>
        public static bool IsSoftCurrency(ResourceType type)
        {
            return (int)type > 100 && (int)type < 110;
        }

        public static ResourceType GetSoftCurrencyTypeForFeature(Feature feature)
        {
            // Only the three soft currency features map to a type, shifted into the last played
            // world; any other feature gives ResourceType.None.
            switch (feature)
            {
                case Feature.SoftCurrencyA:
                    return ResourceTypeInCurrentWorld(ResourceType.SoftCurrencyA);
                case Feature.SoftCurrencyB:
                    return ResourceTypeInCurrentWorld(ResourceType.SoftCurrencyB);
                case Feature.SoftCurrencyC:
                    return ResourceTypeInCurrentWorld(ResourceType.SoftCurrencyC);
                default:
                    return ResourceType.None;
            }
        }

        public static ResourceType[] GetAllSoftCurrenciesForWorld(int worldId)
        {
            // Returns A, B and C for the given world in that order; for example, world 2 gives
            // 104, 105 and 106.
            return new []
            {
                ResourceTypeInWorld(ResourceType.SoftCurrencyA, worldId),
                ResourceTypeInWorld(ResourceType.SoftCurrencyB, worldId),
                ResourceTypeInWorld(ResourceType.SoftCurrencyC, worldId)
            };
        }

        public static ResourceType ResourceTypeInCurrentWorld(ResourceType type)
        {
            // Types outside the soft currency range are returned unchanged.
            if(IsSoftCurrency(type))
            {
                // When no player state service is registered, world 1 is used, and the formula
                // then returns any soft currency type as it came in.
                var worldId = 1;
                if (ServiceLocator.Has<IPlayerStateService>())
                {
                    worldId = ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID;
                }

                return GetActualSoftCurrency(type, worldId);                
            }

            return type;
        }

        public static ResourceType ResourceTypeInWorld(ResourceType type, int id)
        {
            if(IsSoftCurrency(type))
            {
                return GetActualSoftCurrency(type, id);
            }

            return type;
        }

        private static ResourceType GetActualSoftCurrency(ResourceType type, int worldID)
        {
            // currencyId is the offset above 100, which is 1 to 3 for a world-1 A, B or C, so only
            // world-1 inputs land on the requested world's triple.
            var currencyId = (int)type % 100;
            // For example, A=101 in world 3 gives 100 + 3 * 2 + 1 = 107.
            return (ResourceType)(100 + SoftCurrencyStep * (worldID - 1) + currencyId);
        }

        public static int GetWorldIDFor(ResourceType type)
        {
            if (IsSoftCurrency(type))
            {
                // The inverse of GetActualSoftCurrency. For example, 107 gives world 3.
                return (((int)type - 101) / SoftCurrencyStep) + 1;
            }
            // Types outside the soft currency range give -1.
            return -1;
        }

        public static string JellyBeeNameForType(ResourceType type)
        {
            // Only world 1 and world 2 types have names; A and W2B both use the blue name, and any
            // other type gives an empty string.
            switch(type)
            {
                case ResourceType.SoftCurrencyA:
                    return JPLocalization.uiJellybeesBlue;

                case ResourceType.SoftCurrencyB:
                    return JPLocalization.uiJellybeesGreen;

                case ResourceType.SoftCurrencyC:
                    return JPLocalization.uiJellybeesRed;

                case ResourceType.SoftCurrencyW2A:
                    return JPLocalization.uiJellybeesYellow;

                case ResourceType.SoftCurrencyW2B:
                    return JPLocalization.uiJellybeesBlue;

                case ResourceType.SoftCurrencyW2C:
                    return JPLocalization.uiJellybeesPink;
            }

            return string.Empty;
        }

        public static string SpriteNameForType(ResourceType type)
        {
            // Lowercases the enum name, so SoftCurrencyA gives ic_softcurrencya; a value with no
            // enum name, such as 110, prints as its number instead.
            return "ic_" + type.ToString().ToLower();
        }

        public static Color ColorForType(ResourceType type)
        {
            // Types without a case, including those of world 3 and beyond, keep the light blue
            // default.
            string beeColor = LIGHT_BLUE_JELLY_BEE;
            
            switch (type)
            {
                case ResourceType.SoftCurrencyA:
                    beeColor = LIGHT_BLUE_JELLY_BEE;
                    break;

                case ResourceType.SoftCurrencyB:
                    beeColor = GREEN_JELLY_BEE;
                    break;

                case ResourceType.SoftCurrencyC:
                    beeColor = RED_JELLY_BEE;
                    break;

                case ResourceType.SoftCurrencyW2A:
                    beeColor = YELLOW_JELLY_BEE;
                    break;

                case ResourceType.SoftCurrencyW2B:
                    beeColor = BLUE_JELLY_BEE;
                    break;

                case ResourceType.SoftCurrencyW2C:
                    beeColor = PURPLE_JELLY_BEE;
                    break;
            }

            Color color = new Color();
            ColorUtility.TryParseHtmlString(beeColor, out color);

            return color;
        }

        public static string ResourceCardForType(ResourceType type)
        {
            // Builds the card asset name the same way SpriteNameForType builds the sprite name,
            // with a different prefix.
            return "UI_beesource_card_" + type.ToString().ToLower();
        }
    }
}
