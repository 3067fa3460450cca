/*
 * Builds the player's open missions fresh on every query from the missions config and the current
 * player state; nothing is cached. Monument definitions yield one mission per monument node.
 * Tier-3 definitions yield one mission per sub-area starting at level index 1 or 12 on each level
 * branch. Missions numbered below the definition's FirstIndex, and missions whose reward was
 * already claimed, are left out. NotifyUIOnMissionClaimed only relays to OnMissionClaimed
 * subscribers.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
	public class MissionService : AbstractService, IMissionService
	{
		public event Action OnMissionClaimed
		{
			add
			{
				onMissionClaimed += value;
			}
			remove
			{
				onMissionClaimed -= value;
			}
		}
		
		/// <summary>
		/// Starts as an empty delegate so that invoking it never meets null. ClearDelegates
		/// restores this, dropping every subscriber.
		/// </summary>
		private Action onMissionClaimed = delegate()
		{
		};
		
		/// <summary>
		/// Recomputed on every access, so each lookup and count rebuilds the full list. It returns
		/// an empty list when there is no MissionsConfig.
		/// </summary>
		private List<MissionState> _missionStates 
		{
			get { 
				PlayerState playerState = ServiceLocator.Get<IPlayerStateService>().GetCurrentPlayerState();
				Option<MissionsConfig> maybeConfig = ServiceLocator.Get<IConfigService>().GetConfig<MissionsConfig>();
				if (maybeConfig.HasValue)
				{
					return GenerateMissionStates(maybeConfig.Value, playerState);
				}
				return new List<MissionState>();
			}
		}

		public MissionService()
		{
		}
		
		public override void Start()
		{
			
		}
		
		public override void Cleanup(bool triggeredManually)
		{
			ClearDelegates();
		}
		
		private void ClearDelegates()
		{
			onMissionClaimed = delegate()
			{
			};
		}

		public List<MissionState> GetActiveMissionStates()
		{
			return _missionStates;
		}

		public MissionState GetMissionStateById(string id)
		{
			// List.Find on a struct list returns default(MissionState), with a null Id, when no
			// mission matches.
			return _missionStates.Find(m => m.Id == id);
		}

		public int MissionsCompletedCount()
		{
			// Counts missions whose CurrentAmount has reached TargetAmount among those still
			// unclaimed.
			return _missionStates.FindAll(m => m.IsComplete).Count;
		}

		public void NotifyUIOnMissionClaimed()
		{
			if (onMissionClaimed != null)
			{
				onMissionClaimed();
			}
		}

		private List<MissionState> GenerateMissionStates(MissionsConfig missionsConfig, PlayerState playerState)
		{
			List<MissionState> missionStates = new List<MissionState>();
			foreach (MissionDefinition def in missionsConfig)
			{
				// Mission types other than these two add nothing.
				switch (def.Type)
				{
				case MissionType.MonumentBuild:
					missionStates.AddRange(GenerateMonumentBuild(def, playerState.NodeStates.Monuments, playerState));
					break;
				case MissionType.LevelSubAreaWinTier3:
					missionStates.AddRange(GenerateLevelWinTier(def, (int)LevelGoalType.Tier3, playerState.NodeStates.Levels, playerState));
					break;
				}
			}
			return missionStates;
		}

		private List<MissionState> GenerateLevelWinTier(MissionDefinition missionDefinition, int tier, GenericNSContainer<LevelNodeState> levelStates, PlayerState playerState)
		{
			// Each sub-area mission compares this value against the sum of LastTierFinished over
			// its ten levels.
			int targetAmount = 30;
			List<MissionState> subAreaMissions = new List<MissionState>();
			int missionIndex = 0;
			foreach (var branchStates in  levelStates.NodeStatesByBranch)
			{
				Dictionary<int, LevelNodeState> subAreaStates = branchStates.Value;
				// Only sub-areas starting at indices 1 and 12 exist. missionIndex counts both even
				// when a start index is absent, so two branches number their missions 1 to 4.
				foreach (int subAreaIndex in new int[] {1,12})
				{
					missionIndex++;

					if (!subAreaStates.ContainsKey(subAreaIndex))
					{
						continue;
					}
					
					int currentAmount = 0;
					int missionHighlightLevelIndex = -1;

					// Covers the start index plus nine, for example 1 to 10 or 12 to 21, skipping
					// levels with no state.
					for (int levelIndex=subAreaIndex; levelIndex < subAreaIndex+10; levelIndex++)
					{
						if (subAreaStates.ContainsKey(levelIndex))
						{
							currentAmount += subAreaStates[levelIndex].LastTierFinished;
						}
						// The highlight is the first present level below the given tier. It stays
						// -1 when every present level has reached that tier.
						if (subAreaStates.ContainsKey(levelIndex) && subAreaStates[levelIndex].LastTierFinished < tier && missionHighlightLevelIndex == -1)
						{
							missionHighlightLevelIndex = levelIndex;
						}
					}
					
					// The Id comes from the sub-area start node, while the highlight level becomes
					// the NodePath.
					MissionState missionState = new MissionState(new NodePath(branchStates.Key, subAreaIndex), 
					                                             new NodePath(branchStates.Key, missionHighlightLevelIndex),
					                                             missionDefinition, targetAmount, currentAmount);

					if (missionIndex < missionDefinition.FirstIndex)
					{
						continue;
					}

					if (playerState.HasClaimedMissionReward(missionState.Id))
					{
						continue;
					}
					
					subAreaMissions.Add(missionState);
				}
			}
			return subAreaMissions;
		}

		private List<MissionState> GenerateMonumentBuild(MissionDefinition missionDefinition, GenericNSContainer<MonumentNodeState> monumentStates, PlayerState playerState)
		{
			// Uses a target of 1, with a current amount of 1 only for a completed monument, so
			// IsComplete means the monument is built.
			return Generate(missionDefinition, 1, monumentStates, playerState, monument => monument.IsCompleted ? 1 : 0);
		}

		/// <summary>
		/// Makes one mission per node in every branch, numbered from 1 in iteration order. Skipping
		/// by FirstIndex, excludeFunc and claimed rewards happens after numbering, so skipped nodes
		/// still use up numbers.
		/// </summary>
		private List<MissionState> Generate<T>(MissionDefinition missionDefinition,
									int targetAmount,
									GenericNSContainer<T> states,
									PlayerState playerState,
									Func<T, int> currentAmountFunc,
									Func<T,bool> excludeFunc = null) where T : class, IMergeable<T>, ICloneable<T>
		{
			List<MissionState> missionStates = new List<MissionState>();
			int missionIndex = 0;
			foreach (var branch in states.NodeStatesByBranch)
			{
				foreach (var nodeEntry in branch.Value)
				{
					missionIndex++;
					int currentAmount = currentAmountFunc(nodeEntry.Value);
					MissionState missionState = new MissionState(new NodePath(branch.Key, nodeEntry.Key),
					                                             new NodePath(branch.Key, nodeEntry.Key),
					                                             missionDefinition,
					                                             targetAmount, 
					                                             currentAmount);

					if (missionIndex < missionDefinition.FirstIndex)
					{
						continue;
					}

					if (excludeFunc != null && excludeFunc(nodeEntry.Value))
					{
						continue;
					}
					
					if (playerState.HasClaimedMissionReward(missionState.Id))
					{
						continue;
					}
					
					missionStates.Add(missionState);
				}
			}

			return missionStates;
		}
	}
}
