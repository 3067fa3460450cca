using UnityEngine;
using System.Collections.Generic;
using Promises;
using DorlaRia.API;
using Alsanor.Services.KeyValueStore;

namespace DorlaRia
{
	public partial class PlayerStateService : AbstractService, IPlayerStateService
	{
		/// <summary>
		/// Both events start with an empty delegate so they can be raised without a null check;
		/// ClearDelegates restores that state.
		/// </summary>
		public event System.Action OnInventoryStateChange = delegate {};
		public event System.Action OnPlayerStateLevelFinishUpdate = delegate {};

		public bool Started { get; private set; }

		/// <summary>
		/// Store named "PlayerState" at format version 3, which matches the highest ToVersion among
		/// the migrations shown; PlayerState.MergeStates resolves conflicts with the server copy.
		/// </summary>
		private DataStore< PlayerState > _store;
		private PlayerState _playerState;
		/// <summary>
		/// Server result that has been received but not yet applied; while it is non-null,
		/// HasPendingUserState is true and saves with sync merge it first.
		/// </summary>
		private PlayerState _mergedStateWaiting;

		public List< Resource > LastWonRewards { get; private set; }
		public Dictionary< ResourceType, Resource > BonusRewardsByType { get; private set; }

		private List< Resource > _factoryRewards;

		#region Config

		private MetaGameConfig MetaGameConfig
		{
			get
			{
				Option< MetaGameConfig > config = ServiceLocator.Get< IConfigService >().GetConfig< MetaGameConfig >();
				JPDebug.Assert( config.HasValue, "PlayerStateService: Missing MetaGameConfig." );
				return config.Value;
			}
		}

		private FeatureUnlockConfig FeatureUnlockConfig
		{
			get
			{
				Option< FeatureUnlockConfig > config = ServiceLocator.Get< IConfigService >().GetConfig< FeatureUnlockConfig >();
				JPDebug.Assert( config.HasValue, "PlayerStateService: Missing FeatureUnlockConfig." );
				return config.Value;
			}
		}

		#endregion

		private List< Resource > FactoryRewards
		{
			get
			{
				if ( _factoryRewards == null )
				{
					_factoryRewards = new List< Resource >();
				}

				return _factoryRewards;
			}
		}
		
		#region IService implementation

        public override void Start()
        {
            _store = new DataStore<PlayerState>(
                PlayerState.BUCKET_NAME,
                PlayerState.VERSION,
                Alsanor.Services.SBS.KeyValueStore,
                PlayerState.MergeStates
                );

            // always setup for migrations asap so migration from file can also begin asap.
            SetupPlayerStateMigrations();

            // Loading must come before ConfigureLives, which reads PendingLifeLoss and the saved
            // time stamp from the loaded state.
            LoadState();
            ConfigureLives();

			// Send possible pending data
			SyncUser();

	        Started = true;
        }

        public override void Cleanup(bool triggeredManually)
        {
	        Started = false;

			ClearDelegates();
        }
        
        public override void OnApplicationPause(bool paused)
        {
	        UpdateCountdownDeltas();
        }
        
        protected void ClearDelegates()
        {
            OnInventoryStateChange = delegate {};
            OnPlayerStateLevelFinishUpdate = delegate {};
        }

	    protected void SetupPlayerStateMigrations()
	    {
		    if (_store != null)
				_store.SetupMigrations(PlayerStateMigrations.CreateCurrentMigrations());
	    }

		#endregion
		
        #region Public methods

	    public int LastPlayedWorldID
	    {
		    // Never lower than 1, so a fresh or unset state still maps to the first world.
		    get { return Mathf.Max(1, _playerState.LastPlayedWorldID); }
		    set { _playerState.LastPlayedWorldID = value; }
	    }

		/// <summary>
		/// Uses a life if the player has moved on this level
		/// </summary>
		public void QuitLevel(LevelPlayStats stats)
		{
			if (stats.MovesStarted > 0)
			{
				UseLife();
			}
		}




