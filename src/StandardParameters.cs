/*
 * Fills each tracking payload with the device id and config version. Once player state has
 * started, it also adds currency, lives, current level and language, and it then lets the round
 * tracker add its global parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Tracking.Parameters;
using DorlaRia;

public class StandardParameters : IParameterProvider {
    int? _configVersion;
    int ConfigVersionAsInt 
    {
        get {
            // Read once and cached for the object's lifetime, so a config version change after the
            // first call isn't reflected.
            if(_configVersion == null) {
                _configVersion = ConfigService.ConfigVersion.AsNumber;
            }
            return (int)_configVersion;
        }
    }

    public void AddParametersTo(Dictionary<string, object> data) {
        data["guid"] = SystemInfo.deviceUniqueIdentifier;
        data["cvn"] = ConfigVersionAsInt;

        AddPlayerParametersTo(data);
        Alsanor.Tracking.Tracking.roundTracker.AddGlobalParameters(data);
    }

    void AddPlayerParametersTo(Dictionary<string, object> data)
    {
        var playerState = ServiceLocator.Get<IPlayerStateService>();
        var trackingService = ServiceLocator.Get<ITrackingService>();
        // Skipped entirely while either service is missing or player state hasn't started, so
        // early events lack the player fields.
        if (playerState != null && playerState.Started && trackingService != null)
        {
            data["hac"] = playerState.GetCurrentResourceAmount(ResourceType.HardCurrency);
            data["lives"] = playerState.GetLivesAmount();
            data["soc"] = playerState.GetCurrentResourceAmount(DorlaRia.API.SoftCurrency.ResourceTypeInCurrentWorld(ResourceType.SoftCurrencyA));
            trackingService.AddCurrentLevelInfos(data);
            data["game_lng"] = playerState.Language;
        }
    }
}
