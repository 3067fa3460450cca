/*
 * Turns game state into display text: notification titles and bodies, level and world labels,
 * objective goals, resource names and mission descriptions. Most methods pick a JPLocalization
 * string or formatter for each enum value or objective type. Key-based lookups go through
 * JPLocalization.GetContent, with keys built from ids and node paths. Unmatched cases fall back to
 * an empty string, the enum name or a placeholder sentence, depending on the method. Currency
 * codes are also mapped to a CultureInfo, with en-US as the default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DorlaRia
{
   /// <summary>
   /// Every member is static and the class keeps no state, so calls can come in any order.
   /// </summary>
   public class LocalizationHelper
   {
       #region name+body of notifications

       public static string GetNotificationTitle(NotificationType type)
       {
           // Any NotificationType without a case here gets an empty title rather than an
           // exception.
           switch (type)
           {
               case NotificationType.FactoryFull:
                   return JPLocalization.notificationFactoryTitle;
               case NotificationType.LivesFull:
                   return JPLocalization.notificationLivesTitle;
               case NotificationType.SevenDays:
               	   return JPLocalization.notificationSevendaysTitle;
               case NotificationType.FourteenDays:
               	   return JPLocalization.notificationFourteendaysTitle;
               default:
                   return string.Empty;
           }
       }

       public static string GetNotificationBody(NotificationType type, Option<string> playerName)
       {
           // A present player name takes precedence, so the generic switch below runs only for
           // Option values with no name.
           if(playerName.HasValue)
           {
               return DoGetBodyWithPlayerName(type, playerName.Value);
           }
           switch (type)
           {
               case NotificationType.FactoryFull:
                   return JPLocalization.notificationFactoryBodyGeneric;
               case NotificationType.LivesFull:
                   return JPLocalization.notificationLivesBodyGeneric;
               case NotificationType.SevenDays:
                   return JPLocalization.notificationSevendaysBodyGeneric;
               case NotificationType.FourteenDays:
                   return JPLocalization.notificationFourteendaysBodyGeneric;
               default:
                   return string.Empty;
           }
       }

       /// <summary>
       /// Mirrors the generic switch one to one, but passes the name into each formatter; types
       /// outside the four cases yield an empty string.
       /// </summary>
       public static string DoGetBodyWithPlayerName(NotificationType type, string pName)
       {
           switch (type)
           {
               case NotificationType.FactoryFull:
                   return JPLocalization.NotificationFactoryBodyPersonalWithValue(pName);
               case NotificationType.LivesFull:
                   return JPLocalization.NotificationLivesBodyPersonalWithValue(pName);
               case NotificationType.SevenDays:
                   return JPLocalization.NotificationSevendaysBodyPersonalWithValue(pName);
               case NotificationType.FourteenDays:
                   return JPLocalization.NotificationFourteendaysBodyPersonalWithValue(pName);
               default:
                   return string.Empty;
           }
       }

       #endregion

       public static string UnlockedByLevel(int levelIndex)
       {
           // The int is turned into text before formatting, e.g. level 7 becomes "7" as the value
           // of the unlock message.
           return JPLocalization.UiPopupUnlockBuildingAtWithValue(string.Format("{0}",levelIndex));
       }

       public static string LevelName(int levelIndex)
       {
           return JPLocalization.UiPregameSceneLevelWithValue(string.Format("{0}",levelIndex));
       }

       public static string GetResCardExplanation(List<Resource> suppliedResources)
       {
           var result = string.Empty;
           // A null or empty list returns the empty string; with several resources, only the first
           // one's type is named.
           if(suppliedResources != null && suppliedResources.Count > 0)
           {
               var suppliedRes = suppliedResources[0];
               result = JPLocalization.UiRescardExplanationWithValue(DorlaRia.API.SoftCurrency.JellyBeeNameForType(suppliedRes.type));
           }
           return result;
       }

       public static string Localize(IObjective objective)
       {
           string translationText;
           var status = objective.CurrentStatus;
           // The target is rendered once as text and shared by every branch, e.g. TargetAmount 3
           // gives "3".
           var targetAmount = status.TargetAmount.ToString();
           // Singular wording is used for amounts of 1 and also for 0 or less; only amounts above
           // 1 count as plural.
           var plural = objective.CurrentStatus.TargetAmount > 1;
           if (objective is ScoreObjective)
               translationText = JPLocalization.CoreGameObjectiveScoreWithValue(targetAmount);
           else if (objective is CollectColourObjective)
           {
               // The colour name does not vary with the plural flag; plurality is chosen by the
               // formatter below instead.
               var collectedColor = EnumUtils.GetColorName(((CollectColourObjective)objective).CollectedColour);
               // The color name may contain a trailing carriage return.
               collectedColor = collectedColor.Replace("\r", string.Empty);
               translationText = plural ?
                   JPLocalization.CoreGameObjectiveCollectColorPluralWithAmountValue(targetAmount, collectedColor) :
                   JPLocalization.CoreGameObjectiveCollectColorWithAmountValue(targetAmount, collectedColor);
           }
           else if (objective is CollectModifierObjective && !(objective is DontCollectModifierObjective))
           {
               // Locks get "open" wording below, while every other modifier gets "collect" wording
               // with the same amount and name.
               var modifierType = ((CollectModifierObjective)objective).CollectedModifier;
               var modifierTypeName = EnumUtils.GetModifierTypeName(modifierType, plural);

               if(modifierType == ModifierType.Lock)
                   translationText = JPLocalization.CoreGameObjectiveOpenModifierWithAmountValue(targetAmount,modifierTypeName);
               else
                   translationText = JPLocalization.CoreGameObjectiveCollectModifierWithAmountValue(targetAmount, modifierTypeName);
           }
           else if(objective is CollectTypeObjective)
           {
               var collectedTypeName = EnumUtils.GetPuzzlePieceTypeName(((CollectTypeObjective)objective).CollectedTypeName, plural);
               translationText = JPLocalization.CoreGameObjectiveCollectTypeWithAmountValue(targetAmount, collectedTypeName);
           }
           else if(objective is DontCollectModifierObjective)
           {
               var modifiertypeName = EnumUtils.GetModifierTypeName(((DontCollectModifierObjective)objective).CollectedModifier, plural);
               translationText = JPLocalization.CoreGameObjectiveDontCollectModifierWithAmountValue(targetAmount,modifiertypeName);

           }
           else if(objective is CollectBrushObjective)
           {
               string collectedTypeName;
               // Only the exact name "BadBlockerSmallBrush" maps to blocker text; every other
               // brush name, including unknown ones, falls to the bad jelly wording.
               switch(((CollectBrushObjective)objective).CollectedBrushName)
               {
                   case "BadBlockerSmallBrush":
                       collectedTypeName = plural ?
                           JPLocalization.coreGameTypeBlockerBadPlural :
                           JPLocalization.coreGameTypeBlockerBad;
                       break;
                   default:
                       collectedTypeName = plural ?
                           JPLocalization.coreGameTypeBadJellyPlural:
                           JPLocalization.coreGameTypeBadJelly;
                       break;
               }

               translationText = JPLocalization.CoreGameObjectiveCollectTypeWithAmountValue(targetAmount, collectedTypeName);
           }
           else
           {
               // Unmatched objective types produce readable English with the objective's ToString
               // appended, instead of a localized string.
               translationText = "Missing translation for " + objective;
           }
           return translationText;
       }

       public static string GetResourceName(Resource resource)
       {
           // Soft currencies are checked before the switch, so they always use the JellyBee name
           // regardless of type.
           if(resource.IsSoftCurrency())
               return DorlaRia.API.SoftCurrency.JellyBeeNameForType(resource.type);

           switch (resource.type)
           {
               case ResourceType.MeteorBoost:
                   return JPLocalization.coreGameBoostMeteor;
               case ResourceType.GrowBoost:
                   return JPLocalization.coreGameBoostGrow;
               case ResourceType.SwapBoost:
                   return JPLocalization.coreGameBoostSwap;
           }

           // Types with no localized name fall back to the raw enum name, e.g. HardCurrency gives
           // "HardCurrency".
           return resource.type.ToString();
       }

       public static string GetBundleResourceName(Resource resource)
       {
           // Unlike GetResourceName, this groups types: the three soft currencies share one label
           // and the three boosts share another.
           switch (resource.type)
           {
               case ResourceType.HardCurrency:
                   return JPLocalization.bundleResourceHardCurrency;
               case ResourceType.SoftCurrencyA:
                   return JPLocalization.bundleResourceSoftCurrency;
               case ResourceType.SoftCurrencyB:
                   return JPLocalization.bundleResourceSoftCurrency;
               case ResourceType.SoftCurrencyC:
                   return JPLocalization.bundleResourceSoftCurrency;
               case ResourceType.MeteorBoost:
                   return JPLocalization.bundleResourceBoosts;
               case ResourceType.GrowBoost:
                   return JPLocalization.bundleResourceBoosts;
               case ResourceType.SwapBoost:
                   return JPLocalization.bundleResourceBoosts;
               case ResourceType.UnlimitedLives:
                   return JPLocalization.bundleResourceUnlimitedLives;
           }

           return resource.type.ToString();
       }

        public static string WorldNameForId(int id)
        {
           // Builds the content key from the id, e.g. id 3 looks up "worlds.w3".
           return JPLocalization.GetContent(string.Format("worlds.w{0}", id));
        }

        public static CultureInfo GetCultureInfoFromCurrencyCode(string currencyCode)
        {
            // A fresh culture is built on each call, so callers get their own instance.
            var defaultCulturInfoForReferenceCurrency = new CultureInfo("en-US");

            // A null code returns the en-US default before ToUpper would be called on it.
            if(currencyCode == null)
                return defaultCulturInfoForReferenceCurrency;

            // list of country codes depending on http://www.iso.org/iso/home/standards/currency_codes.htm
            switch(currencyCode.ToUpper())
            {
                case "USD":
                    return new CultureInfo("en-US");
                case "MXN":
                    return new CultureInfo("es-MX");
                case "CAD":
                    return new CultureInfo("en-CA");
                case "GBP":
                    return new CultureInfo("en-GB");
                case "EUR":
                    return new CultureInfo("de-DE");
                case "SEK":
                    return new CultureInfo("sv-SE");
                case "DKK":
                    return new CultureInfo("da-DK");
                case "NOK":
                    return new CultureInfo("nn-NO");
                case "CHF":
                    return new CultureInfo("de-CH");
                case "AUD":
                    return new CultureInfo("en-AU");
                case "NZD":
                    return new CultureInfo("en-NZ");
                case "JPY":
                    return new CultureInfo("ja-JP");
                case "CNY":
                    return new CultureInfo("zh-CN");
                case "HKD":
                    return new CultureInfo("zh-HK");
                case "SGD":
                    return new CultureInfo("zh-SG");
                case "TWD":
                    return new CultureInfo("zh-TW");
                case "INR":
                    return new CultureInfo("hi-IN");
                case "IDR":
                    return new CultureInfo("id-ID");
                case "ILS":
                    return new CultureInfo("he-IL");
                case "RUB":
                    return new CultureInfo("ru-RU");
                case "SAR":
                    return new CultureInfo("ar-SA");
                case "ZAR":
                    return new CultureInfo("en-ZA");
                case "TRY":
                    return new CultureInfo("tr-TR");
                case "AED":
                    return new CultureInfo("ar-AE");
                case "PHP":
                    return new CultureInfo("en-PH");
            }
            // Codes not in the table, including empty strings, fall back to en-US; ToUpper above
            // lets "usd" match "USD".
            return defaultCulturInfoForReferenceCurrency;
        }

        #region missions

        public static string MissionDescription(MissionState missionState)
        {
            string mainText = string.Empty;
            // Mission types without a case leave mainText empty.
            switch (missionState.Definition.Type)
            {
                case MissionType.MonumentBuild:
                    mainText = JPLocalization.MissionsMonumentBuildWithMonument(MonumentNameFromNodePath(missionState.NodePath));
                    break;
                case MissionType.FactoryBuild:
                    // The colour argument is the literal text "{color}", not a resolved colour
                    // name; only the world name is filled in here.
                    mainText = JPLocalization.MissionsFactoryBuildWithColorWorld(
                        "{color}",
                        WorldNameForId(missionState.NodePath.WorldId));
                    break;
                case MissionType.FactoryUpgradeLvl2:
                    mainText = JPLocalization.MissionsFactoryUpgradeLvl2WithColor(
                        "{color}");
                    break;
                case MissionType.FactoryUpgradeLvl3:
                    mainText = JPLocalization.MissionsFactoryUpgradeLvl3WithColor(
                        "{color}");
                    break;
                case MissionType.LevelSubAreaWinTier2:
                    // The range covers ten levels starting at the computed number, e.g. 171 to
                    // 180.
                    mainText = JPLocalization.MissionsLevelSubAreaWinTier2WithFromTo(
                        LevelSubAreaNumberFromNodePath(missionState.NodePath).ToString(),
                        (LevelSubAreaNumberFromNodePath(missionState.NodePath) + 9).ToString());
                    break;
                case MissionType.LevelSubAreaWinTier3:
                    mainText = JPLocalization.MissionsLevelSubAreaWinTier3WithFromTo(
                        LevelSubAreaNumberFromNodePath(missionState.NodePath).ToString(),
                        (LevelSubAreaNumberFromNodePath(missionState.NodePath) + 9).ToString());
                    break;
            }

            return mainText;
        }

        internal static string MissionHightlight(MissionState missionState)
        {
            string mainText = string.Empty;
            // Only three mission types have a highlight; all others return the empty string.
            switch (missionState.Definition.Type)
            {
                case MissionType.MonumentBuild:
                    mainText = JPLocalization.missionsHighlightMonumentBuild;
                    break;
                case MissionType.LevelSubAreaWinTier2:
                    mainText = JPLocalization.missionsHighlightLevelSubAreaWinTier2;
                    break;
                case MissionType.LevelSubAreaWinTier3:
                    mainText = JPLocalization.missionsHighlightLevelSubAreaWinTier3;
                    break;
            }
            return mainText;
        }

        private static string MonumentNameFromNodePath(NodePath nodePath)
        {
            // The branch name is lowercased into the key, e.g. branch "North" with Index 2 looks
            // up "mapbranch.north.monument2.name".
            return JPLocalization.GetContent(
                string.Format(
                    "mapbranch.{0}.monument{1}.name",
                    nodePath.BranchName.ToLower(),
                    nodePath.Index));
        }

        private static int LevelSubAreaNumberFromNodePath(NodePath nodePath)
        {
            // Worlds and areas are 1-based; each world spans 120 levels and each area 20, e.g.
            // WorldId 2, Area 3 gives 120 + 40 + 1 = 161.
            var levelId = ((nodePath.WorldId - 1) * 120 + (nodePath.Area - 1) * 20 + 1);
            // Node indices above 10 select the second block of ten in the area, so Index 12 in
            // that example yields 171 and Index 5 stays at 161.
            if (nodePath.Index > 10)
                levelId += 10;
            return levelId;
        }
        #endregion
   }
}
