/*
 * Exposes active mission states, lookup by id and the completed count. It also has an
 * OnMissionClaimed event that UI can subscribe to.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public interface IMissionService : IService
    {
        event Action OnMissionClaimed;

        void NotifyUIOnMissionClaimed();
        List<MissionState> GetActiveMissionStates();
        MissionState GetMissionStateById(string id);
        int MissionsCompletedCount();
    }
}