		/// <summary>
		/// To be called after the player has finished a level (won or lost).
		/// </summary>
		public void FinishedLevel(LevelPlayOutcome outcome, int score, int movesLimit, int movesLeft)
		{
			// handle player state things

			if (outcome == LevelPlayOutcome.Win)
			{
				// Rewards come from the tier selected on the map; mid-currency goes to the factory
				// rather than into the inventory.
				LastWonRewards = ServiceLocator.Get<IMapService>().GetRewardsForSelectedTier();
				GiveLevelRewards(LastWonRewards);
				// A won round cancels any pending life loss without saving, because the SaveState
				// below writes it anyway.
				SetLifeLossPending(false, false);

				ServiceLocator.Get<ITrackingService>().TrackLevelRewardsWon(LastWonRewards);
			}
			else
			{
				LastWonRewards = null;
				BonusRewardsByType = null;

				UseLife();
			}

			ServiceLocator.Get<IMapService>().FinishSelectedLevel(outcome, score);
			// Must run after FinishSelectedLevel so the factory closest to the just-finished node
			// is looked up, and before SaveState so build progress is persisted.
			var factoryBuilt = GiveFactoryResources();

			SaveState();

			if (factoryBuilt)
			{
				var node = ServiceLocator.Get<IMapService>().SelectedNode;
				JPDebug.Assert( node != null && node.NodeConfig.factoryNode != null, "PlayerStateService: Built factory but node no longer selected wtf." );

				ServiceLocator.Get<ITrackingService>().TrackSpendingOnFactory( new NodePath( node.BranchName, node.Index ), node.NodeConfig.factoryNode, 0 );
			}

			OnPlayerStateLevelFinishUpdate();
		}


		private void TrackMergedRewardsWon( List< Resource > wonResources, Dictionary< ResourceType, Resource > bonusByType )
		{
			List< Resource > list = new List< Resource >();
			foreach ( var resource in wonResources )
			{
				int bonusAmount = 0;
				// Bonus is added per type only when the bonus dictionary has that type, e.g. 50
				// won plus 10 bonus is tracked as 60.
				if ( bonusByType != null && bonusByType.ContainsKey( resource.type ) ) bonusAmount = bonusByType[ resource.type ].amount;

				list.Add( new Resource( resource.type, resource.amount + bonusAmount ) );
			}
			ServiceLocator.Get<ITrackingService>().TrackLevelRewardsWon( list );
		}

		private float CalculateAndCheckBonusRatio(int movesLimit, int movesLeft)
		{
			// A zero limit would divide by zero, so it yields no bonus.
			if (movesLimit == 0)
			{
				return 0;
			}

			var ratio = (float)movesLeft / (float)movesLimit;

			if (ratio < 0f || ratio > 1f)
			{
				JPDebug.LogWarning("PlayerStateService", string.Format("Invalid bonus calculation; moves left / limit: {0} / {1}", movesLeft, movesLimit));
				// Out-of-range input is clamped, e.g. 12 left of 10 gives 1.
				ratio = Mathf.Clamp01(ratio);
			}

			return ratio;
		}

		private Dictionary<ResourceType, Resource> CalculateBonusSoftCurrency(int movesLimit, int movesLeft)
		{
			var bonusDict = new Dictionary<ResourceType, Resource>();
			var ratio = CalculateAndCheckBonusRatio(movesLimit, movesLeft);

			// Fractions are truncated when cast below, e.g. ratio 0.25 × factor 30 = 7.5 gives 7.
			// Every soft currency in LastWonRewards gets the same amount; this throws if
			// LastWonRewards is null.
			float bonusAmount = ratio * MetaGameConfig.BonusSoftCurrencyFactor;

			foreach (var item in LastWonRewards)
			{
				if (item.IsSoftCurrency())
				{
					bonusDict.Add(item.type, new Resource(item.type, (int)bonusAmount));
				}
			}
			return bonusDict;
		}


		public PlayerState GetCurrentPlayerState()
		{
			// Returns a copy, so changes made by callers do not touch the live state.
			return new PlayerState(_playerState);
		}


		public LocalizationConstants.Language Language
		{
			get { return _playerState.Language; }
			set { _playerState.Language = value;}
		}

		public int GetCurrentAreaID()
		{
			return _playerState.CurrentAreaID;
		}

		public void SetCurrentAreaID(int value)
		{
			_playerState.CurrentAreaID = value;
		}

		public GeneralNodeState GetNodeState(string branchName, int index, MapNodeType type = MapNodeType.Level)
		{
			return _playerState.NodeStates.GetState(branchName, index, type);
		}

		public bool HasEnoughResource(Resource resource)
		{
			return _playerState.HasEnoughResource(resource);
		}

		public bool HasEnoughResources(List<Resource> resources)
		{
			return _playerState.HasEnoughResources(resources);
		}

