/*
 * Claims a mission's reward. It looks up the mission state, finds the reward in the missions
 * config by the mission's type and hands both to the player state service. A successful claim is
 * reported to tracking when a tracking service is registered.
 */
using UnityEngine;

namespace DorlaRia.API
{
	public static class Missions
	{
		public static bool TryClaimRewardsForMission (string missionId)
		{
			MissionState missionState = ServiceLocator.Get<IMissionService>().GetMissionStateById(missionId);
			// A returned state whose Id differs from the one asked for is treated as a missing
			// mission; nothing is claimed and false is returned.
			if ( missionState.Id != missionId ) 
			{
				JPDebug.LogWarning("API.Missions.ClaimRewardsForMission", "Mission with Id = " + missionId + " doesn't exist");
				return false;
			}

			MissionsConfig missionsConfig = ServiceLocator.Get<IConfigService>().GetConfig<MissionsConfig>().Value;
			MissionDefinition missionDefinition = missionsConfig.GetDefinitionByType(missionState.Type);
			bool claimed = ServiceLocator.Get<IPlayerStateService>().TryClaimMissionReward(missionId, missionDefinition.Reward);
			if(claimed && ServiceLocator.Has<ITrackingService>())
			{
				ServiceLocator.Get<ITrackingService>().TrackMissionClaim(missionState);
			}
			return claimed;
		}
	}
}
