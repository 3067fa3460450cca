/*
 * Turns fixed localization keys into display text by asking the Localization singleton, and keeps
 * no copy of any result, so every read does a fresh lookup. Plain entries come in pairs: a getter
 * that returns the localized text, and a twin ending in Key that returns the raw key string for
 * callers that need the key itself, such as AddLocalizationComponent. Entries whose text carries
 * placeholders are methods instead. Each one puts its arguments into a new dictionary under fixed
 * placeholder names and passes it to GetContent, which localizes the key and then replaces each
 * "{name}" with its argument. Reset clears the class's one static field.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;
using DorlaRia;

/// <summary>
/// Static, so there is no instance to create or pass around, and every member is reached as
/// JPLocalization.Member. No member caches text, so each returned string comes from whatever
/// Localization.Instance holds at the moment of the call.
/// </summary>
public static class JPLocalization {

  /// <summary>
  /// Private and static, so one reference is shared by all callers and only code inside this class
  /// can assign it. Reset puts it back to null.
  /// </summary>
  private static LocalizationDictionary _properties;

  /// <summary>
  /// Every text getter in this class follows this pattern. It runs Localization.Instance.Localize
  /// with a hard-coded key on each read and returns that result unchanged. Nothing is stored, so
  /// two reads cost two lookups, and a caller that needs the value every frame can keep the string
  /// itself. If Localization.Instance is null when the getter is read, the read throws
  /// NullReferenceException.
  /// </summary>
  public static string uiIngameMovesLabel { get { return Localization.Instance.Localize("ui.ingame.moves.label"); } }
  /// <summary>
  /// Every Key twin follows this pattern. It returns the same literal as its sibling getter without
  /// touching Localization, so it can be read before the localization system is set up. The two
  /// literals are separate copies, so renaming a key means editing both lines; otherwise the getter
  /// and its twin point at different entries.
  /// </summary>
  public static string uiIngameMovesLabelKey { get { return "ui.ingame.moves.label"; } }

  /// <summary>
  /// The placeholder methods follow this pattern. The localized text is expected to contain
  /// "{value}", and the argument replaces it. Trace: with a template such as "{value} moves" and
  /// the argument "20", the dictionary holds value=20 and the result is "20 moves". The argument is
  /// already a string, so any number formatting happens in the caller.
  /// </summary>
  public static string UiIngameObjectiveMovesWithValue(string value)
  {
    // Uses the same literal convention as the getters. No placeholder method has a Key twin, so
    // code that needs the raw key for this text has to repeat this string.
    var key = "ui.ingame.objective.moves";
    // Each call builds a new dictionary, so no state carries over between calls. Add would throw
    // ArgumentException on a duplicate name, but that cannot happen with the single fixed name
    // used here.
    var dict = new Dictionary<string, string>();
    // The name must match the braces in the localized text exactly, including case, because
    // GetContent does an ordinal string.Replace on "{value}". A null argument is accepted:
    // string.Replace with a null replacement removes the placeholder.
    dict.Add("value", value);
    // Calls the two-argument GetContent rather than Localize directly, because the substitution
    // loop lives there.
    return GetContent(key, dict);
  }

  /// <summary>
  /// A plain label lookup. No fallback text is applied here, so a missing key yields whatever
  /// Localize returns for unknown keys.
  /// </summary>
  public static string uiMapButtonLabel { get { return Localization.Instance.Localize("ui.map.button.label"); } }
  public static string uiMapButtonLabelKey { get { return "ui.map.button.label"; } }

  /// <summary>
  /// The HUD lives text has no placeholder, so any count shown next to it has to be rendered
  /// separately by the caller.
  /// </summary>
  public static string uiHudLivesFull { get { return Localization.Instance.Localize("ui.hud.lives.full"); } }
  public static string uiHudLivesFullKey { get { return "ui.hud.lives.full"; } }

  /// <summary>
  /// Each notification here has three parts: a title getter, a personal body that takes a value,
  /// and a generic body without one. This class does not choose between the two bodies; the caller
  /// decides which one to read.
  /// </summary>
  public static string notificationFactoryTitle { get { return Localization.Instance.Localize("notification.factory.title"); } }
  public static string notificationFactoryTitleKey { get { return "notification.factory.title"; } }

  /// <summary>
  /// Personal variant of the factory notification body; it fills "{value}" like the other
  /// single-value methods. A caller with nothing to insert can use the generic body below, which
  /// takes no argument.
  /// </summary>
  public static string NotificationFactoryBodyPersonalWithValue(string value)
  {
    var key = "notification.factory.body.personal";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Generic counterpart of the personal body above. It is not passed through the substitution
  /// loop, so any braces in its text come back literally.
  /// </summary>
  public static string notificationFactoryBodyGeneric { get { return Localization.Instance.Localize("notification.factory.body.generic"); } }
  public static string notificationFactoryBodyGenericKey { get { return "notification.factory.body.generic"; } }

  /// <summary>
  /// Title for the lives notification; it has the same three-part shape as the factory
  /// notification.
  /// </summary>
  public static string notificationLivesTitle { get { return Localization.Instance.Localize("notification.lives.title"); } }
  public static string notificationLivesTitleKey { get { return "notification.lives.title"; } }

  /// <summary>
  /// Fills "{value}" in the personal lives body. Its key differs from the factory one only in the
  /// middle segment, so editing one never affects the other.
  /// </summary>
  public static string NotificationLivesBodyPersonalWithValue(string value)
  {
    var key = "notification.lives.body.personal";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  public static string notificationLivesBodyGeneric { get { return Localization.Instance.Localize("notification.lives.body.generic"); } }
  public static string notificationLivesBodyGenericKey { get { return "notification.lives.body.generic"; } }

  /// <summary>
  /// Each losing-screen label has its own key. The out-of-lives title and the try-again question
  /// are separate entries, so switching what a screen shows means reading a different getter, not
  /// passing a flag.
  /// </summary>
  public static string uiLosingTitleOutOfLives { get { return Localization.Instance.Localize("ui.losing.title.outOfLives"); } }
  public static string uiLosingTitleOutOfLivesKey { get { return "ui.losing.title.outOfLives"; } }

  /// <summary>
  /// Button text for refilling lives; it is a fixed string with no count substituted.
  /// </summary>
  public static string uiLosingButtonRefillLives { get { return Localization.Instance.Localize("ui.losing.button.refillLives"); } }
  public static string uiLosingButtonRefillLivesKey { get { return "ui.losing.button.refillLives"; } }

  /// <summary>
  /// Text for the back-to-map button on the losing screen; it is independent of the map button
  /// label further up.
  /// </summary>
  public static string uiLosingButtonBackToMap { get { return Localization.Instance.Localize("ui.losing.button.backToMap"); } }
  public static string uiLosingButtonBackToMapKey { get { return "ui.losing.button.backToMap"; } }

  /// <summary>
  /// The question and its two answers are three independent keys, and nothing here links them, so a
  /// screen must read all three getters to build the prompt.
  /// </summary>
  public static string uiLosingTitleTryAgainQuestion { get { return Localization.Instance.Localize("ui.losing.title.tryAgainQuestion"); } }
  public static string uiLosingTitleTryAgainQuestionKey { get { return "ui.losing.title.tryAgainQuestion"; } }

  /// <summary>
  /// The "no" answer to the try-again question; the key's camel-case tail "tryAgainAnswerNo" has to
  /// be kept exactly.
  /// </summary>
  public static string uiLosingButtonTryAgainAnswerNo { get { return Localization.Instance.Localize("ui.losing.button.tryAgainAnswerNo"); } }
  public static string uiLosingButtonTryAgainAnswerNoKey { get { return "ui.losing.button.tryAgainAnswerNo"; } }

  /// <summary>
  /// The "yes" answer; it follows the same key shape as the "no" answer above.
  /// </summary>
  public static string uiLosingButtonTryAgainAnswerYes { get { return Localization.Instance.Localize("ui.losing.button.tryAgainAnswerYes"); } }
  public static string uiLosingButtonTryAgainAnswerYesKey { get { return "ui.losing.button.tryAgainAnswerYes"; } }

  /// <summary>
  /// Settings popup labels. The key segments are lower case apart from the one noted below; the
  /// getter names only re-case them in camel style.
  /// </summary>
  public static string uiSettingsPopupTitle { get { return Localization.Instance.Localize("ui.settings.popup.title"); } }
  public static string uiSettingsPopupTitleKey { get { return "ui.settings.popup.title"; } }

  /// <summary>
  /// The key segment "showmergehints" is all lower case, and the getter name capitalises only its
  /// first letter, so the literal is the reliable spelling.
  /// </summary>
  public static string uiSettingsShowmergehints { get { return Localization.Instance.Localize("ui.settings.showmergehints"); } }
  public static string uiSettingsShowmergehintsKey { get { return "ui.settings.showmergehints"; } }

  /// <summary>
  /// Music toggle label; the sound-effects label below is a separate key.
  /// </summary>
  public static string uiSettingsMusic { get { return Localization.Instance.Localize("ui.settings.music"); } }
  public static string uiSettingsMusicKey { get { return "ui.settings.music"; } }

  public static string uiSettingsSfx { get { return Localization.Instance.Localize("ui.settings.sfx"); } }
  public static string uiSettingsSfxKey { get { return "ui.settings.sfx"; } }

  /// <summary>
  /// Sign-in and sign-out are two keys. This class does not check sign-in state, so the caller
  /// picks which label to show.
  /// </summary>
  public static string uiSettingsSignin { get { return Localization.Instance.Localize("ui.settings.signin"); } }
  public static string uiSettingsSigninKey { get { return "ui.settings.signin"; } }

  public static string uiSettingsSignout { get { return Localization.Instance.Localize("ui.settings.signout"); } }
  public static string uiSettingsSignoutKey { get { return "ui.settings.signout"; } }

  /// <summary>
  /// The key has a capital A in "Achievements", unlike its lower-case siblings. The getter name
  /// hides this, so any edit must keep the casing in both literals.
  /// </summary>
  public static string uiSettingsAchievements { get { return Localization.Instance.Localize("ui.settings.Achievements"); } }
  public static string uiSettingsAchievementsKey { get { return "ui.settings.Achievements"; } }

  /// <summary>
  /// Help label in the settings popup; it is a fixed string.
  /// </summary>
  public static string uiSettingsHelp { get { return Localization.Instance.Localize("ui.settings.help"); } }
  public static string uiSettingsHelpKey { get { return "ui.settings.help"; } }

  /// <summary>
  /// Fills "{value}" in the user-id text. The argument is inserted as given, with no trimming or
  /// escaping.
  /// </summary>
  public static string UiSettingsUserIdWithValue(string value)
  {
    var key = "ui.settings.userId";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// The singular buy-life label has no placeholder; the plural form below takes the count as a
  /// string.
  /// </summary>
  public static string uiLivesshopBuyLife { get { return Localization.Instance.Localize("ui.livesshop.buy.life"); } }
  public static string uiLivesshopBuyLifeKey { get { return "ui.livesshop.buy.life"; } }

  /// <summary>
  /// Plural form of the buy text. Trace: a template such as "Buy {value} lives" with "5" gives "Buy
  /// 5 lives". Choosing between the singular and plural forms is left to the caller.
  /// </summary>
  public static string UiLivesshopBuyLivesWithValue(string value)
  {
    var key = "ui.livesshop.buy.lives";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Lives-shop title; the header below is a separate key.
  /// </summary>
  public static string uiLivesshopTitle { get { return Localization.Instance.Localize("ui.livesshop.title"); } }
  public static string uiLivesshopTitleKey { get { return "ui.livesshop.title"; } }

  /// <summary>
  /// Header text for the lives shop.
  /// </summary>
  public static string uiLivesshopHeader { get { return Localization.Instance.Localize("ui.livesshop.header"); } }
  public static string uiLivesshopHeaderKey { get { return "ui.livesshop.header"; } }

  /// <summary>
  /// The seven-day notification set has the same title, personal and generic shape as the factory
  /// and lives sets.
  /// </summary>
  public static string notificationSevendaysTitle { get { return Localization.Instance.Localize("notification.sevendays.title"); } }
  public static string notificationSevendaysTitleKey { get { return "notification.sevendays.title"; } }

  /// <summary>
  /// Fills "{value}" in the seven-day personal body.
  /// </summary>
  public static string NotificationSevendaysBodyPersonalWithValue(string value)
  {
    var key = "notification.sevendays.body.personal";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Generic seven-day body, used when there is nothing to substitute.
  /// </summary>
  public static string notificationSevendaysBodyGeneric { get { return Localization.Instance.Localize("notification.sevendays.body.generic"); } }
  public static string notificationSevendaysBodyGenericKey { get { return "notification.sevendays.body.generic"; } }

  /// <summary>
  /// The fourteen-day set mirrors the seven-day set key for key, with only the period segment
  /// changed.
  /// </summary>
  public static string notificationFourteendaysTitle { get { return Localization.Instance.Localize("notification.fourteendays.title"); } }
  public static string notificationFourteendaysTitleKey { get { return "notification.fourteendays.title"; } }

  /// <summary>
  /// Fills "{value}" in the fourteen-day personal body.
  /// </summary>
  public static string NotificationFourteendaysBodyPersonalWithValue(string value)
  {
    var key = "notification.fourteendays.body.personal";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Generic fourteen-day body.
  /// </summary>
  public static string notificationFourteendaysBodyGeneric { get { return Localization.Instance.Localize("notification.fourteendays.body.generic"); } }
  public static string notificationFourteendaysBodyGenericKey { get { return "notification.fourteendays.body.generic"; } }

  /// <summary>
  /// Rescard popup title; the explanation below carries the variable part.
  /// </summary>
  public static string uiRescardPopupTitle { get { return Localization.Instance.Localize("ui.rescard.popup.title"); } }
  public static string uiRescardPopupTitleKey { get { return "ui.rescard.popup.title"; } }

  /// <summary>
  /// Fills "{value}" in the rescard explanation. The argument goes in as plain text and is not
  /// localized again.
  /// </summary>
  public static string UiRescardExplanationWithValue(string value)
  {
    var key = "ui.rescard.explanation";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// The colour names under ui.jellybees use "pink", whereas the core.game.color keys further down
  /// use "magenta". The two families are separate keys with separate text, so one cannot stand in
  /// for the other.
  /// </summary>
  public static string uiJellybeesBlue { get { return Localization.Instance.Localize("ui.jellybees.blue"); } }
  public static string uiJellybeesBlueKey { get { return "ui.jellybees.blue"; } }

  /// <summary>
  /// Green jellybee label; it comes from the ui.jellybees family, not the core.game.color family.
  /// </summary>
  public static string uiJellybeesGreen { get { return Localization.Instance.Localize("ui.jellybees.green"); } }
  public static string uiJellybeesGreenKey { get { return "ui.jellybees.green"; } }

  /// <summary>
  /// Red jellybee label.
  /// </summary>
  public static string uiJellybeesRed { get { return Localization.Instance.Localize("ui.jellybees.red"); } }
  public static string uiJellybeesRedKey { get { return "ui.jellybees.red"; } }

  /// <summary>
  /// Yellow jellybee label.
  /// </summary>
  public static string uiJellybeesYellow { get { return Localization.Instance.Localize("ui.jellybees.yellow"); } }
  public static string uiJellybeesYellowKey { get { return "ui.jellybees.yellow"; } }

  /// <summary>
  /// Pink jellybee label; no core.game.color key uses this colour name.
  /// </summary>
  public static string uiJellybeesPink { get { return Localization.Instance.Localize("ui.jellybees.pink"); } }
  public static string uiJellybeesPinkKey { get { return "ui.jellybees.pink"; } }

  /// <summary>
  /// Reset button label; it is unrelated to the Reset method at the end of the class.
  /// </summary>
  public static string uiResetButtonLabel { get { return Localization.Instance.Localize("ui.reset.button.label"); } }
  public static string uiResetButtonLabelKey { get { return "ui.reset.button.label"; } }

  /// <summary>
  /// Monument popup titles differ by state segment: "slimed" here and "readyToGetClean" below.
  /// </summary>
  public static string uiMonumentSlimedPopupTitle { get { return Localization.Instance.Localize("ui.monument.slimed.popup.title"); } }
  public static string uiMonumentSlimedPopupTitleKey { get { return "ui.monument.slimed.popup.title"; } }

  /// <summary>
  /// The key keeps the camel-case segment "readyToGetClean". The getter name absorbs it, so the
  /// literal is the only place the exact spelling appears.
  /// </summary>
  public static string uiMonumentReadyToGetCleanPopupTitle { get { return Localization.Instance.Localize("ui.monument.readyToGetClean.popup.title"); } }
  public static string uiMonumentReadyToGetCleanPopupTitleKey { get { return "ui.monument.readyToGetClean.popup.title"; } }

  /// <summary>
  /// Label for using jellybees in the ready-to-clean popup; the not-enough text below is a separate
  /// key.
  /// </summary>
  public static string uiMonumentReadyToGetCleanPopupUseJellyBees { get { return Localization.Instance.Localize("ui.monument.readyToGetClean.popup.useJellyBees"); } }
  public static string uiMonumentReadyToGetCleanPopupUseJellyBeesKey { get { return "ui.monument.readyToGetClean.popup.useJellyBees"; } }

  /// <summary>
  /// Shown instead of the use label when there are too few jellybees. This class does no counting,
  /// so the choice is made by the caller.
  /// </summary>
  public static string uiMonumentReadyToGetCleanPopupNotEnoughJellybees { get { return Localization.Instance.Localize("ui.monument.readyToGetClean.popup.notEnoughJellybees"); } }
  public static string uiMonumentReadyToGetCleanPopupNotEnoughJellybeesKey { get { return "ui.monument.readyToGetClean.popup.notEnoughJellybees"; } }

  /// <summary>
  /// Fills "{value}" in the locked-monument text.
  /// </summary>
  public static string UiMonumentLockedPopupTextWithValue(string value)
  {
    var key = "ui.monument.locked.popup.text";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }

  /// <summary>
  /// A second locked-monument text, also keyed on "{value}". The two methods differ only in key, so
  /// the caller decides which value fits which sentence.
  /// </summary>
  public static string UiMonumentLockedPopupRequireLevelWithValue(string value)
  {
    var key = "ui.monument.locked.popup.requireLevel";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Body text of the ready-to-clean popup; it has no placeholder.
  /// </summary>
  public static string uiMonumentReadyToGetCleanPopupText { get { return Localization.Instance.Localize("ui.monument.readyToGetClean.popup.text"); } }
  public static string uiMonumentReadyToGetCleanPopupTextKey { get { return "ui.monument.readyToGetClean.popup.text"; } }

  /// <summary>
  /// The key spells "OKbutton" with both letters of OK in capitals, unlike the "ui.button.label.ok"
  /// key further down.
  /// </summary>
  public static string uiMonumentReadyToGetCleanPopupOKbutton { get { return Localization.Instance.Localize("ui.monument.readyToGetClean.popup.OKbutton"); } }
  public static string uiMonumentReadyToGetCleanPopupOKbuttonKey { get { return "ui.monument.readyToGetClean.popup.OKbutton"; } }

  /// <summary>
  /// Update popup title. The forced and soft info texts below are separate keys, and this class has
  /// no notion of which update case applies.
  /// </summary>
  public static string uiUpdatePopupTitle { get { return Localization.Instance.Localize("ui.update.popup.title"); } }
  public static string uiUpdatePopupTitleKey { get { return "ui.update.popup.title"; } }

  /// <summary>
  /// Info text for the forced case.
  /// </summary>
  public static string uiUpdatePopupForcedInfo { get { return Localization.Instance.Localize("ui.update.popup.forced.info"); } }
  public static string uiUpdatePopupForcedInfoKey { get { return "ui.update.popup.forced.info"; } }

  /// <summary>
  /// Info text for the soft case.
  /// </summary>
  public static string uiUpdatePopupSoftInfo { get { return Localization.Instance.Localize("ui.update.popup.soft.info"); } }
  public static string uiUpdatePopupSoftInfoKey { get { return "ui.update.popup.soft.info"; } }

  /// <summary>
  /// The key segments "updatenow" and "updatelater" are all lower case, while the getter names
  /// re-case them.
  /// </summary>
  public static string uiUpdatePopupButtonUpdatenow { get { return Localization.Instance.Localize("ui.update.popup.button.updatenow"); } }
  public static string uiUpdatePopupButtonUpdatenowKey { get { return "ui.update.popup.button.updatenow"; } }

  /// <summary>
  /// Button to postpone the update.
  /// </summary>
  public static string uiUpdatePopupButtonUpdatelater { get { return Localization.Instance.Localize("ui.update.popup.button.updatelater"); } }
  public static string uiUpdatePopupButtonUpdatelaterKey { get { return "ui.update.popup.button.updatelater"; } }

  /// <summary>
  /// Close button for the info popup; it is separate from the generic OK label below.
  /// </summary>
  public static string uiInfoPopupCloseButton { get { return Localization.Instance.Localize("ui.info.popup.close.button"); } }
  public static string uiInfoPopupCloseButtonKey { get { return "ui.info.popup.close.button"; } }

  /// <summary>
  /// Generic OK label, lower-case "ok" in the key.
  /// </summary>
  public static string uiButtonLabelOk { get { return Localization.Instance.Localize("ui.button.label.ok"); } }
  public static string uiButtonLabelOkKey { get { return "ui.button.label.ok"; } }

  /// <summary>
  /// Reload warning text; it is a fixed string.
  /// </summary>
  public static string uiReloadWarning { get { return Localization.Instance.Localize("ui.reload.warning"); } }
  public static string uiReloadWarningKey { get { return "ui.reload.warning"; } }

  /// <summary>
  /// Highscore text in the end-round popup; no score value is substituted here.
  /// </summary>
  public static string uiEndroundPopupHighscoreText { get { return Localization.Instance.Localize("ui.endround.popup.highscore.text"); } }
  public static string uiEndroundPopupHighscoreTextKey { get { return "ui.endround.popup.highscore.text"; } }

  /// <summary>
  /// Fills "{value}" in the loading-complete text. Trace: a template such as "{value} loaded" with
  /// "100%" gives "100% loaded".
  /// </summary>
  public static string UiLoadingScreenLoadingCompleteWithValue(string value)
  {
    var key = "ui.loading.screen.loading.complete";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Fills "{value}" in the score-target text; the caller has already turned the target number into
  /// a string.
  /// </summary>
  public static string UiIngameScoreTargetWithValue(string value)
  {
    var key = "ui.ingame.score.target";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Cascade and chain-reaction labels are fixed strings with no count attached.
  /// </summary>
  public static string uiIngameCascade { get { return Localization.Instance.Localize("ui.ingame.cascade"); } }
  public static string uiIngameCascadeKey { get { return "ui.ingame.cascade"; } }

  public static string uiIngameChainReaction { get { return Localization.Instance.Localize("ui.ingame.chain.reaction"); } }
  public static string uiIngameChainReactionKey { get { return "ui.ingame.chain.reaction"; } }

  /// <summary>
  /// Header for the score objectives list.
  /// </summary>
  public static string uiIngameScoreObjectivesHeader { get { return Localization.Instance.Localize("ui.ingame.score.objectives.header"); } }
  public static string uiIngameScoreObjectivesHeaderKey { get { return "ui.ingame.score.objectives.header"; } }

  /// <summary>
  /// Unlike most methods here, the placeholder is "{multiplier}", not "{value}". A translation that
  /// writes "{value}" instead keeps its braces, because only "{multiplier}" is replaced. Trace: a
  /// template such as "x{multiplier}" with "3" gives "x3".
  /// </summary>
  public static string UiIngameScoreMultiplierWithMultiplier(string multiplier)
  {
    var key = "ui.ingame.score.multiplier";
    var dict = new Dictionary<string, string>();
    dict.Add("multiplier", multiplier);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Max-size label shown in game; the key segment "maxSize" is camel case.
  /// </summary>
  public static string uiIngameMaxSize { get { return Localization.Instance.Localize("ui.ingame.maxSize"); } }
  public static string uiIngameMaxSizeKey { get { return "ui.ingame.maxSize"; } }

  /// <summary>
  /// Score label only; the number itself is not part of this text.
  /// </summary>
  public static string uiIngameScore { get { return Localization.Instance.Localize("ui.ingame.score"); } }
  public static string uiIngameScoreKey { get { return "ui.ingame.score"; } }

  /// <summary>
  /// Objectives heading for the pregame scene.
  /// </summary>
  public static string uiPregameSceneObjectives { get { return Localization.Instance.Localize("ui.pregame.scene.objectives"); } }
  public static string uiPregameSceneObjectivesKey { get { return "ui.pregame.scene.objectives"; } }

  /// <summary>
  /// Rewards and no-rewards are two keys, and the caller picks between them.
  /// </summary>
  public static string uiLevelResultSceneRewards { get { return Localization.Instance.Localize("ui.level.result.scene.rewards"); } }
  public static string uiLevelResultSceneRewardsKey { get { return "ui.level.result.scene.rewards"; } }

  /// <summary>
  /// The key segment "norewards" is lower case, unlike "yourScore" below.
  /// </summary>
  public static string uiLevelResultSceneNorewards { get { return Localization.Instance.Localize("ui.level.result.scene.norewards"); } }
  public static string uiLevelResultSceneNorewardsKey { get { return "ui.level.result.scene.norewards"; } }

  /// <summary>
  /// Label for the player's own score on the result scene.
  /// </summary>
  public static string uiLevelResultSceneYourScore { get { return Localization.Instance.Localize("ui.level.result.scene.yourScore"); } }
  public static string uiLevelResultSceneYourScoreKey { get { return "ui.level.result.scene.yourScore"; } }

  /// <summary>
  /// OK button on the level result scene; it is a separate key from the generic OK label.
  /// </summary>
  public static string uiLevelResultOkButton { get { return Localization.Instance.Localize("ui.level.result.ok.button"); } }
  public static string uiLevelResultOkButtonKey { get { return "ui.level.result.ok.button"; } }

  /// <summary>
  /// The four rank labels and the "you" label are five fixed keys with no index lookup. A caller
  /// holding a rank number must map it to the matching getter itself.
  /// </summary>
  public static string uiLevelResultSceneHighscoreFirst { get { return Localization.Instance.Localize("ui.level.result.scene.highscore.first"); } }
  public static string uiLevelResultSceneHighscoreFirstKey { get { return "ui.level.result.scene.highscore.first"; } }

  /// <summary>
  /// Second-place label.
  /// </summary>
  public static string uiLevelResultSceneHighscoreSecond { get { return Localization.Instance.Localize("ui.level.result.scene.highscore.second"); } }
  public static string uiLevelResultSceneHighscoreSecondKey { get { return "ui.level.result.scene.highscore.second"; } }

  /// <summary>
  /// Third-place label.
  /// </summary>
  public static string uiLevelResultSceneHighscoreThird { get { return Localization.Instance.Localize("ui.level.result.scene.highscore.third"); } }
  public static string uiLevelResultSceneHighscoreThirdKey { get { return "ui.level.result.scene.highscore.third"; } }

  /// <summary>
  /// Fourth-place label; there is no fifth-place key among these.
  /// </summary>
  public static string uiLevelResultSceneHighscoreFourth { get { return Localization.Instance.Localize("ui.level.result.scene.highscore.fourth"); } }
  public static string uiLevelResultSceneHighscoreFourthKey { get { return "ui.level.result.scene.highscore.fourth"; } }

  /// <summary>
  /// Label marking the player's own entry in the highscore list.
  /// </summary>
  public static string uiLevelResultSceneHighscoreYou { get { return Localization.Instance.Localize("ui.level.result.scene.highscore.you"); } }
  public static string uiLevelResultSceneHighscoreYouKey { get { return "ui.level.result.scene.highscore.you"; } }

  /// <summary>
  /// Extra-time text on the splash screen; it is fixed, with no amount substituted.
  /// </summary>
  public static string uiSplashTimeExtra { get { return Localization.Instance.Localize("ui.splash.time.extra"); } }
  public static string uiSplashTimeExtraKey { get { return "ui.splash.time.extra"; } }

  /// <summary>
  /// Each payment state has its own key: processing, success, failure, try-again-later, thank-you
  /// and not-available. The caller shows the one that matches its outcome.
  /// </summary>
  public static string uiPaymentProcessing { get { return Localization.Instance.Localize("ui.payment.processing"); } }
  public static string uiPaymentProcessingKey { get { return "ui.payment.processing"; } }

  /// <summary>
  /// Success text for a payment.
  /// </summary>
  public static string uiPaymentSuccess { get { return Localization.Instance.Localize("ui.payment.success"); } }
  public static string uiPaymentSuccessKey { get { return "ui.payment.success"; } }

  /// <summary>
  /// Failure text; it is separate from the try-again-later text below.
  /// </summary>
  public static string uiPaymentFailed { get { return Localization.Instance.Localize("ui.payment.failed"); } }
  public static string uiPaymentFailedKey { get { return "ui.payment.failed"; } }

  /// <summary>
  /// Try-again-later text; the key segment "tryAgainLater" is camel case.
  /// </summary>
  public static string uiPaymentTryAgainLater { get { return Localization.Instance.Localize("ui.payment.tryAgainLater"); } }
  public static string uiPaymentTryAgainLaterKey { get { return "ui.payment.tryAgainLater"; } }

  /// <summary>
  /// Payment dialog title.
  /// </summary>
  public static string uiPaymentTitle { get { return Localization.Instance.Localize("ui.payment.title"); } }
  public static string uiPaymentTitleKey { get { return "ui.payment.title"; } }

  /// <summary>
  /// OK button for the payment dialog.
  /// </summary>
  public static string uiPaymentOkButton { get { return Localization.Instance.Localize("ui.payment.okButton"); } }
  public static string uiPaymentOkButtonKey { get { return "ui.payment.okButton"; } }

  /// <summary>
  /// Thank-you text after a payment.
  /// </summary>
  public static string uiPaymentThankYou { get { return Localization.Instance.Localize("ui.payment.thankYou"); } }
  public static string uiPaymentThankYouKey { get { return "ui.payment.thankYou"; } }

  /// <summary>
  /// Shown when payment is not available.
  /// </summary>
  public static string uiPaymentNotAvailable { get { return Localization.Instance.Localize("ui.payment.notAvailable"); } }
  public static string uiPaymentNotAvailableKey { get { return "ui.payment.notAvailable"; } }

  /// <summary>
  /// Identity-conflict texts, one key per choice or state.
  /// </summary>
  public static string uiIdentityConflictLoseLocal { get { return Localization.Instance.Localize("ui.identityConflict.loseLocal"); } }
  public static string uiIdentityConflictLoseLocalKey { get { return "ui.identityConflict.loseLocal"; } }

  /// <summary>
  /// The placeholder is "{oldUser}" with a capital U. The replace is case-sensitive, so "{olduser}"
  /// in a translation would stay as written. Trace: a template such as "Switch back to {oldUser}?"
  /// with "Player1" gives "Switch back to Player1?".
  /// </summary>
  public static string UiIdentityConflictSwitchWithOldUser(string oldUser)
  {
    var key = "ui.identityConflict.switch";
    var dict = new Dictionary<string, string>();
    dict.Add("oldUser", oldUser);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Restart option in the identity conflict.
  /// </summary>
  public static string uiIdentityConflictRestart { get { return Localization.Instance.Localize("ui.identityConflict.restart"); } }
  public static string uiIdentityConflictRestartKey { get { return "ui.identityConflict.restart"; } }

  /// <summary>
  /// Update option in the identity conflict.
  /// </summary>
  public static string uiIdentityConflictUpdate { get { return Localization.Instance.Localize("ui.identityConflict.update"); } }
  public static string uiIdentityConflictUpdateKey { get { return "ui.identityConflict.update"; } }

  /// <summary>
  /// Progress text while switching identity; the staying text below is its counterpart.
  /// </summary>
  public static string uiIdentityConflictSwitching { get { return Localization.Instance.Localize("ui.identityConflict.switching"); } }
  public static string uiIdentityConflictSwitchingKey { get { return "ui.identityConflict.switching"; } }

  /// <summary>
  /// Text shown when staying with the current identity.
  /// </summary>
  public static string uiIdentityConflictStaying { get { return Localization.Instance.Localize("ui.identityConflict.staying"); } }
  public static string uiIdentityConflictStayingKey { get { return "ui.identityConflict.staying"; } }

  /// <summary>
  /// Last-saved label; no date is inserted by this code.
  /// </summary>
  public static string uiIdentityConflictLastSaved { get { return Localization.Instance.Localize("ui.identityConflict.lastSaved"); } }
  public static string uiIdentityConflictLastSavedKey { get { return "ui.identityConflict.lastSaved"; } }

  /// <summary>
  /// Boost purchase title and description are separate keys.
  /// </summary>
  public static string uiBuyBoostTitle { get { return Localization.Instance.Localize("ui.buy.boost.title"); } }
  public static string uiBuyBoostTitleKey { get { return "ui.buy.boost.title"; } }

  public static string uiBuyBoostDescription { get { return Localization.Instance.Localize("ui.buy.boost.description"); } }
  public static string uiBuyBoostDescriptionKey { get { return "ui.buy.boost.description"; } }

  /// <summary>
  /// Not-enough text for boosts; the key segment "notenough" is lower case.
  /// </summary>
  public static string uiBoostNotenough { get { return Localization.Instance.Localize("ui.boost.notenough"); } }
  public static string uiBoostNotenoughKey { get { return "ui.boost.notenough"; } }

  /// <summary>
  /// Claim button for a boost.
  /// </summary>
  public static string uiBoostClaimbutton { get { return Localization.Instance.Localize("ui.boost.claimbutton"); } }
  public static string uiBoostClaimbuttonKey { get { return "ui.boost.claimbutton"; } }

  /// <summary>
  /// The factory popup has separate rebuild and upgrade titles; the caller picks one.
  /// </summary>
  public static string uiFactorypopupRebuildTitle { get { return Localization.Instance.Localize("ui.factorypopup.rebuild.title"); } }
  public static string uiFactorypopupRebuildTitleKey { get { return "ui.factorypopup.rebuild.title"; } }

  /// <summary>
  /// Upgrade title for the factory popup.
  /// </summary>
  public static string uiFactorypopupUpgradeTitle { get { return Localization.Instance.Localize("ui.factorypopup.upgrade.title"); } }
  public static string uiFactorypopupUpgradeTitleKey { get { return "ui.factorypopup.upgrade.title"; } }

  /// <summary>
  /// Not-enough text for the factory popup; it is independent of the boost and rescard not-enough
  /// keys.
  /// </summary>
  public static string uiFactorypopupNotenough { get { return Localization.Instance.Localize("ui.factorypopup.notenough"); } }
  public static string uiFactorypopupNotenoughKey { get { return "ui.factorypopup.notenough"; } }

  /// <summary>
  /// Rebuild button; there is no separate upgrade button key.
  /// </summary>
  public static string uiFactorypopupRebuildButton { get { return Localization.Instance.Localize("ui.factorypopup.rebuild.button"); } }
  public static string uiFactorypopupRebuildButtonKey { get { return "ui.factorypopup.rebuild.button"; } }

  /// <summary>
  /// Factory popup description.
  /// </summary>
  public static string uiFactorypopupDescription { get { return Localization.Instance.Localize("ui.factorypopup.description"); } }
  public static string uiFactorypopupDescriptionKey { get { return "ui.factorypopup.description"; } }

  /// <summary>
  /// Shop button and shop title are separate keys.
  /// </summary>
  public static string uiShopButton { get { return Localization.Instance.Localize("ui.shop.button"); } }
  public static string uiShopButtonKey { get { return "ui.shop.button"; } }

  public static string uiShopTitle { get { return Localization.Instance.Localize("ui.shop.title"); } }
  public static string uiShopTitleKey { get { return "ui.shop.title"; } }

  /// <summary>
  /// Badge texts for offers: most popular, and best deal below.
  /// </summary>
  public static string uiShopMostPopular { get { return Localization.Instance.Localize("ui.shop.mostPopular"); } }
  public static string uiShopMostPopularKey { get { return "ui.shop.mostPopular"; } }

  /// <summary>
  /// Best-deal badge text.
  /// </summary>
  public static string uiShopBestDeal { get { return Localization.Instance.Localize("ui.shop.bestDeal"); } }
  public static string uiShopBestDealKey { get { return "ui.shop.bestDeal"; } }

  /// <summary>
  /// The placeholder is "{amount}". Trace: a template such as "+{amount} free" with "10" gives "+10
  /// free".
  /// </summary>
  public static string UiShopPlusFreeWithAmount(string amount)
  {
    var key = "ui.shop.plusFree";
    var dict = new Dictionary<string, string>();
    dict.Add("amount", amount);
    return GetContent(key, dict);
  }
  /// <summary>
  /// No-connection text in the shop; the retry label below is separate.
  /// </summary>
  public static string uiShopNoConnection { get { return Localization.Instance.Localize("ui.shop.noConnection"); } }
  public static string uiShopNoConnectionKey { get { return "ui.shop.noConnection"; } }

  /// <summary>
  /// Retry button label in the shop.
  /// </summary>
  public static string uiShopRetry { get { return Localization.Instance.Localize("ui.shop.retry"); } }
  public static string uiShopRetryKey { get { return "ui.shop.retry"; } }

  /// <summary>
  /// Fills "{value}" in the score objective text under the core.game prefix, which is separate from
  /// the ui.ingame texts.
  /// </summary>
  public static string CoreGameObjectiveScoreWithValue(string value)
  {
    var key = "core.game.objective.score";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Two placeholders, each replaced in its own pass in GetContent. Trace: a template such as
  /// "Collect {amount} {value}" with "3" and "red" builds amount=3, value=red. One pass gives
  /// "Collect 3 {value}" and the other gives "Collect 3 red". The value argument is inserted
  /// verbatim, not localized.
  /// </summary>
  public static string CoreGameObjectiveCollectColorWithAmountValue(string amount, string value)
  {
    var key = "core.game.objective.collect.color";
    var dict = new Dictionary<string, string>();
    dict.Add("amount", amount);
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Plural twin with the same two placeholders and a different key. Nothing here inspects amount
  /// to choose between the singular and plural forms.
  /// </summary>
  public static string CoreGameObjectiveCollectColorPluralWithAmountValue(string amount, string value)
  {
    var key = "core.game.objective.collect.color.plural";
    var dict = new Dictionary<string, string>();
    dict.Add("amount", amount);
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Collect-modifier objective; it uses the same amount and value pair as the colour objective.
  /// </summary>
  public static string CoreGameObjectiveCollectModifierWithAmountValue(string amount, string value)
  {
    var key = "core.game.objective.collect.modifier";
    var dict = new Dictionary<string, string>();
    dict.Add("amount", amount);
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Open-modifier objective; only the verb segment of the key differs from the collect form.
  /// </summary>
  public static string CoreGameObjectiveOpenModifierWithAmountValue(string amount, string value)
  {
    var key = "core.game.objective.open.modifier";
    var dict = new Dictionary<string, string>();
    dict.Add("amount", amount);
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Collect-type objective; both arguments are inserted as given.
  /// </summary>
  public static string CoreGameObjectiveCollectTypeWithAmountValue(string amount, string value)
  {
    var key = "core.game.objective.collect.type";
    var dict = new Dictionary<string, string>();
    dict.Add("amount", amount);
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// The key segment is "dont" without an apostrophe, so the literal must be copied exactly.
  /// </summary>
  public static string CoreGameObjectiveDontCollectModifierWithAmountValue(string amount, string value)
  {
    var key = "core.game.objective.dont.collect.modifier";
    var dict = new Dictionary<string, string>();
    dict.Add("amount", amount);
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Collect-brush objective; it takes the same two placeholders.
  /// </summary>
  public static string CoreGameObjectiveCollectBrushWithAmountValue(string amount, string value)
  {
    var key = "core.game.objective.collect.brush";
    var dict = new Dictionary<string, string>();
    dict.Add("amount", amount);
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Brush names; only mover and cloner keys exist here.
  /// </summary>
  public static string coreGameBrushMover { get { return Localization.Instance.Localize("core.game.brush.mover"); } }
  public static string coreGameBrushMoverKey { get { return "core.game.brush.mover"; } }

  /// <summary>
  /// Cloner brush name.
  /// </summary>
  public static string coreGameBrushCloner { get { return Localization.Instance.Localize("core.game.brush.cloner"); } }
  public static string coreGameBrushClonerKey { get { return "core.game.brush.cloner"; } }

  /// <summary>
  /// Colour names under core.game.color, which is a separate family from the ui.jellybees names.
  /// </summary>
  public static string coreGameColorBlue { get { return Localization.Instance.Localize("core.game.color.blue"); } }
  public static string coreGameColorBlueKey { get { return "core.game.color.blue"; } }

  /// <summary>
  /// Red colour name.
  /// </summary>
  public static string coreGameColorRed { get { return Localization.Instance.Localize("core.game.color.red"); } }
  public static string coreGameColorRedKey { get { return "core.game.color.red"; } }

  /// <summary>
  /// Green colour name.
  /// </summary>
  public static string coreGameColorGreen { get { return Localization.Instance.Localize("core.game.color.green"); } }
  public static string coreGameColorGreenKey { get { return "core.game.color.green"; } }

  /// <summary>
  /// Yellow colour name.
  /// </summary>
  public static string coreGameColorYellow { get { return Localization.Instance.Localize("core.game.color.yellow"); } }
  public static string coreGameColorYellowKey { get { return "core.game.color.yellow"; } }

  /// <summary>
  /// Magenta colour name; its ui.jellybees counterpart key uses "pink".
  /// </summary>
  public static string coreGameColorMagenta { get { return Localization.Instance.Localize("core.game.color.magenta"); } }
  public static string coreGameColorMagentaKey { get { return "core.game.color.magenta"; } }

  /// <summary>
  /// Plain jelly type; it has no plural key.
  /// </summary>
  public static string coreGameTypeJelly { get { return Localization.Instance.Localize("core.game.type.jelly"); } }
  public static string coreGameTypeJellyKey { get { return "core.game.type.jelly"; } }

  /// <summary>
  /// Most blocker and object types have a singular key and a ".plural" key. The plural getter only
  /// appends that segment, and no code here uses a count to choose.
  /// </summary>
  public static string coreGameTypeBlockerSlime { get { return Localization.Instance.Localize("core.game.type.blocker.slime"); } }
  public static string coreGameTypeBlockerSlimeKey { get { return "core.game.type.blocker.slime"; } }

  public static string coreGameTypeBlockerSlimePlural { get { return Localization.Instance.Localize("core.game.type.blocker.slime.plural"); } }
  public static string coreGameTypeBlockerSlimePluralKey { get { return "core.game.type.blocker.slime.plural"; } }

  /// <summary>
  /// Small blocker; the plural key follows below.
  /// </summary>
  public static string coreGameTypeBlockerSmall { get { return Localization.Instance.Localize("core.game.type.blocker.small"); } }
  public static string coreGameTypeBlockerSmallKey { get { return "core.game.type.blocker.small"; } }

  public static string coreGameTypeBlockerSmallPlural { get { return Localization.Instance.Localize("core.game.type.blocker.small.plural"); } }
  public static string coreGameTypeBlockerSmallPluralKey { get { return "core.game.type.blocker.small.plural"; } }

  /// <summary>
  /// Bad blocker; its key is separate from the badJelly type further down.
  /// </summary>
  public static string coreGameTypeBlockerBad { get { return Localization.Instance.Localize("core.game.type.blocker.bad"); } }
  public static string coreGameTypeBlockerBadKey { get { return "core.game.type.blocker.bad"; } }

  public static string coreGameTypeBlockerBadPlural { get { return Localization.Instance.Localize("core.game.type.blocker.bad.plural"); } }
  public static string coreGameTypeBlockerBadPluralKey { get { return "core.game.type.blocker.bad.plural"; } }

  /// <summary>
  /// Medium blocker.
  /// </summary>
  public static string coreGameTypeBlockerMedium { get { return Localization.Instance.Localize("core.game.type.blocker.medium"); } }
  public static string coreGameTypeBlockerMediumKey { get { return "core.game.type.blocker.medium"; } }

  public static string coreGameTypeBlockerMediumPlural { get { return Localization.Instance.Localize("core.game.type.blocker.medium.plural"); } }
  public static string coreGameTypeBlockerMediumPluralKey { get { return "core.game.type.blocker.medium.plural"; } }

  /// <summary>
  /// Hard blocker.
  /// </summary>
  public static string coreGameTypeBlockerHard { get { return Localization.Instance.Localize("core.game.type.blocker.hard"); } }
  public static string coreGameTypeBlockerHardKey { get { return "core.game.type.blocker.hard"; } }

  public static string coreGameTypeBlockerHardPlural { get { return Localization.Instance.Localize("core.game.type.blocker.hard.plural"); } }
  public static string coreGameTypeBlockerHardPluralKey { get { return "core.game.type.blocker.hard.plural"; } }

  /// <summary>
  /// Indestructible blocker, with a plural key below.
  /// </summary>
  public static string coreGameTypeBlockerIndestructible { get { return Localization.Instance.Localize("core.game.type.blocker.indestructible"); } }
  public static string coreGameTypeBlockerIndestructibleKey { get { return "core.game.type.blocker.indestructible"; } }

  public static string coreGameTypeBlockerIndestructiblePlural { get { return Localization.Instance.Localize("core.game.type.blocker.indestructible.plural"); } }
  public static string coreGameTypeBlockerIndestructiblePluralKey { get { return "core.game.type.blocker.indestructible.plural"; } }

  /// <summary>
  /// Custom blocker has no ".plural" key, so a count-based caller has only this text.
  /// </summary>
  public static string coreGameTypeBlockerCustom { get { return Localization.Instance.Localize("core.game.type.blocker.custom"); } }
  public static string coreGameTypeBlockerCustomKey { get { return "core.game.type.blocker.custom"; } }

  /// <summary>
  /// Boulder, with a plural key.
  /// </summary>
  public static string coreGameTypeBoulder { get { return Localization.Instance.Localize("core.game.type.boulder"); } }
  public static string coreGameTypeBoulderKey { get { return "core.game.type.boulder"; } }

  public static string coreGameTypeBoulderPlural { get { return Localization.Instance.Localize("core.game.type.boulder.plural"); } }
  public static string coreGameTypeBoulderPluralKey { get { return "core.game.type.boulder.plural"; } }

  /// <summary>
  /// Crate, with a plural key.
  /// </summary>
  public static string coreGameTypeCrate { get { return Localization.Instance.Localize("core.game.type.crate"); } }
  public static string coreGameTypeCrateKey { get { return "core.game.type.crate"; } }

  public static string coreGameTypeCratePlural { get { return Localization.Instance.Localize("core.game.type.crate.plural"); } }
  public static string coreGameTypeCratePluralKey { get { return "core.game.type.crate.plural"; } }

  /// <summary>
  /// Barrel, with a plural key.
  /// </summary>
  public static string coreGameTypeBarrel { get { return Localization.Instance.Localize("core.game.type.barrel"); } }
  public static string coreGameTypeBarrelKey { get { return "core.game.type.barrel"; } }

  public static string coreGameTypeBarrelPlural { get { return Localization.Instance.Localize("core.game.type.barrel.plural"); } }
  public static string coreGameTypeBarrelPluralKey { get { return "core.game.type.barrel.plural"; } }

  /// <summary>
  /// Water has no plural key either.
  /// </summary>
  public static string coreGameTypeWater { get { return Localization.Instance.Localize("core.game.type.water"); } }
  public static string coreGameTypeWaterKey { get { return "core.game.type.water"; } }

  /// <summary>
  /// "nonDestroyable.fixed" and "nonDestroyable" are different keys. The "fixed" segment sits
  /// between the base and ".plural", so each of the four entries needs its own literal.
  /// </summary>
  public static string coreGameModifierNonDestroyableFixed { get { return Localization.Instance.Localize("core.game.modifier.nonDestroyable.fixed"); } }
  public static string coreGameModifierNonDestroyableFixedKey { get { return "core.game.modifier.nonDestroyable.fixed"; } }

  public static string coreGameModifierNonDestroyableFixedPlural { get { return Localization.Instance.Localize("core.game.modifier.nonDestroyable.fixed.plural"); } }
  public static string coreGameModifierNonDestroyableFixedPluralKey { get { return "core.game.modifier.nonDestroyable.fixed.plural"; } }

  /// <summary>
  /// Base nonDestroyable modifier, without the fixed segment.
  /// </summary>
  public static string coreGameModifierNonDestroyable { get { return Localization.Instance.Localize("core.game.modifier.nonDestroyable"); } }
  public static string coreGameModifierNonDestroyableKey { get { return "core.game.modifier.nonDestroyable"; } }

  public static string coreGameModifierNonDestroyablePlural { get { return Localization.Instance.Localize("core.game.modifier.nonDestroyable.plural"); } }
  public static string coreGameModifierNonDestroyablePluralKey { get { return "core.game.modifier.nonDestroyable.plural"; } }

  /// <summary>
  /// Lock modifier, with a plural key below.
  /// </summary>
  public static string coreGameModifierLock { get { return Localization.Instance.Localize("core.game.modifier.lock"); } }
  public static string coreGameModifierLockKey { get { return "core.game.modifier.lock"; } }

  public static string coreGameModifierLockPlural { get { return Localization.Instance.Localize("core.game.modifier.lock.plural"); } }
  public static string coreGameModifierLockPluralKey { get { return "core.game.modifier.lock.plural"; } }

  /// <summary>
  /// The badJelly type keeps its camel case in the key.
  /// </summary>
  public static string coreGameTypeBadJelly { get { return Localization.Instance.Localize("core.game.type.badJelly"); } }
  public static string coreGameTypeBadJellyKey { get { return "core.game.type.badJelly"; } }

  public static string coreGameTypeBadJellyPlural { get { return Localization.Instance.Localize("core.game.type.badJelly.plural"); } }
  public static string coreGameTypeBadJellyPluralKey { get { return "core.game.type.badJelly.plural"; } }

  /// <summary>
  /// Boost names: meteor, swap and grow.
  /// </summary>
  public static string coreGameBoostMeteor { get { return Localization.Instance.Localize("core.game.boost.meteor"); } }
  public static string coreGameBoostMeteorKey { get { return "core.game.boost.meteor"; } }

  /// <summary>
  /// Swap boost name.
  /// </summary>
  public static string coreGameBoostSwap { get { return Localization.Instance.Localize("core.game.boost.swap"); } }
  public static string coreGameBoostSwapKey { get { return "core.game.boost.swap"; } }

  /// <summary>
  /// Grow boost name.
  /// </summary>
  public static string coreGameBoostGrow { get { return Localization.Instance.Localize("core.game.boost.grow"); } }
  public static string coreGameBoostGrowKey { get { return "core.game.boost.grow"; } }

  /// <summary>
  /// Pause popup title, button and life-loss text are three keys.
  /// </summary>
  public static string uiPausePopupTitle { get { return Localization.Instance.Localize("ui.pause.popup.title"); } }
  public static string uiPausePopupTitleKey { get { return "ui.pause.popup.title"; } }

  public static string uiPausePopupButton { get { return Localization.Instance.Localize("ui.pause.popup.button"); } }
  public static string uiPausePopupButtonKey { get { return "ui.pause.popup.button"; } }

  /// <summary>
  /// The key segment "minus1life" is a fixed string with no count placeholder.
  /// </summary>
  public static string uiPausePopupMinus1life { get { return Localization.Instance.Localize("ui.pause.popup.minus1life"); } }
  public static string uiPausePopupMinus1lifeKey { get { return "ui.pause.popup.minus1life"; } }

  /// <summary>
  /// Fills "{value}" in the unlock-building text.
  /// </summary>
  public static string UiPopupUnlockBuildingAtWithValue(string value)
  {
    var key = "ui.popup.unlock.building.at";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Plain locked label for popups.
  /// </summary>
  public static string uiPopupLocked { get { return Localization.Instance.Localize("ui.popup.locked"); } }
  public static string uiPopupLockedKey { get { return "ui.popup.locked"; } }

  /// <summary>
  /// Fills "{value}" in the pregame level text.
  /// </summary>
  public static string UiPregameSceneLevelWithValue(string value)
  {
    var key = "ui.pregame.scene.level";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }

  /// <summary>
  /// Shares the "ui.pregame.scene.level" prefix with the method above but is its own plain entry
  /// with no placeholder.
  /// </summary>
  public static string uiPregameSceneLevelHeader { get { return Localization.Instance.Localize("ui.pregame.scene.level.header"); } }
  public static string uiPregameSceneLevelHeaderKey { get { return "ui.pregame.scene.level.header"; } }

  /// <summary>
  /// Rewards header for the pregame scene.
  /// </summary>
  public static string uiPregameSceneRewardsHeader { get { return Localization.Instance.Localize("ui.pregame.scene.rewards.header"); } }
  public static string uiPregameSceneRewardsHeaderKey { get { return "ui.pregame.scene.rewards.header"; } }

  /// <summary>
  /// Outcome badge texts are separate fixed keys.
  /// </summary>
  public static string uiOutcomebadgeYouWon { get { return Localization.Instance.Localize("ui.outcomebadge.you.won"); } }
  public static string uiOutcomebadgeYouWonKey { get { return "ui.outcomebadge.you.won"; } }

  /// <summary>
  /// Stage-complete badge text.
  /// </summary>
  public static string uiOutcomebadgeStageComplete { get { return Localization.Instance.Localize("ui.outcomebadge.stage.complete"); } }
  public static string uiOutcomebadgeStageCompleteKey { get { return "ui.outcomebadge.stage.complete"; } }

  /// <summary>
  /// Out-of-moves badge text.
  /// </summary>
  public static string uiOutcomebadgeOutofmoves { get { return Localization.Instance.Localize("ui.outcomebadge.outofmoves"); } }
  public static string uiOutcomebadgeOutofmovesKey { get { return "ui.outcomebadge.outofmoves"; } }

  /// <summary>
  /// The key carries no placeholder, so the text is fixed per language and any change to it is a
  /// translation edit, not a code edit.
  /// </summary>
  public static string uiOutcomebadgePlus5moves { get { return Localization.Instance.Localize("ui.outcomebadge.plus5moves"); } }
  public static string uiOutcomebadgePlus5movesKey { get { return "ui.outcomebadge.plus5moves"; } }

  /// <summary>
  /// Life-loss badge text.
  /// </summary>
  public static string uiOutcomebadgeMinus1life { get { return Localization.Instance.Localize("ui.outcomebadge.minus1life"); } }
  public static string uiOutcomebadgeMinus1lifeKey { get { return "ui.outcomebadge.minus1life"; } }

  /// <summary>
  /// Give-up badge text.
  /// </summary>
  public static string uiOutcomebadgeGiveup { get { return Localization.Instance.Localize("ui.outcomebadge.giveup"); } }
  public static string uiOutcomebadgeGiveupKey { get { return "ui.outcomebadge.giveup"; } }

  /// <summary>
  /// Bundle labels for jellybees and boosters.
  /// </summary>
  public static string uiBundleJellybee { get { return Localization.Instance.Localize("ui.bundle.jellybee"); } }
  public static string uiBundleJellybeeKey { get { return "ui.bundle.jellybee"; } }

  public static string uiBundleBoosters { get { return Localization.Instance.Localize("ui.bundle.boosters"); } }
  public static string uiBundleBoostersKey { get { return "ui.bundle.boosters"; } }

  /// <summary>
  /// The placeholder is "{percentage}", and the argument is a string, so the caller formats the
  /// number.
  /// </summary>
  public static string UiBundleDiscountWithPercentage(string percentage)
  {
    var key = "ui.bundle.discount";
    var dict = new Dictionary<string, string>();
    dict.Add("percentage", percentage);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Resource names under the bundle.resource prefix, without the ui segment.
  /// </summary>
  public static string bundleResourceHardCurrency { get { return Localization.Instance.Localize("bundle.resource.hardCurrency"); } }
  public static string bundleResourceHardCurrencyKey { get { return "bundle.resource.hardCurrency"; } }

  /// <summary>
  /// Unlimited-lives resource name.
  /// </summary>
  public static string bundleResourceUnlimitedLives { get { return Localization.Instance.Localize("bundle.resource.unlimitedLives"); } }
  public static string bundleResourceUnlimitedLivesKey { get { return "bundle.resource.unlimitedLives"; } }

  /// <summary>
  /// Soft-currency resource name.
  /// </summary>
  public static string bundleResourceSoftCurrency { get { return Localization.Instance.Localize("bundle.resource.softCurrency"); } }
  public static string bundleResourceSoftCurrencyKey { get { return "bundle.resource.softCurrency"; } }

  /// <summary>
  /// Boosts resource name.
  /// </summary>
  public static string bundleResourceBoosts { get { return Localization.Instance.Localize("bundle.resource.boosts"); } }
  public static string bundleResourceBoostsKey { get { return "bundle.resource.boosts"; } }

  /// <summary>
  /// Network error title. The body below takes a value.
  /// </summary>
  public static string uiPopupNetErrorTitle { get { return Localization.Instance.Localize("ui.popup.netError.title"); } }
  public static string uiPopupNetErrorTitleKey { get { return "ui.popup.netError.title"; } }

  /// <summary>
  /// Fills "{value}" in the network error text. The argument goes in as given.
  /// </summary>
  public static string UiPopupNetErrorTextWithValue(string value)
  {
    var key = "ui.popup.netError.text";
    var dict = new Dictionary<string, string>();
    dict.Add("value", value);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Metagame popup intro and outro are separate keys.
  /// </summary>
  public static string uiMetagamepopupIntro { get { return Localization.Instance.Localize("ui.metagamepopup.intro"); } }
  public static string uiMetagamepopupIntroKey { get { return "ui.metagamepopup.intro"; } }

  public static string uiMetagamepopupOutro { get { return Localization.Instance.Localize("ui.metagamepopup.outro"); } }
  public static string uiMetagamepopupOutroKey { get { return "ui.metagamepopup.outro"; } }

  /// <summary>
  /// Fog-soon text; the key segment "fog.soon" is two dot-separated parts.
  /// </summary>
  public static string uiMetagamepopupFogSoon { get { return Localization.Instance.Localize("ui.metagamepopup.fog.soon"); } }
  public static string uiMetagamepopupFogSoonKey { get { return "ui.metagamepopup.fog.soon"; } }

  /// <summary>
  /// New-offer text for the rescard.
  /// </summary>
  public static string uiRescardNewoffer { get { return Localization.Instance.Localize("ui.rescard.newoffer"); } }
  public static string uiRescardNewofferKey { get { return "ui.rescard.newoffer"; } }

  /// <summary>
  /// Not-enough text for the rescard.
  /// </summary>
  public static string uiRescardNotenough { get { return Localization.Instance.Localize("ui.rescard.notenough"); } }
  public static string uiRescardNotenoughKey { get { return "ui.rescard.notenough"; } }

  /// <summary>
  /// Metagame tutorial texts for the rescard, the factory and levels.
  /// </summary>
  public static string uiMetagameTutorialRescard { get { return Localization.Instance.Localize("ui.metagame.tutorial.rescard"); } }
  public static string uiMetagameTutorialRescardKey { get { return "ui.metagame.tutorial.rescard"; } }

  public static string uiMetagameTutorialFactory { get { return Localization.Instance.Localize("ui.metagame.tutorial.factory"); } }
  public static string uiMetagameTutorialFactoryKey { get { return "ui.metagame.tutorial.factory"; } }

  /// <summary>
  /// Incomplete variant of the factory tutorial text.
  /// </summary>
  public static string uiMetagameTutorialFactoryIncomplete { get { return Localization.Instance.Localize("ui.metagame.tutorial.factory.incomplete"); } }
  public static string uiMetagameTutorialFactoryIncompleteKey { get { return "ui.metagame.tutorial.factory.incomplete"; } }

  public static string uiMetagameTutorialLevel { get { return Localization.Instance.Localize("ui.metagame.tutorial.level"); } }
  public static string uiMetagameTutorialLevelKey { get { return "ui.metagame.tutorial.level"; } }

  /// <summary>
  /// The key segment is "midcurrency", all lower case.
  /// </summary>
  public static string uiMetagameTutorialLevelMidcurrency { get { return Localization.Instance.Localize("ui.metagame.tutorial.level.midcurrency"); } }
  public static string uiMetagameTutorialLevelMidcurrencyKey { get { return "ui.metagame.tutorial.level.midcurrency"; } }

  /// <summary>
  /// Only two world-name pairs exist here, w1 and w2. Another world needs a new pair.
  /// </summary>
  public static string worldsW1 { get { return Localization.Instance.Localize("worlds.w1"); } }
  public static string worldsW1Key { get { return "worlds.w1"; } }

  public static string worldsW2 { get { return Localization.Instance.Localize("worlds.w2"); } }
  public static string worldsW2Key { get { return "worlds.w2"; } }

  /// <summary>
  /// Downloading text for the world hub.
  /// </summary>
  public static string uiWorldhubDownloading { get { return Localization.Instance.Localize("ui.worldhub.downloading"); } }
  public static string uiWorldhubDownloadingKey { get { return "ui.worldhub.downloading"; } }

  /// <summary>
  /// More-soon text for the world hub.
  /// </summary>
  public static string uiWorldhubMoreSoon { get { return Localization.Instance.Localize("ui.worldhub.more.soon"); } }
  public static string uiWorldhubMoreSoonKey { get { return "ui.worldhub.more.soon"; } }

  /// <summary>
  /// Loading bar label.
  /// </summary>
  public static string uiLoadingLoadingbar { get { return Localization.Instance.Localize("ui.loading.loadingbar"); } }
  public static string uiLoadingLoadingbarKey { get { return "ui.loading.loadingbar"; } }

  /// <summary>
  /// Generic error text; its key segment "somethingWrong" is camel case.
  /// </summary>
  public static string uiExceptionSomethingWrong { get { return Localization.Instance.Localize("ui.exception.somethingWrong"); } }
  public static string uiExceptionSomethingWrongKey { get { return "ui.exception.somethingWrong"; } }

  /// <summary>
  /// Start label on the initial UI.
  /// </summary>
  public static string uiInitialuiStart { get { return Localization.Instance.Localize("ui.initialui.start"); } }
  public static string uiInitialuiStartKey { get { return "ui.initialui.start"; } }

  /// <summary>
  /// Each in-game tutorial key has the form tutorial.ingame.&lt;tutorial&gt;.stepN.description, and
  /// each step has its own getter pair. There is no step-indexed method, so code that builds step
  /// keys at run time must use GetContent with the assembled key.
  /// </summary>
  public static string tutorialIngameBarreltutorialStep1Description { get { return Localization.Instance.Localize("tutorial.ingame.barreltutorial.step1.description"); } }
  public static string tutorialIngameBarreltutorialStep1DescriptionKey { get { return "tutorial.ingame.barreltutorial.step1.description"; } }

  /// <summary>
  /// "fingerleavev1" here and "tutorialfingerleavev1" further down are different keys with their
  /// own texts.
  /// </summary>
  public static string tutorialIngameFingerleavev1Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.fingerleavev1.step1.description"); } }
  public static string tutorialIngameFingerleavev1Step1DescriptionKey { get { return "tutorial.ingame.fingerleavev1.step1.description"; } }

  public static string tutorialIngameFingerleavev1Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.fingerleavev1.step2.description"); } }
  public static string tutorialIngameFingerleavev1Step2DescriptionKey { get { return "tutorial.ingame.fingerleavev1.step2.description"; } }

  /// <summary>
  /// The barrel tutorial has a separate "tutorialbarrelv2" key besides "barreltutorial" above.
  /// </summary>
  public static string tutorialIngameTutorialbarrelv2Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbarrelv2.step1.description"); } }
  public static string tutorialIngameTutorialbarrelv2Step1DescriptionKey { get { return "tutorial.ingame.tutorialbarrelv2.step1.description"; } }

  /// <summary>
  /// The key segment "tutorialbasicstuck3match" contains a digit and is all lower case.
  /// </summary>
  public static string tutorialIngameTutorialbasicstuck3matchStep1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicstuck3match.step1.description"); } }
  public static string tutorialIngameTutorialbasicstuck3matchStep1DescriptionKey { get { return "tutorial.ingame.tutorialbasicstuck3match.step1.description"; } }

  public static string tutorialIngameTutorialbasicstuckpopStep1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicstuckpop.step1.description"); } }
  public static string tutorialIngameTutorialbasicstuckpopStep1DescriptionKey { get { return "tutorial.ingame.tutorialbasicstuckpop.step1.description"; } }

  /// <summary>
  /// The basicv3 tutorial has steps 1 to 6, each as its own pair.
  /// </summary>
  public static string tutorialIngameTutorialbasicv3Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv3.step1.description"); } }
  public static string tutorialIngameTutorialbasicv3Step1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv3.step1.description"; } }

  public static string tutorialIngameTutorialbasicv3Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv3.step2.description"); } }
  public static string tutorialIngameTutorialbasicv3Step2DescriptionKey { get { return "tutorial.ingame.tutorialbasicv3.step2.description"; } }

  public static string tutorialIngameTutorialbasicv3Step3Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv3.step3.description"); } }
  public static string tutorialIngameTutorialbasicv3Step3DescriptionKey { get { return "tutorial.ingame.tutorialbasicv3.step3.description"; } }

  public static string tutorialIngameTutorialbasicv3Step4Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv3.step4.description"); } }
  public static string tutorialIngameTutorialbasicv3Step4DescriptionKey { get { return "tutorial.ingame.tutorialbasicv3.step4.description"; } }

  public static string tutorialIngameTutorialbasicv3Step5Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv3.step5.description"); } }
  public static string tutorialIngameTutorialbasicv3Step5DescriptionKey { get { return "tutorial.ingame.tutorialbasicv3.step5.description"; } }

  public static string tutorialIngameTutorialbasicv3Step6Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv3.step6.description"); } }
  public static string tutorialIngameTutorialbasicv3Step6DescriptionKey { get { return "tutorial.ingame.tutorialbasicv3.step6.description"; } }

  /// <summary>
  /// basicv4 has a single step; its successors v41 to v44 are separate key groups.
  /// </summary>
  public static string tutorialIngameTutorialbasicv4Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv4.step1.description"); } }
  public static string tutorialIngameTutorialbasicv4Step1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv4.step1.description"; } }

  /// <summary>
  /// v41 has steps 1 to 6.
  /// </summary>
  public static string tutorialIngameTutorialbasicv41Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv41.step1.description"); } }
  public static string tutorialIngameTutorialbasicv41Step1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv41.step1.description"; } }

  public static string tutorialIngameTutorialbasicv41Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv41.step2.description"); } }
  public static string tutorialIngameTutorialbasicv41Step2DescriptionKey { get { return "tutorial.ingame.tutorialbasicv41.step2.description"; } }

  public static string tutorialIngameTutorialbasicv41Step3Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv41.step3.description"); } }
  public static string tutorialIngameTutorialbasicv41Step3DescriptionKey { get { return "tutorial.ingame.tutorialbasicv41.step3.description"; } }

  public static string tutorialIngameTutorialbasicv41Step4Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv41.step4.description"); } }
  public static string tutorialIngameTutorialbasicv41Step4DescriptionKey { get { return "tutorial.ingame.tutorialbasicv41.step4.description"; } }

  public static string tutorialIngameTutorialbasicv41Step5Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv41.step5.description"); } }
  public static string tutorialIngameTutorialbasicv41Step5DescriptionKey { get { return "tutorial.ingame.tutorialbasicv41.step5.description"; } }

  public static string tutorialIngameTutorialbasicv41Step6Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv41.step6.description"); } }
  public static string tutorialIngameTutorialbasicv41Step6DescriptionKey { get { return "tutorial.ingame.tutorialbasicv41.step6.description"; } }

  /// <summary>
  /// v42 has steps 1 and 2.
  /// </summary>
  public static string tutorialIngameTutorialbasicv42Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv42.step1.description"); } }
  public static string tutorialIngameTutorialbasicv42Step1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv42.step1.description"; } }

  public static string tutorialIngameTutorialbasicv42Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv42.step2.description"); } }
  public static string tutorialIngameTutorialbasicv42Step2DescriptionKey { get { return "tutorial.ingame.tutorialbasicv42.step2.description"; } }

  /// <summary>
  /// v43 has steps 1 and 2.
  /// </summary>
  public static string tutorialIngameTutorialbasicv43Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv43.step1.description"); } }
  public static string tutorialIngameTutorialbasicv43Step1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv43.step1.description"; } }

  public static string tutorialIngameTutorialbasicv43Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv43.step2.description"); } }
  public static string tutorialIngameTutorialbasicv43Step2DescriptionKey { get { return "tutorial.ingame.tutorialbasicv43.step2.description"; } }

  /// <summary>
  /// v44 has steps 1 to 6.
  /// </summary>
  public static string tutorialIngameTutorialbasicv44Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv44.step1.description"); } }
  public static string tutorialIngameTutorialbasicv44Step1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv44.step1.description"; } }

  public static string tutorialIngameTutorialbasicv44Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv44.step2.description"); } }
  public static string tutorialIngameTutorialbasicv44Step2DescriptionKey { get { return "tutorial.ingame.tutorialbasicv44.step2.description"; } }

  public static string tutorialIngameTutorialbasicv44Step3Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv44.step3.description"); } }
  public static string tutorialIngameTutorialbasicv44Step3DescriptionKey { get { return "tutorial.ingame.tutorialbasicv44.step3.description"; } }

  public static string tutorialIngameTutorialbasicv44Step4Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv44.step4.description"); } }
  public static string tutorialIngameTutorialbasicv44Step4DescriptionKey { get { return "tutorial.ingame.tutorialbasicv44.step4.description"; } }

  public static string tutorialIngameTutorialbasicv44Step5Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv44.step5.description"); } }
  public static string tutorialIngameTutorialbasicv44Step5DescriptionKey { get { return "tutorial.ingame.tutorialbasicv44.step5.description"; } }

  public static string tutorialIngameTutorialbasicv44Step6Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv44.step6.description"); } }
  public static string tutorialIngameTutorialbasicv44Step6DescriptionKey { get { return "tutorial.ingame.tutorialbasicv44.step6.description"; } }

  /// <summary>
  /// The key contains "v5-5steps" with a hyphen, which the getter name drops. The literal is the
  /// only exact form.
  /// </summary>
  public static string tutorialIngameTutorialbasicv55stepsStep1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5-5steps.step1.description"); } }
  public static string tutorialIngameTutorialbasicv55stepsStep1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5-5steps.step1.description"; } }

  public static string tutorialIngameTutorialbasicv55stepsStep2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5-5steps.step2.description"); } }
  public static string tutorialIngameTutorialbasicv55stepsStep2DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5-5steps.step2.description"; } }

  public static string tutorialIngameTutorialbasicv55stepsStep3Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5-5steps.step3.description"); } }
  public static string tutorialIngameTutorialbasicv55stepsStep3DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5-5steps.step3.description"; } }

  public static string tutorialIngameTutorialbasicv55stepsStep4Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5-5steps.step4.description"); } }
  public static string tutorialIngameTutorialbasicv55stepsStep4DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5-5steps.step4.description"; } }

  public static string tutorialIngameTutorialbasicv55stepsStep5Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5-5steps.step5.description"); } }
  public static string tutorialIngameTutorialbasicv55stepsStep5DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5-5steps.step5.description"; } }

  /// <summary>
  /// The plain v5 key group is separate from v5-5steps and has steps 1 to 6.
  /// </summary>
  public static string tutorialIngameTutorialbasicv5Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5.step1.description"); } }
  public static string tutorialIngameTutorialbasicv5Step1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5.step1.description"; } }

  public static string tutorialIngameTutorialbasicv5Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5.step2.description"); } }
  public static string tutorialIngameTutorialbasicv5Step2DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5.step2.description"; } }

  public static string tutorialIngameTutorialbasicv5Step3Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5.step3.description"); } }
  public static string tutorialIngameTutorialbasicv5Step3DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5.step3.description"; } }

  public static string tutorialIngameTutorialbasicv5Step4Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5.step4.description"); } }
  public static string tutorialIngameTutorialbasicv5Step4DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5.step4.description"; } }

  public static string tutorialIngameTutorialbasicv5Step5Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5.step5.description"); } }
  public static string tutorialIngameTutorialbasicv5Step5DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5.step5.description"; } }

  public static string tutorialIngameTutorialbasicv5Step6Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv5.step6.description"); } }
  public static string tutorialIngameTutorialbasicv5Step6DescriptionKey { get { return "tutorial.ingame.tutorialbasicv5.step6.description"; } }

  /// <summary>
  /// v6 has steps 1 to 5.
  /// </summary>
  public static string tutorialIngameTutorialbasicv6Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv6.step1.description"); } }
  public static string tutorialIngameTutorialbasicv6Step1DescriptionKey { get { return "tutorial.ingame.tutorialbasicv6.step1.description"; } }

  public static string tutorialIngameTutorialbasicv6Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv6.step2.description"); } }
  public static string tutorialIngameTutorialbasicv6Step2DescriptionKey { get { return "tutorial.ingame.tutorialbasicv6.step2.description"; } }

  public static string tutorialIngameTutorialbasicv6Step3Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv6.step3.description"); } }
  public static string tutorialIngameTutorialbasicv6Step3DescriptionKey { get { return "tutorial.ingame.tutorialbasicv6.step3.description"; } }

  public static string tutorialIngameTutorialbasicv6Step4Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv6.step4.description"); } }
  public static string tutorialIngameTutorialbasicv6Step4DescriptionKey { get { return "tutorial.ingame.tutorialbasicv6.step4.description"; } }

  public static string tutorialIngameTutorialbasicv6Step5Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbasicv6.step5.description"); } }
  public static string tutorialIngameTutorialbasicv6Step5DescriptionKey { get { return "tutorial.ingame.tutorialbasicv6.step5.description"; } }

  /// <summary>
  /// bushv3 has steps 1 and 2.
  /// </summary>
  public static string tutorialIngameTutorialbushv3Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbushv3.step1.description"); } }
  public static string tutorialIngameTutorialbushv3Step1DescriptionKey { get { return "tutorial.ingame.tutorialbushv3.step1.description"; } }

  public static string tutorialIngameTutorialbushv3Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialbushv3.step2.description"); } }
  public static string tutorialIngameTutorialbushv3Step2DescriptionKey { get { return "tutorial.ingame.tutorialbushv3.step2.description"; } }

  /// <summary>
  /// "tutorialdirt" has one step, while "tutorialdirtv2" below has four.
  /// </summary>
  public static string tutorialIngameTutorialdirtStep1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialdirt.step1.description"); } }
  public static string tutorialIngameTutorialdirtStep1DescriptionKey { get { return "tutorial.ingame.tutorialdirt.step1.description"; } }

  public static string tutorialIngameTutorialdirtv2Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialdirtv2.step1.description"); } }
  public static string tutorialIngameTutorialdirtv2Step1DescriptionKey { get { return "tutorial.ingame.tutorialdirtv2.step1.description"; } }

  public static string tutorialIngameTutorialdirtv2Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialdirtv2.step2.description"); } }
  public static string tutorialIngameTutorialdirtv2Step2DescriptionKey { get { return "tutorial.ingame.tutorialdirtv2.step2.description"; } }

  public static string tutorialIngameTutorialdirtv2Step3Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialdirtv2.step3.description"); } }
  public static string tutorialIngameTutorialdirtv2Step3DescriptionKey { get { return "tutorial.ingame.tutorialdirtv2.step3.description"; } }

  public static string tutorialIngameTutorialdirtv2Step4Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialdirtv2.step4.description"); } }
  public static string tutorialIngameTutorialdirtv2Step4DescriptionKey { get { return "tutorial.ingame.tutorialdirtv2.step4.description"; } }

  /// <summary>
  /// This is the "tutorialfingerleavev1" group, distinct from the "fingerleavev1" group near the
  /// top of the series.
  /// </summary>
  public static string tutorialIngameTutorialfingerleavev1Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialfingerleavev1.step1.description"); } }
  public static string tutorialIngameTutorialfingerleavev1Step1DescriptionKey { get { return "tutorial.ingame.tutorialfingerleavev1.step1.description"; } }

  public static string tutorialIngameTutorialfingerleavev1Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialfingerleavev1.step2.description"); } }
  public static string tutorialIngameTutorialfingerleavev1Step2DescriptionKey { get { return "tutorial.ingame.tutorialfingerleavev1.step2.description"; } }

  /// <summary>
  /// fingerleavev2 has steps 1 and 2.
  /// </summary>
  public static string tutorialIngameTutorialfingerleavev2Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialfingerleavev2.step1.description"); } }
  public static string tutorialIngameTutorialfingerleavev2Step1DescriptionKey { get { return "tutorial.ingame.tutorialfingerleavev2.step1.description"; } }

  public static string tutorialIngameTutorialfingerleavev2Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialfingerleavev2.step2.description"); } }
  public static string tutorialIngameTutorialfingerleavev2Step2DescriptionKey { get { return "tutorial.ingame.tutorialfingerleavev2.step2.description"; } }

  /// <summary>
  /// fingerleavev3 has steps 1 and 2.
  /// </summary>
  public static string tutorialIngameTutorialfingerleavev3Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialfingerleavev3.step1.description"); } }
  public static string tutorialIngameTutorialfingerleavev3Step1DescriptionKey { get { return "tutorial.ingame.tutorialfingerleavev3.step1.description"; } }

  public static string tutorialIngameTutorialfingerleavev3Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialfingerleavev3.step2.description"); } }
  public static string tutorialIngameTutorialfingerleavev3Step2DescriptionKey { get { return "tutorial.ingame.tutorialfingerleavev3.step2.description"; } }

  /// <summary>
  /// The "master" variants are keys of their own, not aliases of the basic ones.
  /// </summary>
  public static string tutorialIngameTutorialmasterbasicv6Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialmasterbasicv6.step1.description"); } }
  public static string tutorialIngameTutorialmasterbasicv6Step1DescriptionKey { get { return "tutorial.ingame.tutorialmasterbasicv6.step1.description"; } }

  public static string tutorialIngameTutorialmasterbasicv6Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialmasterbasicv6.step2.description"); } }
  public static string tutorialIngameTutorialmasterbasicv6Step2DescriptionKey { get { return "tutorial.ingame.tutorialmasterbasicv6.step2.description"; } }

  /// <summary>
  /// The master fingerleave group has steps 1 and 2.
  /// </summary>
  public static string tutorialIngameTutorialmasterfingerleavev1Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialmasterfingerleavev1.step1.description"); } }
  public static string tutorialIngameTutorialmasterfingerleavev1Step1DescriptionKey { get { return "tutorial.ingame.tutorialmasterfingerleavev1.step1.description"; } }

  public static string tutorialIngameTutorialmasterfingerleavev1Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialmasterfingerleavev1.step2.description"); } }
  public static string tutorialIngameTutorialmasterfingerleavev1Step2DescriptionKey { get { return "tutorial.ingame.tutorialmasterfingerleavev1.step2.description"; } }

  /// <summary>
  /// The moves tutorial has a single step.
  /// </summary>
  public static string tutorialIngameTutorialmovesStep1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialmoves.step1.description"); } }
  public static string tutorialIngameTutorialmovesStep1DescriptionKey { get { return "tutorial.ingame.tutorialmoves.step1.description"; } }

  /// <summary>
  /// The slime tutorial has steps 1 and 2; slimev2 follows.
  /// </summary>
  public static string tutorialIngameTutorialslimeStep1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialslime.step1.description"); } }
  public static string tutorialIngameTutorialslimeStep1DescriptionKey { get { return "tutorial.ingame.tutorialslime.step1.description"; } }

  public static string tutorialIngameTutorialslimeStep2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialslime.step2.description"); } }
  public static string tutorialIngameTutorialslimeStep2DescriptionKey { get { return "tutorial.ingame.tutorialslime.step2.description"; } }

  /// <summary>
  /// slimev2 has steps 1 and 2.
  /// </summary>
  public static string tutorialIngameTutorialslimev2Step1Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialslimev2.step1.description"); } }
  public static string tutorialIngameTutorialslimev2Step1DescriptionKey { get { return "tutorial.ingame.tutorialslimev2.step1.description"; } }

  public static string tutorialIngameTutorialslimev2Step2Description { get { return Localization.Instance.Localize("tutorial.ingame.tutorialslimev2.step2.description"); } }
  public static string tutorialIngameTutorialslimev2Step2DescriptionKey { get { return "tutorial.ingame.tutorialslimev2.step2.description"; } }

  /// <summary>
  /// Metagame tutorial keys use the tutorial.metagame prefix and count steps from step0.
  /// </summary>
  public static string tutorialMetagameMetatutorialboostgrowStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostgrow.step0.description"); } }
  public static string tutorialMetagameMetatutorialboostgrowStep0DescriptionKey { get { return "tutorial.metagame.metatutorialboostgrow.step0.description"; } }

  public static string tutorialMetagameMetatutorialboostgrowStep1Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostgrow.step1.description"); } }
  public static string tutorialMetagameMetatutorialboostgrowStep1DescriptionKey { get { return "tutorial.metagame.metatutorialboostgrow.step1.description"; } }

  public static string tutorialMetagameMetatutorialboostgrowStep2Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostgrow.step2.description"); } }
  public static string tutorialMetagameMetatutorialboostgrowStep2DescriptionKey { get { return "tutorial.metagame.metatutorialboostgrow.step2.description"; } }

  public static string tutorialMetagameMetatutorialboostgrowStep3Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostgrow.step3.description"); } }
  public static string tutorialMetagameMetatutorialboostgrowStep3DescriptionKey { get { return "tutorial.metagame.metatutorialboostgrow.step3.description"; } }

  public static string tutorialMetagameMetatutorialboostgrowStep4Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostgrow.step4.description"); } }
  public static string tutorialMetagameMetatutorialboostgrowStep4DescriptionKey { get { return "tutorial.metagame.metatutorialboostgrow.step4.description"; } }

  /// <summary>
  /// The arrow variant has only steps 0, 3 and 4. A caller asking for other steps must not expect a
  /// getter.
  /// </summary>
  public static string tutorialMetagameMetatutorialboostgrowarrowStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostgrowarrow.step0.description"); } }
  public static string tutorialMetagameMetatutorialboostgrowarrowStep0DescriptionKey { get { return "tutorial.metagame.metatutorialboostgrowarrow.step0.description"; } }

  public static string tutorialMetagameMetatutorialboostgrowarrowStep3Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostgrowarrow.step3.description"); } }
  public static string tutorialMetagameMetatutorialboostgrowarrowStep3DescriptionKey { get { return "tutorial.metagame.metatutorialboostgrowarrow.step3.description"; } }

  public static string tutorialMetagameMetatutorialboostgrowarrowStep4Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostgrowarrow.step4.description"); } }
  public static string tutorialMetagameMetatutorialboostgrowarrowStep4DescriptionKey { get { return "tutorial.metagame.metatutorialboostgrowarrow.step4.description"; } }

  /// <summary>
  /// Meteor has steps 0, 2, 3 and 4, with no step1.
  /// </summary>
  public static string tutorialMetagameMetatutorialboostmeteorStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostmeteor.step0.description"); } }
  public static string tutorialMetagameMetatutorialboostmeteorStep0DescriptionKey { get { return "tutorial.metagame.metatutorialboostmeteor.step0.description"; } }

  public static string tutorialMetagameMetatutorialboostmeteorStep2Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostmeteor.step2.description"); } }
  public static string tutorialMetagameMetatutorialboostmeteorStep2DescriptionKey { get { return "tutorial.metagame.metatutorialboostmeteor.step2.description"; } }

  public static string tutorialMetagameMetatutorialboostmeteorStep3Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostmeteor.step3.description"); } }
  public static string tutorialMetagameMetatutorialboostmeteorStep3DescriptionKey { get { return "tutorial.metagame.metatutorialboostmeteor.step3.description"; } }

  public static string tutorialMetagameMetatutorialboostmeteorStep4Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostmeteor.step4.description"); } }
  public static string tutorialMetagameMetatutorialboostmeteorStep4DescriptionKey { get { return "tutorial.metagame.metatutorialboostmeteor.step4.description"; } }

  /// <summary>
  /// Meteor arrow has steps 0, 2 and 3.
  /// </summary>
  public static string tutorialMetagameMetatutorialboostmeteorarrowStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostmeteorarrow.step0.description"); } }
  public static string tutorialMetagameMetatutorialboostmeteorarrowStep0DescriptionKey { get { return "tutorial.metagame.metatutorialboostmeteorarrow.step0.description"; } }

  public static string tutorialMetagameMetatutorialboostmeteorarrowStep2Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostmeteorarrow.step2.description"); } }
  public static string tutorialMetagameMetatutorialboostmeteorarrowStep2DescriptionKey { get { return "tutorial.metagame.metatutorialboostmeteorarrow.step2.description"; } }

  public static string tutorialMetagameMetatutorialboostmeteorarrowStep3Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostmeteorarrow.step3.description"); } }
  public static string tutorialMetagameMetatutorialboostmeteorarrowStep3DescriptionKey { get { return "tutorial.metagame.metatutorialboostmeteorarrow.step3.description"; } }

  /// <summary>
  /// Swap has steps 0, 2, 3 and 4.
  /// </summary>
  public static string tutorialMetagameMetatutorialboostswapStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostswap.step0.description"); } }
  public static string tutorialMetagameMetatutorialboostswapStep0DescriptionKey { get { return "tutorial.metagame.metatutorialboostswap.step0.description"; } }

  public static string tutorialMetagameMetatutorialboostswapStep2Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostswap.step2.description"); } }
  public static string tutorialMetagameMetatutorialboostswapStep2DescriptionKey { get { return "tutorial.metagame.metatutorialboostswap.step2.description"; } }

  public static string tutorialMetagameMetatutorialboostswapStep3Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostswap.step3.description"); } }
  public static string tutorialMetagameMetatutorialboostswapStep3DescriptionKey { get { return "tutorial.metagame.metatutorialboostswap.step3.description"; } }

  public static string tutorialMetagameMetatutorialboostswapStep4Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostswap.step4.description"); } }
  public static string tutorialMetagameMetatutorialboostswapStep4DescriptionKey { get { return "tutorial.metagame.metatutorialboostswap.step4.description"; } }

  /// <summary>
  /// Swap arrow has steps 0, 2 and 3.
  /// </summary>
  public static string tutorialMetagameMetatutorialboostswaparrowStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostswaparrow.step0.description"); } }
  public static string tutorialMetagameMetatutorialboostswaparrowStep0DescriptionKey { get { return "tutorial.metagame.metatutorialboostswaparrow.step0.description"; } }

  public static string tutorialMetagameMetatutorialboostswaparrowStep2Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostswaparrow.step2.description"); } }
  public static string tutorialMetagameMetatutorialboostswaparrowStep2DescriptionKey { get { return "tutorial.metagame.metatutorialboostswaparrow.step2.description"; } }

  public static string tutorialMetagameMetatutorialboostswaparrowStep3Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialboostswaparrow.step3.description"); } }
  public static string tutorialMetagameMetatutorialboostswaparrowStep3DescriptionKey { get { return "tutorial.metagame.metatutorialboostswaparrow.step3.description"; } }

  /// <summary>
  /// Coins has step0 only.
  /// </summary>
  public static string tutorialMetagameMetatutorialcoinsStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialcoins.step0.description"); } }
  public static string tutorialMetagameMetatutorialcoinsStep0DescriptionKey { get { return "tutorial.metagame.metatutorialcoins.step0.description"; } }

  /// <summary>
  /// Factory has steps 0 and 1; factoryunlock is a separate key.
  /// </summary>
  public static string tutorialMetagameMetatutorialfactoryStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialfactory.step0.description"); } }
  public static string tutorialMetagameMetatutorialfactoryStep0DescriptionKey { get { return "tutorial.metagame.metatutorialfactory.step0.description"; } }

  public static string tutorialMetagameMetatutorialfactoryStep1Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialfactory.step1.description"); } }
  public static string tutorialMetagameMetatutorialfactoryStep1DescriptionKey { get { return "tutorial.metagame.metatutorialfactory.step1.description"; } }

  public static string tutorialMetagameMetatutorialfactoryunlockStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialfactoryunlock.step0.description"); } }
  public static string tutorialMetagameMetatutorialfactoryunlockStep0DescriptionKey { get { return "tutorial.metagame.metatutorialfactoryunlock.step0.description"; } }

  /// <summary>
  /// Honeycomb has step0; the tier2 variant below is separate.
  /// </summary>
  public static string tutorialMetagameMetatutorialhoneycombStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialhoneycomb.step0.description"); } }
  public static string tutorialMetagameMetatutorialhoneycombStep0DescriptionKey { get { return "tutorial.metagame.metatutorialhoneycomb.step0.description"; } }

  public static string tutorialMetagameMetatutorialhoneycombtier2Step0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialhoneycombtier2.step0.description"); } }
  public static string tutorialMetagameMetatutorialhoneycombtier2Step0DescriptionKey { get { return "tutorial.metagame.metatutorialhoneycombtier2.step0.description"; } }

  /// <summary>
  /// Intro has step0.
  /// </summary>
  public static string tutorialMetagameMetatutorialintroStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialintro.step0.description"); } }
  public static string tutorialMetagameMetatutorialintroStep0DescriptionKey { get { return "tutorial.metagame.metatutorialintro.step0.description"; } }

  /// <summary>
  /// The key segment "metatutorialintro_ftt" has an underscore, which the getter name turns into
  /// "IntroFtt". It has steps 0, 1 and 3.
  /// </summary>
  public static string tutorialMetagameMetatutorialintroFttStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialintro_ftt.step0.description"); } }
  public static string tutorialMetagameMetatutorialintroFttStep0DescriptionKey { get { return "tutorial.metagame.metatutorialintro_ftt.step0.description"; } }

  public static string tutorialMetagameMetatutorialintroFttStep1Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialintro_ftt.step1.description"); } }
  public static string tutorialMetagameMetatutorialintroFttStep1DescriptionKey { get { return "tutorial.metagame.metatutorialintro_ftt.step1.description"; } }

  public static string tutorialMetagameMetatutorialintroFttStep3Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialintro_ftt.step3.description"); } }
  public static string tutorialMetagameMetatutorialintroFttStep3DescriptionKey { get { return "tutorial.metagame.metatutorialintro_ftt.step3.description"; } }

  /// <summary>
  /// Jellybees has steps 0 to 2.
  /// </summary>
  public static string tutorialMetagameMetatutorialjellybeesStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialjellybees.step0.description"); } }
  public static string tutorialMetagameMetatutorialjellybeesStep0DescriptionKey { get { return "tutorial.metagame.metatutorialjellybees.step0.description"; } }

  public static string tutorialMetagameMetatutorialjellybeesStep1Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialjellybees.step1.description"); } }
  public static string tutorialMetagameMetatutorialjellybeesStep1DescriptionKey { get { return "tutorial.metagame.metatutorialjellybees.step1.description"; } }

  public static string tutorialMetagameMetatutorialjellybeesStep2Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialjellybees.step2.description"); } }
  public static string tutorialMetagameMetatutorialjellybeesStep2DescriptionKey { get { return "tutorial.metagame.metatutorialjellybees.step2.description"; } }

  /// <summary>
  /// Resource card has step0.
  /// </summary>
  public static string tutorialMetagameMetatutorialresourcecardStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialresourcecard.step0.description"); } }
  public static string tutorialMetagameMetatutorialresourcecardStep0DescriptionKey { get { return "tutorial.metagame.metatutorialresourcecard.step0.description"; } }

  /// <summary>
  /// The world1 monument key has no step segment, just ".description".
  /// </summary>
  public static string tutorialMetagameMetatutorialworld1monumentDescription { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialworld1monument.description"); } }
  public static string tutorialMetagameMetatutorialworld1monumentDescriptionKey { get { return "tutorial.metagame.metatutorialworld1monument.description"; } }

  /// <summary>
  /// The monument01 key has only step2.
  /// </summary>
  public static string tutorialMetagameMetatutorialworld1monument01Step2Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialworld1monument01.step2.description"); } }
  public static string tutorialMetagameMetatutorialworld1monument01Step2DescriptionKey { get { return "tutorial.metagame.metatutorialworld1monument01.step2.description"; } }

  /// <summary>
  /// The worlds monument key also has no step segment.
  /// </summary>
  public static string tutorialMetagameMetatutorialworldsmonumentDescription { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialworldsmonument.description"); } }
  public static string tutorialMetagameMetatutorialworldsmonumentDescriptionKey { get { return "tutorial.metagame.metatutorialworldsmonument.description"; } }

  /// <summary>
  /// World hub has steps 0 to 3.
  /// </summary>
  public static string tutorialMetagameMetatutorialworldhubStep0Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialworldhub.step0.description"); } }
  public static string tutorialMetagameMetatutorialworldhubStep0DescriptionKey { get { return "tutorial.metagame.metatutorialworldhub.step0.description"; } }

  public static string tutorialMetagameMetatutorialworldhubStep1Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialworldhub.step1.description"); } }
  public static string tutorialMetagameMetatutorialworldhubStep1DescriptionKey { get { return "tutorial.metagame.metatutorialworldhub.step1.description"; } }

  public static string tutorialMetagameMetatutorialworldhubStep2Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialworldhub.step2.description"); } }
  public static string tutorialMetagameMetatutorialworldhubStep2DescriptionKey { get { return "tutorial.metagame.metatutorialworldhub.step2.description"; } }

  public static string tutorialMetagameMetatutorialworldhubStep3Description { get { return Localization.Instance.Localize("tutorial.metagame.metatutorialworldhub.step3.description"); } }
  public static string tutorialMetagameMetatutorialworldhubStep3DescriptionKey { get { return "tutorial.metagame.metatutorialworldhub.step3.description"; } }

  /// <summary>
  /// Starter pack description, title and buy button are three keys.
  /// </summary>
  public static string uiStarterpackDescription { get { return Localization.Instance.Localize("ui.starterpack.description"); } }
  public static string uiStarterpackDescriptionKey { get { return "ui.starterpack.description"; } }

  /// <summary>
  /// Starter pack title.
  /// </summary>
  public static string uiStarterpackTitle { get { return Localization.Instance.Localize("ui.starterpack.title"); } }
  public static string uiStarterpackTitleKey { get { return "ui.starterpack.title"; } }

  /// <summary>
  /// Starter pack buy button; the key segment "buybutton" is lower case.
  /// </summary>
  public static string uiStarterpackBuybutton { get { return Localization.Instance.Localize("ui.starterpack.buybutton"); } }
  public static string uiStarterpackBuybuttonKey { get { return "ui.starterpack.buybutton"; } }

  /// <summary>
  /// The mapbranch keys keep underscores such as "boost_grow", and the getter names drop them.
  /// </summary>
  public static string mapbranchBoostGrowInfo { get { return Localization.Instance.Localize("mapbranch.boost_grow.info"); } }
  public static string mapbranchBoostGrowInfoKey { get { return "mapbranch.boost_grow.info"; } }

  /// <summary>
  /// Meteor boost info on the map branch.
  /// </summary>
  public static string mapbranchBoostMeteorInfo { get { return Localization.Instance.Localize("mapbranch.boost_meteor.info"); } }
  public static string mapbranchBoostMeteorInfoKey { get { return "mapbranch.boost_meteor.info"; } }

  /// <summary>
  /// Swap boost info on the map branch.
  /// </summary>
  public static string mapbranchBoostSwapInfo { get { return Localization.Instance.Localize("mapbranch.boost_swap.info"); } }
  public static string mapbranchBoostSwapInfoKey { get { return "mapbranch.boost_swap.info"; } }

  /// <summary>
  /// The key segment "levels_0001-v1_8_25" becomes "Levels0001V1825" in the name, losing its
  /// underscores and hyphen. Copy the literal, not the name, when writing the key by hand.
  /// </summary>
  public static string mapbranchLevels0001V1825Monument11Info { get { return Localization.Instance.Localize("mapbranch.levels_0001-v1_8_25.monument11.info"); } }
  public static string mapbranchLevels0001V1825Monument11InfoKey { get { return "mapbranch.levels_0001-v1_8_25.monument11.info"; } }

  /// <summary>
  /// Name counterpart of the info key above. Each monument has a separate info key and name key.
  /// </summary>
  public static string mapbranchLevels0001V1825Monument11Name { get { return Localization.Instance.Localize("mapbranch.levels_0001-v1_8_25.monument11.name"); } }
  public static string mapbranchLevels0001V1825Monument11NameKey { get { return "mapbranch.levels_0001-v1_8_25.monument11.name"; } }

  public static string mapbranchLevels0001V1825Monument22Info { get { return Localization.Instance.Localize("mapbranch.levels_0001-v1_8_25.monument22.info"); } }
  public static string mapbranchLevels0001V1825Monument22InfoKey { get { return "mapbranch.levels_0001-v1_8_25.monument22.info"; } }

  public static string mapbranchLevels0001V1825Monument22Name { get { return Localization.Instance.Localize("mapbranch.levels_0001-v1_8_25.monument22.name"); } }
  public static string mapbranchLevels0001V1825Monument22NameKey { get { return "mapbranch.levels_0001-v1_8_25.monument22.name"; } }

  /// <summary>
  /// Each levels_000N branch has monument11 and monument22, each with info and name keys.
  /// </summary>
  public static string mapbranchLevels0001Monument11Info { get { return Localization.Instance.Localize("mapbranch.levels_0001.monument11.info"); } }
  public static string mapbranchLevels0001Monument11InfoKey { get { return "mapbranch.levels_0001.monument11.info"; } }

  public static string mapbranchLevels0001Monument11Name { get { return Localization.Instance.Localize("mapbranch.levels_0001.monument11.name"); } }
  public static string mapbranchLevels0001Monument11NameKey { get { return "mapbranch.levels_0001.monument11.name"; } }

  public static string mapbranchLevels0001Monument22Info { get { return Localization.Instance.Localize("mapbranch.levels_0001.monument22.info"); } }
  public static string mapbranchLevels0001Monument22InfoKey { get { return "mapbranch.levels_0001.monument22.info"; } }

  public static string mapbranchLevels0001Monument22Name { get { return Localization.Instance.Localize("mapbranch.levels_0001.monument22.name"); } }
  public static string mapbranchLevels0001Monument22NameKey { get { return "mapbranch.levels_0001.monument22.name"; } }

  /// <summary>
  /// levels_0002 branch.
  /// </summary>
  public static string mapbranchLevels0002Monument11Info { get { return Localization.Instance.Localize("mapbranch.levels_0002.monument11.info"); } }
  public static string mapbranchLevels0002Monument11InfoKey { get { return "mapbranch.levels_0002.monument11.info"; } }

  public static string mapbranchLevels0002Monument11Name { get { return Localization.Instance.Localize("mapbranch.levels_0002.monument11.name"); } }
  public static string mapbranchLevels0002Monument11NameKey { get { return "mapbranch.levels_0002.monument11.name"; } }

  public static string mapbranchLevels0002Monument22Info { get { return Localization.Instance.Localize("mapbranch.levels_0002.monument22.info"); } }
  public static string mapbranchLevels0002Monument22InfoKey { get { return "mapbranch.levels_0002.monument22.info"; } }

  public static string mapbranchLevels0002Monument22Name { get { return Localization.Instance.Localize("mapbranch.levels_0002.monument22.name"); } }
  public static string mapbranchLevels0002Monument22NameKey { get { return "mapbranch.levels_0002.monument22.name"; } }

  /// <summary>
  /// levels_0003 branch.
  /// </summary>
  public static string mapbranchLevels0003Monument11Info { get { return Localization.Instance.Localize("mapbranch.levels_0003.monument11.info"); } }
  public static string mapbranchLevels0003Monument11InfoKey { get { return "mapbranch.levels_0003.monument11.info"; } }

  public static string mapbranchLevels0003Monument11Name { get { return Localization.Instance.Localize("mapbranch.levels_0003.monument11.name"); } }
  public static string mapbranchLevels0003Monument11NameKey { get { return "mapbranch.levels_0003.monument11.name"; } }

  public static string mapbranchLevels0003Monument22Info { get { return Localization.Instance.Localize("mapbranch.levels_0003.monument22.info"); } }
  public static string mapbranchLevels0003Monument22InfoKey { get { return "mapbranch.levels_0003.monument22.info"; } }

  public static string mapbranchLevels0003Monument22Name { get { return Localization.Instance.Localize("mapbranch.levels_0003.monument22.name"); } }
  public static string mapbranchLevels0003Monument22NameKey { get { return "mapbranch.levels_0003.monument22.name"; } }

  /// <summary>
  /// levels_0004 branch.
  /// </summary>
  public static string mapbranchLevels0004Monument11Info { get { return Localization.Instance.Localize("mapbranch.levels_0004.monument11.info"); } }
  public static string mapbranchLevels0004Monument11InfoKey { get { return "mapbranch.levels_0004.monument11.info"; } }

  public static string mapbranchLevels0004Monument11Name { get { return Localization.Instance.Localize("mapbranch.levels_0004.monument11.name"); } }
  public static string mapbranchLevels0004Monument11NameKey { get { return "mapbranch.levels_0004.monument11.name"; } }

  public static string mapbranchLevels0004Monument22Info { get { return Localization.Instance.Localize("mapbranch.levels_0004.monument22.info"); } }
  public static string mapbranchLevels0004Monument22InfoKey { get { return "mapbranch.levels_0004.monument22.info"; } }

  public static string mapbranchLevels0004Monument22Name { get { return Localization.Instance.Localize("mapbranch.levels_0004.monument22.name"); } }
  public static string mapbranchLevels0004Monument22NameKey { get { return "mapbranch.levels_0004.monument22.name"; } }

  /// <summary>
  /// levels_0005 branch.
  /// </summary>
  public static string mapbranchLevels0005Monument11Info { get { return Localization.Instance.Localize("mapbranch.levels_0005.monument11.info"); } }
  public static string mapbranchLevels0005Monument11InfoKey { get { return "mapbranch.levels_0005.monument11.info"; } }

  public static string mapbranchLevels0005Monument11Name { get { return Localization.Instance.Localize("mapbranch.levels_0005.monument11.name"); } }
  public static string mapbranchLevels0005Monument11NameKey { get { return "mapbranch.levels_0005.monument11.name"; } }

  public static string mapbranchLevels0005Monument22Info { get { return Localization.Instance.Localize("mapbranch.levels_0005.monument22.info"); } }
  public static string mapbranchLevels0005Monument22InfoKey { get { return "mapbranch.levels_0005.monument22.info"; } }

  public static string mapbranchLevels0005Monument22Name { get { return Localization.Instance.Localize("mapbranch.levels_0005.monument22.name"); } }
  public static string mapbranchLevels0005Monument22NameKey { get { return "mapbranch.levels_0005.monument22.name"; } }

  /// <summary>
  /// levels_0006 branch.
  /// </summary>
  public static string mapbranchLevels0006Monument11Info { get { return Localization.Instance.Localize("mapbranch.levels_0006.monument11.info"); } }
  public static string mapbranchLevels0006Monument11InfoKey { get { return "mapbranch.levels_0006.monument11.info"; } }

  public static string mapbranchLevels0006Monument11Name { get { return Localization.Instance.Localize("mapbranch.levels_0006.monument11.name"); } }
  public static string mapbranchLevels0006Monument11NameKey { get { return "mapbranch.levels_0006.monument11.name"; } }

  public static string mapbranchLevels0006Monument22Info { get { return Localization.Instance.Localize("mapbranch.levels_0006.monument22.info"); } }
  public static string mapbranchLevels0006Monument22InfoKey { get { return "mapbranch.levels_0006.monument22.info"; } }

  public static string mapbranchLevels0006Monument22Name { get { return Localization.Instance.Localize("mapbranch.levels_0006.monument22.name"); } }
  public static string mapbranchLevels0006Monument22NameKey { get { return "mapbranch.levels_0006.monument22.name"; } }

  /// <summary>
  /// The scrolltest_a1 branch has a single monument3 with info and name.
  /// </summary>
  public static string mapbranchScrolltestA1Monument3Info { get { return Localization.Instance.Localize("mapbranch.scrolltest_a1.monument3.info"); } }
  public static string mapbranchScrolltestA1Monument3InfoKey { get { return "mapbranch.scrolltest_a1.monument3.info"; } }

  public static string mapbranchScrolltestA1Monument3Name { get { return Localization.Instance.Localize("mapbranch.scrolltest_a1.monument3.name"); } }
  public static string mapbranchScrolltestA1Monument3NameKey { get { return "mapbranch.scrolltest_a1.monument3.name"; } }

  /// <summary>
  /// The w2_levels branches repeat the monument11 and monument22 pattern under a different prefix.
  /// </summary>
  public static string mapbranchW2Levels0001Monument11Info { get { return Localization.Instance.Localize("mapbranch.w2_levels_0001.monument11.info"); } }
  public static string mapbranchW2Levels0001Monument11InfoKey { get { return "mapbranch.w2_levels_0001.monument11.info"; } }

  public static string mapbranchW2Levels0001Monument11Name { get { return Localization.Instance.Localize("mapbranch.w2_levels_0001.monument11.name"); } }
  public static string mapbranchW2Levels0001Monument11NameKey { get { return "mapbranch.w2_levels_0001.monument11.name"; } }

  public static string mapbranchW2Levels0001Monument22Info { get { return Localization.Instance.Localize("mapbranch.w2_levels_0001.monument22.info"); } }
  public static string mapbranchW2Levels0001Monument22InfoKey { get { return "mapbranch.w2_levels_0001.monument22.info"; } }

  public static string mapbranchW2Levels0001Monument22Name { get { return Localization.Instance.Localize("mapbranch.w2_levels_0001.monument22.name"); } }
  public static string mapbranchW2Levels0001Monument22NameKey { get { return "mapbranch.w2_levels_0001.monument22.name"; } }

  /// <summary>
  /// w2_levels_0002 branch.
  /// </summary>
  public static string mapbranchW2Levels0002Monument11Info { get { return Localization.Instance.Localize("mapbranch.w2_levels_0002.monument11.info"); } }
  public static string mapbranchW2Levels0002Monument11InfoKey { get { return "mapbranch.w2_levels_0002.monument11.info"; } }

  public static string mapbranchW2Levels0002Monument11Name { get { return Localization.Instance.Localize("mapbranch.w2_levels_0002.monument11.name"); } }
  public static string mapbranchW2Levels0002Monument11NameKey { get { return "mapbranch.w2_levels_0002.monument11.name"; } }

  public static string mapbranchW2Levels0002Monument22Info { get { return Localization.Instance.Localize("mapbranch.w2_levels_0002.monument22.info"); } }
  public static string mapbranchW2Levels0002Monument22InfoKey { get { return "mapbranch.w2_levels_0002.monument22.info"; } }

  public static string mapbranchW2Levels0002Monument22Name { get { return Localization.Instance.Localize("mapbranch.w2_levels_0002.monument22.name"); } }
  public static string mapbranchW2Levels0002Monument22NameKey { get { return "mapbranch.w2_levels_0002.monument22.name"; } }

  /// <summary>
  /// The art template branch uses the same monument pattern under its own key prefix.
  /// </summary>
  public static string mapbranchWorld02Area01ArtTemplateMonument11Info { get { return Localization.Instance.Localize("mapbranch.world02_area01_art_template.monument11.info"); } }
  public static string mapbranchWorld02Area01ArtTemplateMonument11InfoKey { get { return "mapbranch.world02_area01_art_template.monument11.info"; } }

  public static string mapbranchWorld02Area01ArtTemplateMonument11Name { get { return Localization.Instance.Localize("mapbranch.world02_area01_art_template.monument11.name"); } }
  public static string mapbranchWorld02Area01ArtTemplateMonument11NameKey { get { return "mapbranch.world02_area01_art_template.monument11.name"; } }

  public static string mapbranchWorld02Area01ArtTemplateMonument22Info { get { return Localization.Instance.Localize("mapbranch.world02_area01_art_template.monument22.info"); } }
  public static string mapbranchWorld02Area01ArtTemplateMonument22InfoKey { get { return "mapbranch.world02_area01_art_template.monument22.info"; } }

  public static string mapbranchWorld02Area01ArtTemplateMonument22Name { get { return Localization.Instance.Localize("mapbranch.world02_area01_art_template.monument22.name"); } }
  public static string mapbranchWorld02Area01ArtTemplateMonument22NameKey { get { return "mapbranch.world02_area01_art_template.monument22.name"; } }

  /// <summary>
  /// The placeholder is "{monument}". The argument is inserted verbatim, so a monument name read
  /// from a mapbranch getter stays in the current language.
  /// </summary>
  public static string MissionsMonumentBuildWithMonument(string monument)
  {
    var key = "missions.monumentBuild";
    var dict = new Dictionary<string, string>();
    dict.Add("monument", monument);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Two placeholders, "{from}" and "{to}", each replaced in its own pass in GetContent. Trace: a
  /// template such as "Win {from}-{to}" with "3" and "7" gives "Win 3-7".
  /// </summary>
  public static string MissionsLevelSubAreaWinTier2WithFromTo(string from, string to)
  {
    var key = "missions.levelSubAreaWinTier2";
    var dict = new Dictionary<string, string>();
    dict.Add("from", from);
    dict.Add("to", to);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Tier3 version with the same from and to placeholders.
  /// </summary>
  public static string MissionsLevelSubAreaWinTier3WithFromTo(string from, string to)
  {
    var key = "missions.levelSubAreaWinTier3";
    var dict = new Dictionary<string, string>();
    dict.Add("from", from);
    dict.Add("to", to);
    return GetContent(key, dict);
  }
  /// <summary>
  /// The placeholders are "{color}" and "{world}". Both arguments go in as given.
  /// </summary>
  public static string MissionsFactoryBuildWithColorWorld(string color, string world)
  {
    var key = "missions.factoryBuild";
    var dict = new Dictionary<string, string>();
    dict.Add("color", color);
    dict.Add("world", world);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Lvl2 upgrade text filled with "{color}".
  /// </summary>
  public static string MissionsFactoryUpgradeLvl2WithColor(string color)
  {
    var key = "missions.factoryUpgradeLvl2";
    var dict = new Dictionary<string, string>();
    dict.Add("color", color);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Lvl3 upgrade text filled with "{color}"; only the level digit differs from the method above.
  /// </summary>
  public static string MissionsFactoryUpgradeLvl3WithColor(string color)
  {
    var key = "missions.factoryUpgradeLvl3";
    var dict = new Dictionary<string, string>();
    dict.Add("color", color);
    return GetContent(key, dict);
  }
  /// <summary>
  /// Missions header.
  /// </summary>
  public static string missionsHeader { get { return Localization.Instance.Localize("missions.header"); } }
  public static string missionsHeaderKey { get { return "missions.header"; } }

  /// <summary>
  /// The highlight keys are plain entries with no placeholders, unlike the mission texts above.
  /// </summary>
  public static string missionsHighlightMonumentBuild { get { return Localization.Instance.Localize("missions.highlight.monumentBuild"); } }
  public static string missionsHighlightMonumentBuildKey { get { return "missions.highlight.monumentBuild"; } }

  /// <summary>
  /// Tier2 highlight.
  /// </summary>
  public static string missionsHighlightLevelSubAreaWinTier2 { get { return Localization.Instance.Localize("missions.highlight.levelSubAreaWinTier2"); } }
  public static string missionsHighlightLevelSubAreaWinTier2Key { get { return "missions.highlight.levelSubAreaWinTier2"; } }

  /// <summary>
  /// Tier3 highlight.
  /// </summary>
  public static string missionsHighlightLevelSubAreaWinTier3 { get { return Localization.Instance.Localize("missions.highlight.levelSubAreaWinTier3"); } }
  public static string missionsHighlightLevelSubAreaWinTier3Key { get { return "missions.highlight.levelSubAreaWinTier3"; } }

  /// <summary>
  /// Metagame-switch info text for the update popup.
  /// </summary>
  public static string uiUpdatePopupMetagameSwitchInfo { get { return Localization.Instance.Localize("ui.update.popup.metagameSwitchInfo"); } }
  public static string uiUpdatePopupMetagameSwitchInfoKey { get { return "ui.update.popup.metagameSwitchInfo"; } }

  /// <summary>
  /// Binds a key to a label through a LocalizedText component on the label's GameObject and applies
  /// the text right away. Calling it again on the same label reuses the component instead of adding
  /// another. textComponent must be a live component, because its GetComponent call runs first.
  /// </summary>
  public static void AddLocalizationComponent(TextMeshProUGUI textComponent, string key){
    // Looks on the same GameObject as the text component.
    var localizedText = textComponent.GetComponent<LocalizedText>();
    // Unity's overloaded == also treats a destroyed component as null.
    if (localizedText == null){
      // Adds a LocalizedText component to the label's GameObject when it has none.
      localizedText = textComponent.gameObject.AddComponent<LocalizedText>();
    }
    // The key is set before ReplaceTextWithLoca so that the refresh reads the new key, not the one
    // stored before.
    localizedText.CurrentLocaKey = key;
    // Applies the text for the key set on the line above.
    localizedText.ReplaceTextWithLoca();
  }
  /// <summary>
  /// Simple pass-through to Localize for callers that hold a key string, such as one assembled at
  /// run time.
  /// </summary>
  public static string GetContent(string key){
      return Localization.Instance.Localize(key);
  }

  /// <summary>
  /// Localizes the key first, then replaces each "{name}" in turn with its value. Text with no
  /// matching braces comes back unchanged, and a null value removes its placeholder. If Localize
  /// returned null, the first Replace would throw NullReferenceException.
  /// </summary>
  public static string GetContent(string key, Dictionary<string, string> dict){
    // Substitution must come after localization, because the placeholders live in the localized
    // text, not in the key.
    var content = GetContent(key);
    // One pass per dictionary entry, in the dictionary's enumeration order. Because the passes run
    // one after another, a value that itself contains another entry's "{name}" can be replaced
    // again by a later pass.
    foreach(KeyValuePair<string, string> kvp in dict) {
      // This is an ordinal, case-sensitive replace of every occurrence. Trace: content "{amount}
      // of {amount}" with amount=2 becomes "2 of 2" in one pass.
      content = content.Replace("{"+kvp.Key+"}", kvp.Value);
    }
    // Returns the fully substituted string. The dictionary is not changed.
    return content;
  }
  /// <summary>
  /// Clears the class's static state. The text getters and placeholder methods keep working
  /// afterwards, since they call Localization.Instance directly.
  /// </summary>
  public static void Reset()
  {
    // Puts the field back to its default, the same state it has when the class is first loaded.
    _properties = null;
  }
}