		public int GetCurrentResourceAmount(ResourceType type)
		{
			return _playerState.GetCurrentResourseAmount(type);
		}

		public void GivePlayerResources(List<Resource> resources)
		{
			_playerState.AddResources(resources);
			OnInventoryStateChange();
		}

		public bool TakePlayerResources(List<Resource> resources)
		{
			var result = _playerState.RemoveResources(resources);

			if (result)
			{
				OnInventoryStateChange();
			}

			return result;
		}

		public void ResetPlayerState(bool onlyClear = false, bool prioritizeInMerge = true)
		{		
			// Rebuilds lives config and raises the inventory event unless onlyClear is set; the
			// level-finish event is raised either way.
			_playerState = PlayerState.CreateNewPlayerState( prioritizeInMerge );

            if (onlyClear == false)
            {
                ConfigureLives();
			    OnInventoryStateChange();
            }

			OnPlayerStateLevelFinishUpdate();
		}

		public void ResetCurrentWorldProgress(IEnumerable<MapBranchConfig> branchesUsedInCurrentWorld)
		{
		    _playerState.NodeStates.RemoveBranches(branchesUsedInCurrentWorld);

			ResetCurrentWorldSoftCurrencies();

			OnPlayerStateLevelFinishUpdate();
		}


		private void ResetCurrentWorldSoftCurrencies()
		{
			// Uses the last played world, so this must run before LastPlayedWorldID is changed to
			// the new world.
			var worldID = LastPlayedWorldID;
			var allcurrencyTypesForOldWorld = SoftCurrency.GetAllSoftCurrenciesForWorld(worldID);
			foreach (var type in allcurrencyTypesForOldWorld)
			{
				_playerState.ResetResource(type);
			}
		}


		public void ReplacePlayerState(PlayerState playerState)
		{
			if (playerState != null)
			{
				_playerState = playerState;
				// Any waiting server result is dropped, because the replacement takes precedence
				// over it.
				_mergedStateWaiting = null;
				SaveState(false);
			}
		}

		public void MigrateToCurrentState( Alsanor.Services.Core.Data.ISbsData sbsData )
		{
			if ( _store != null ) 
				_store.Migrate( sbsData );
		}

		public void SaveMetaTutorialProgress(string tutorialName, int stepToContinueFrom)
		{
			var optionalSavedStep = StepToContinueMetaTutorial( tutorialName );

			// Skips the write when the same step is already stored.
			if (optionalSavedStep.HasValue && optionalSavedStep.Value == stepToContinueFrom)
			{
				// skip save since no change was made
				return;
			}

			if (_playerState.MetaTutorialsSeen == null)
			{
				_playerState.MetaTutorialsSeen = new Dictionary<string, int>();
			}

            _playerState.MetaTutorialsSeen[tutorialName] = stepToContinueFrom;
			SaveState(false);
		}

		public Option<int> StepToContinueMetaTutorial(string tutorialName)
		{
			if (_playerState.MetaTutorialsSeen != null && _playerState.MetaTutorialsSeen.ContainsKey(tutorialName))
			{
				return _playerState.MetaTutorialsSeen[tutorialName];
			}
			return Option.None;
		}

        public void SetLifeLossPending(bool state, bool saveImmediately)
        {
            if (_playerState.PendingLifeLoss == state)
            {
                return;
            }

            _playerState.PendingLifeLoss = state;

            if (saveImmediately)
            {
                SaveState(false);
            }
        }

		public bool HasFutureTimeStamp()
		{
			return _playerState.FutureTimeStamped;
		}


		public void SetTimeStampToPast()
		{
			_playerState.SetTimeStamp(JPTime.epochStart);
		}

		/// <summary>
		/// Returns true if the tutorial by name `name` has already been finished
		/// </summary>
		public bool IsTutorialFinished(string name)
		{
		    return _playerState.InGameTutorialState.IsTutorialFinished(name);
		}

		/// <summary>
		/// Marks the tutorial by name `name` as finished
		/// </summary>
		public void MarkTutorialFinished(string name)
		{
			_playerState.InGameTutorialState.MarkTutorialFinished( name );
			SaveState(false);
		}

		public void ClearTutorialsFinished()
		{
			_playerState.InGameTutorialState.ClearTutorialsFinished();
			SaveState(false);
		}

