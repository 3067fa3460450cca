/*
 * Upgrades player data from format version 2 to 3 by turning finished level tiers into currency.
 * It deserializes the data into a PlayerState and sums each level's finished tier per world. World
 * 1's sum becomes SoftCurrencyA and world 2's becomes SoftCurrencyB. It then sets the post-update
 * popup flag, reserializes the state and sets the version to 3. Data at any other version is left
 * untouched.
 */
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Services.Core.Data;


namespace DorlaRia
{
	/// <summary>
	/// Migrate players to the star system.
	/// </summary>
	public class PSMigration2to3 : BaseMigration
	{
		public override int FromVersion { get { return 2; } }
		public override int ToVersion { get { return 3; } }
		
		public override string Purpose() { return "Migrate players to the star system."; }
		public override void Migrate(ISbsData data)
		{
			
			if (data.FormatVersion != this.FromVersion)  return;
			
			var playerState = JsonWrapper.DeserializeObject<PlayerState>(data.Data);
			var starsPerWorld = CountStars(playerState);
			var oldInventory = playerState.Inventory;
			
			// These lines overwrite any existing amounts rather than add to them. For example,
			// star totals {1: 7, 2: 3} give SoftCurrencyA 7 and SoftCurrencyB 3.
			oldInventory.ResByType[ResourceType.SoftCurrencyA] = new Resource(ResourceType.SoftCurrencyA, starsPerWorld[1]);
			oldInventory.ResByType[ResourceType.SoftCurrencyB] = new Resource(ResourceType.SoftCurrencyB, starsPerWorld[2]);
			
			DorlaRia.API.LifeCycle.NeedsToShowPostUpdatePopup = true;
			
			data.Data = JSON.Serialize(playerState, false);
			data.FormatVersion = this.ToVersion; // Assure that the data version is up-to-date
		}
		
		
		public static Dictionary<int, int> CountStars(PlayerState state)
		{
			int starsInFirstWorld = 0, starsInSecondWorld = 0;
			
			// Missing state returns both keys at 0, so the caller's lookups of keys 1 and 2 still
			// succeed.
			if (state == null || state.NodeStates == null || state.NodeStates.Levels == null)
				return new Dictionary<int, int> {{1, starsInFirstWorld}, {2, starsInSecondWorld}};
			
			foreach (var stateByBranch in state.NodeStates.Levels.NodeStatesByBranch)
			{
				
				var isFirstWorld = NodePath.IsInFirstWorld(stateByBranch.Key);
				
				foreach (var stateByLevel in stateByBranch.Value)
				{
					var completedTier = stateByLevel.Value.LastTierFinished;
					
					// Every branch outside the first world counts toward key 2. For example,
					// first-world levels finished at tiers 3 and 2 give 5 for key 1.
					if (isFirstWorld) { starsInFirstWorld += completedTier; }
					else { starsInSecondWorld += completedTier; }
				}
			}
			
			
			return new Dictionary<int, int>
			{
				{1, starsInFirstWorld},
				{2, starsInSecondWorld}
			};
		}
		
	}
}