		/// <summary>
		/// Check if a feature is already unlocked (based on nodestates)
		/// </summary>
		public bool IsFeatureUnlocked(Feature feature)
		{
		    Option<NodePath> node;
			switch (feature)
			{
				// special case for soft currency
				case Feature.SoftCurrencyA:
				case Feature.SoftCurrencyB:
				case Feature.SoftCurrencyC:
				    var type = SoftCurrency.GetSoftCurrencyTypeForFeature(feature);
				    var pathToCurrencyUnlock = ServiceLocator.Get<IMapService>().TryGetNodePathThatUnlocks(type);
                    node = pathToCurrencyUnlock.HasValue ? new Option<NodePath>(pathToCurrencyUnlock.Value) : Option.None;
                    break;

				default:
			        node = FeatureUnlockConfig.GetNodeThatUnlocks(feature);
					break;
			}

            NodePath path;
		    if (node.TryGetValue(out path))
		    {
		        var state = _playerState.NodeStates.GetAnyState(path.BranchName, path.Index);
		        return state.IsCompleted;
		    }

		    // no node for this feature found means it is not yet unlocked.
			return false;
		}

        #endregion

		#region Private methods

		void LoadState()
		{
			_playerState = _store.ReadData();
			
			if (_playerState == null)
				_playerState = new PlayerState();
		}

		/// <summary>
		/// Save the current local state, and optionally calls a sync. If sync is true, there may be a temp state
		/// that this function takes into account. Ignoring the sync flag would break the "logic flow", for example,
		/// if we were waiting to sync the level we have just played, SaveState(false) would not know that we are actually
		/// in the process of waiting for a sync, and would save/persist the wrong state.
		/// </summary>
        public void SaveState(bool updateProgress = true, bool sync = false)
        {
			// Update data before saving
			if (updateProgress)
			{
				UpdatePlayerStateWithCurrentProgression();
			}

			// Do a check to see if we already have a pending merge (we've waiting for one, and we got one, but MapSceneController hasn't picked up on it yet, and forced the user to one or
			// the other).
		    if ( sync && HasPendingUserState())
		    {
			    // Force it to merge now before we save.
			    DoMergeStates();
		    }

			// We're going to save; let's check if the time stamp was manipulated.
			CheckForTimeStampManipulation();

			// Stamp before saving
		    _playerState.SetTimeStamp(System.DateTime.UtcNow);

			_store.WriteData(_playerState);

			if ( sync )
			{
				SyncUser();
			}
        }

	    private void CheckForTimeStampManipulation()
	    {
			// We've already detected manipulation once before; keep it in that state until we get some new state which replaces it.
		    if ( _playerState.FutureTimeStamped )
		    {
			    return;
		    }

		    if ( _playerState.TimeStamp > System.DateTime.UtcNow )
		    {
				_playerState.FutureTimeStamped = true;
		    }
	    }

	    private void DoMergeStates()
		{
			if (_mergedStateWaiting != null)
			{
				LogMerge(_playerState, _mergedStateWaiting);
				_playerState = PlayerState.MergeStates(_playerState, _mergedStateWaiting);
				_mergedStateWaiting = null;
			}
		}

		private void LogMerge(PlayerState myState, PlayerState theirState)
		{
			string myString = string.Format("Local: {0}, HC: {1}, priority: {2}", myState.TimeStamp.ToString(), myState.GetCurrentResourseAmount(ResourceType.HardCurrency), myState.PrioritizeInMerge);
			string theirString = string.Format("Remote: {0}, HC: {1}, priority: {2}", theirState.TimeStamp.ToString(), theirState.GetCurrentResourseAmount(ResourceType.HardCurrency), theirState.PrioritizeInMerge);

			JPDebug.LogInfo(string.Format("PlayerStateService: Merge {0} // {1}", myString, theirString));
		}

		public bool HasPendingUserState()
		{
			return _mergedStateWaiting != null;
		}

		public bool SyncWithServer()
		{
			bool result;

			if (HasPendingUserState())
			{
				// We have a pending state already that we've retrieved, but we may not have been able to set it, because we merely returned control into a scene that didn't support/respect the pending state.
				DoMergeStates();

				// Then we should not make any more syncs, but instead save immediately.
				// Player's won't realize they gained HC, but it should be guaranteed to persist.
				SaveState(true, true);
				result = true;
			}
			else
			{
				// We can simply sync now, and merge with the server, and the complete handler in this case can be a NOOP.
				SyncUser();
				result = false;
			}
			return result;
		}

		public void MergePendingStateAndSaveWithoutSync()
		{
			if ( _mergedStateWaiting != null )
			{
				DoMergeStates();
				// The map service is reinitialized after the merge so that the progression written
				// on save is taken from the merged node states.
				Init.InitializeMapService( true );
				SaveState( true, false );				
			}
		}

		public void SyncUser(System.Action<bool> completionHandler = null, bool forceImmediateUse = false)
		{	
			// It's best not to sync when we're not logged in, in case a user has decided to play without connection to unlock boosters for example.
			if (!ServiceLocator.Has< ISBSCoreService >() || ServiceLocator.Get< ISBSCoreService >().state != AuthState.Authenticated)
			{
				if ( completionHandler != null ) completionHandler( false );
				return;
			}

			// Completion runs on the main thread. A merged result replaces the state at once only
			// when forceImmediateUse is set; otherwise it waits in _mergedStateWaiting until a
			// merge call or SaveState with sync.
			_store.Sync( _playerState ).QueueOnMainThread
			(
				delegate( SbsWriteResult result )
				{
					var mergedSbsData = result.MergedSbsData;
					if ( mergedSbsData != null && mergedSbsData.Data != null )
					{
						var mergedState = JsonWrapper.DeserializeObject<PlayerState>( mergedSbsData.Data );

						if ( forceImmediateUse )
						{
							_playerState = mergedState;
							_mergedStateWaiting = null;
						}
						else
						{
							_mergedStateWaiting = mergedState;
						}
					}
					// We merely return the result we receive.
					if ( completionHandler != null ) completionHandler( true );
				},
				delegate ( System.Exception error )
				{
					JPDebug.AddBreadcrumb(" " + error.Message + " " + error);
					if ( completionHandler != null ) completionHandler( false );
				},
				null
			);
		}

		void UpdatePlayerStateWithCurrentProgression()
		{
			_playerState.CurrentAreaID = ServiceLocator.Get<IMapService>().SelectedAreaID;
			var allUnlockedAreas = ServiceLocator.Get<IMapService>().GetAllUnlockedAreas();
			_playerState.MergeIntoNodeState(allUnlockedAreas);
		}

		#region Resources

		public void GiveLevelRewards( List<Resource> wonResources )
		{
			// Prepare for factories being built.
			foreach( var res in wonResources )
			{
				// Check for mid-currency
				if ( res.type == ResourceType.MidCurrency )
				{
					FactoryRewards.Add(res);
				}
				else
				{
					// We already counted the last round; a lossy play never gave any rewards, and took lives instead.
					_playerState.AddResource( res );
					OnInventoryStateChange();
				}
			}
		}

		public void GiveLevelBonusRewards(Dictionary<ResourceType, Resource> bonusRewardsByType)
		{
			foreach (var res in bonusRewardsByType)
			{
				// We already counted the last round; a lossy play never gave any rewards, and took lives instead.
				_playerState.AddResource(res.Value);
				OnInventoryStateChange();
			}
		}

		// Returns true if factory was built.
		private bool GiveFactoryResources()
		{
			var factoryBuilt = false;

			var currentNode = ServiceLocator.Get<IMapService>().SelectedNode;
			var factory = ServiceLocator.Get<IMapService>().TryGetClosestFactoryToNode(currentNode);

			// Without a factory nearby, the collected mid-currency is still cleared below and
			// therefore lost.
			if (factory.HasValue && FactoryRewards.Count > 0)
			{
				var node = factory.Value;
				if (node.State.FactoryState == null)
				{
					// The factory is unlocked first so that FactoryState exists before progress is
					// added.
					node.State.Unlock(MapNodeType.Factory, true);
				}

				foreach (var res in FactoryRewards)
				{
					// Check if the factory is already built, in which case we're done, or if we should break in the loop, if we've just built it.
					if (node.State.FactoryState.IsBuilt) break;

					node.State.FactoryState.IncreaseBuildProgress(res);

					// Check if we've now built the factory.
					if (node.GetFactoryBuildCost().amount <= node.State.FactoryState.BuildProgress.amount)
					{
						// Built it.
						ServiceLocator.Get<IMapService>().BuildFactory(node.AreaID, node.BranchName, node.Index);

						// We've built it, and we're done.
						factoryBuilt = true;
					}
				}
			}

			// Always cleared so rewards from this level never carry over to the next one.
			FactoryRewards.Clear();

			return factoryBuilt;
		}

		#endregion


        #region Lives


		public int GetLivesAmount()
        {
            return _playerState.lives.GetAmount();
        }

        public Option<int> GetLivesSecondsUntilRenew()
        {
            return _playerState.lives.SecondsUntilRenew();
        }

        /// <summary>
        /// Clears the pending flag first so that ConfigureLives on the next start does not subtract
        /// this same life a second time.
        /// </summary>
        public void UseLife()
        {
            SetLifeLossPending(false, false);
            _playerState.UseLife();
            SaveState();
        }

        public bool HasLives()
        {
            return _playerState.HasLives();
        }

        public bool HasUnlimitedLives()
        {
            return _playerState.HasUnlimitedLives();
        }


        public int GetUnlimitedLivesSecondsLeft()
        {
            return _playerState.UnlimitedLives.SecondsLeft;
        }


        public void RefillLives()
        {
            _playerState.lives.Refill();
            SaveState();
        }


        public void AddLives(int amount)
        {
            _playerState.lives.Add(amount);
            SaveState();
        }


        /// <summary>
        /// Runs on both pause and resume; it saves without updating progression from the map.
        /// </summary>
        private void UpdateCountdownDeltas()
        {
            _playerState.UnlimitedLives.UpdateDelta();
            SaveState(false);
        }


        private void ConfigureLives()
        {
            // Lives have a lower limit of 1 and renew up to LivesRenewLimit every
            // LivesRenewInterval, both taken from MetaGameConfig.
            _playerState.lives.ConfigureLimits(1, MetaGameConfig.LivesRenewLimit, MetaGameConfig.LivesRenewInterval);

            // Subtract lives that where lost while app wasn't running. Prevents cheat by player to kill the
            // app to prevent lives or boosters from being removed if a round was completed.
            if (_playerState.PendingLifeLoss && _playerState.lives.amount > 0)
            {
                _playerState.PendingLifeLoss = false;
                _playerState.lives.Subtract(1, JPTime.CustomTimeStamp(_playerState.TimeStamp));
            }
        }
		#endregion

		#region Boosters

	    public int GetBoostAmount(BoostType boostType)
		{
			var resourceType = Resource.ResourceForBoostType(boostType);
			return GetCurrentResourceAmount(resourceType);
		}


		public void UseBoost(BoostType boostType)
		{
			_playerState.RemoveResource(new Resource(Resource.ResourceForBoostType(boostType), 1));
			SaveState();
		}



		#endregion

		#endregion

		#region Delta


		public void ResetDelta()
		{
			_playerState.ResetDelta();
		}

		public int GetLivesAmountDelta()
		{
			return _playerState.lives.GetAmountDelta();
		}

		public int GetCurrentResourceAmountDelta(ResourceType type)
		{
			return _playerState.GetResourceAmountDelta(type);
		}
		#endregion

		#region User Type
        public bool IsPayer()
		{
			return _playerState.IsPayer;
        }

		public void MarkUserAsPayer()
		{
			// Not saved here; this only persists on the next SaveState.
			_playerState.IsPayer = true;
		}

		public int GetMaxLevelUnlocked()
		{
			return _playerState.HighestUnlockedLevelNumber;
		}

		#endregion

		#region Mission Models

		public bool MetsRequirements(PlayerRequirements requirements)
		{
			if (requirements == null)
			{
				return true;
			}

			var playerCurrentLevel = GetMaxLevelUnlocked();

			// A limit of zero or below means no bound on that side.
			if (requirements.MinLevel > 0 && playerCurrentLevel < requirements.MinLevel)
			{
				return false;
			}

			if (requirements.MaxLevel > 0 && playerCurrentLevel > requirements.MaxLevel)
			{
				return false;
			}

			if (requirements.PayerType == PayerType.Payer && !IsPayer())
			{
				return false;
			}

			if (requirements.PayerType == PayerType.NonPayer && IsPayer())
			{
				return false;
			}

			return true;
		}

		public bool TryClaimMissionReward(string missionId, Resource reward)
		{
			var claimed = _playerState.TryClaimMissionReward(missionId, reward);

			if (claimed)
			{
				SaveState(updateProgress: false);
			}

			return claimed;
		}

		#endregion
	}
}
