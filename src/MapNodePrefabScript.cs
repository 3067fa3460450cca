/*
 * Drives one clickable node on the map. It takes branch, index, position and label from a config
 * or a node model, registers itself with a MapNodeMonitor until destroyed, and shows its
 * interaction state through its Button. When the model carries a snapshot, the node first shows
 * the snapshot and holds the real state as a pending future state. UpdateNodeToFutureState later
 * applies that state after an optional delay, playing a sound on certain transitions. The file
 * also holds RenewingResource, which refills an amount by fixed increments per elapsed interval up
 * to a limit, plus plain resource data types.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using PathologicalGames;
using TMPro;
using Newtonsoft.Json;
using DorlaRia.API;
using Alsanor.Lambda;

namespace DorlaRia
{
    public class MapNodePrefabScript : MonoBehaviour {

		//Node Stuff
		public const string INDEX_FORMAT = "{0}";

        private TextMeshProUGUI _indexLabel;

		/// <summary>
		/// Found among children on first access and then cached; while no label exists, the search
		/// repeats on every access.
		/// </summary>
		public TextMeshProUGUI IndexLabel {
			get {
                return _indexLabel ?? (_indexLabel = GetComponentInChildren<TextMeshProUGUI>());
            }
		}

		[HideInInspector]
		public int AreaID { get; private set; }

		[BranchSelection]
		public string BranchName;

		/// <summary>
		/// Starts at NODE_INDEX_OFFSET (1) until Setup overwrites it; together with BranchName it
		/// forms the key for the monitor registration.
		/// </summary>
		[NodeIndex]
		public int Index = BranchUtils.NODE_INDEX_OFFSET;

		public InteractionState InteractionState { get; private set; }

		private NextNodes _nextNodes;
		/// <summary>
		/// Created on first read, so the getter never returns null.
		/// </summary>
		public NextNodes NextNodes {
			get { 
				return (_nextNodes ?? (_nextNodes = new NextNodes()));
			}
			private set {
				_nextNodes = value;
			}
		}

		[HideInInspector] public bool IsRoot = false;	


		/// <summary>
		/// False while a future state from a snapshot is still waiting to be applied;
		/// UpdateNodeToFutureState skips all work when this is true.
		/// </summary>
		[JsonIgnore]
		protected bool _visualsUpToDate = false;

		/// <summary>
		/// Current image from SetButtonImage, swapped in by DoUpdateToFutureState once the pending
		/// update runs.
		/// </summary>
		[JsonIgnore]
		private Image _futureImage;

		/// <summary>
		/// Full node state kept while the snapshot is shown; cleared after DoUpdateToFutureState
		/// applies it.
		/// </summary>
		[JsonIgnore]
		private GeneralNodeState _futureState;

		[JsonIgnore]
		private bool _highlighted;

		/// <summary>
		/// Pooled highlight effect instance; at most one exists per node, and it is null when none
		/// is spawned.
		/// </summary>
		private Transform _highlightVFX;

		private Button _nodeButton;
		/// <summary>
		/// The Button sits on this node's own GameObject, so hiding NodeButton.gameObject hides the
		/// whole node.
		/// </summary>
		public Button NodeButton {
			get {
                return _nodeButton ?? (_nodeButton = GetComponent<Button>());
            }
		}

		private GameObject _gameObjectContainer;
		public GameObject GameObjectContainer { 
			get { 
                // Expects a direct child named GameObjectContainer; Transform.Find returns null
                // otherwise and the .gameObject access then throws.
                return _gameObjectContainer ?? (_gameObjectContainer = gameObject.transform.Find("GameObjectContainer").gameObject);
            }
		}

        private Transform _cachedTransform;
        public Transform CachedTransform {
			get { 
                return _cachedTransform ?? (_cachedTransform = transform);
            }
        }

		public MapNodeButtonConfig MapNodeButtonConfig {
			get {
				// Built fresh on each read from the current fields and transform; reads
				// transform.parent.name, so the node must have a parent.
				return new MapNodeButtonConfig (AreaID, BranchName, Index, transform.position, IsRoot, transform.parent.name);
			}
		}

		//-------------------------------------------------------
		//#message Funcs
		//-------------------------------------------------------

		protected void OnDestroy() {
			// Teardown stops this component's coroutines, returns the highlight effect to its pool
			// and removes the node from the MapNodeMonitor.
			StopAllCoroutines();
			DespawnHighlight();
            TryRegisterNode(false);
		}

		protected virtual void Update() {
		}
		//-------------------------------------------------------

		public void Setup(MapNodeButtonConfig config, int shownLevelIndex = -1)
        {
            transform.localScale = Vector3.one;
			BranchName = config.BranchName;
			Index = config.Index;
            transform.position = config.Position.ToVector2();
			IsRoot = config.IsRoot;

			if (IndexLabel != null)
			{
				string indexText;
				if (shownLevelIndex != -1)
				{
					indexText = string.Format(INDEX_FORMAT, shownLevelIndex);
				}
				else
				{
					indexText = string.Empty;
				}

				IndexLabel.gameObject.SetActive(!string.IsNullOrEmpty(indexText));

				IndexLabel.text = indexText;
			}

            TryRegisterNode();
        }

		protected IEnumerator WaitForFutureStateUpdate(float delay, Action onUpdateFinished) {
			// A delay of about zero applies the state in the same frame and then yields once
			// before finishing; any other delay waits in scaled game time first.
			if (Mathf.Approximately(delay, 0)) {
				DoUpdateToFutureState(onUpdateFinished);
				yield return null;
				yield break;
			}

			yield return new WaitForSeconds(delay);
			DoUpdateToFutureState(onUpdateFinished);
		}

		/// <summary>
		/// When the visuals are already current, the callback runs synchronously. Otherwise the
		/// wait runs on the shared SimpleCoroutineRunner, not on this node.
		/// </summary>
		public void UpdateNodeToFutureState(float delay, Action onUpdateFinished) {
			if (!_visualsUpToDate) {
				MonoSingletons.Get<SimpleCoroutineRunner>(true).StartCoroutine(WaitForFutureStateUpdate(delay, onUpdateFinished));
			}
			else if (onUpdateFinished != null) {
				onUpdateFinished.Invoke();
			}
        }

		/// <summary>
		/// Order matters here: the sound compares the old InteractionState with the future one
		/// before SetInteractionState overwrites it. The callback runs even when there was no
		/// future state, and _visualsUpToDate ends true either way.
		/// </summary>
		protected virtual void DoUpdateToFutureState(Action onUpdateFinished) {
			if (_futureState != null) {
				PlaySFXOnUpdate(InteractionState, _futureState);
				SetInteractionState(_futureState.InteractionState);
				SetHighlight(_futureState);
            }

			if (_futureImage != null) {
				DoSetButtonImage(_futureImage);
			}

			// This branch and the lines after it do the same steps, so a completed monument
			// behaves like any other state here.
			if (_futureState != null && _futureState.MonumentState != null && _futureState.MonumentState.IsCompleted) {
				_visualsUpToDate = true;
				_futureState = null;

                if (onUpdateFinished != null) {
                    onUpdateFinished();
                }

                return;
			}

			_visualsUpToDate = true;
			_futureState = null;

			if (onUpdateFinished != null) {
				onUpdateFinished.Invoke();
			}
		}

		/// <summary>
		/// Unavailable to anything else plays the pop sound. Otherwise, a change into Unlocked
		/// plays the unlock sound only when the state deduces as a ResourceCard. futureState must
		/// be non-null.
		/// </summary>
		protected void PlaySFXOnUpdate(InteractionState currentState, GeneralNodeState futureState) {
			if (currentState == DorlaRia.InteractionState.Unavailable && futureState.InteractionState != DorlaRia.InteractionState.Unavailable) {
				// NodePop_fat
				ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_JELLY_POP_FAT);
			}
			else if (currentState != DorlaRia.InteractionState.Unlocked && futureState.InteractionState == DorlaRia.InteractionState.Unlocked) {
				if (TryDeduceNodeTypeFromState(futureState) == MapNodeType.ResourceCard) {
					// Unlock Resoucre Card
					ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UNLOCK_RESCARD);
				}
			}
		}

		/// <summary>
		/// Returns the first sub-state that is set, in the fixed order Boost, Factory,
		/// ResourceCard, Monument, Level. A state holding both FactoryState and LevelState gives
		/// Factory; with none set it gives None.
		/// </summary>
		protected MapNodeType TryDeduceNodeTypeFromState(GeneralNodeState state) {
			if (state.BoostNodeState != null) {
				return MapNodeType.Boost;
			}
			else if (state.FactoryState != null) {
				return MapNodeType.Factory;
			}
			else if (state.ResourceCardState != null) {
				return MapNodeType.ResourceCard;
			}
			else if (state.MonumentState != null) {
				return MapNodeType.Monument;
			}
			else if (state.LevelState != null) {
				return MapNodeType.Level;
			}

			return MapNodeType.None;
		}

        private void TryRegisterNode(bool add = true)
        {
            // Does nothing without a MapNodeMonitor, and uses BranchName and Index as they are at
            // the time of the call.
            if (MonoSingletons.Has<MapNodeMonitor>())
            {
                if (add)
                {
                    MonoSingletons.Get<MapNodeMonitor>(true).Register(BranchName, Index, this);
                }
                else
                {
                    MonoSingletons.Get<MapNodeMonitor>(true).UnRegister(BranchName, Index, this);
                }
            }
        }

		public virtual void SetupWithNodeModel(NodeModel node) {
			// The parent name is passed empty; node.State must be non-null. With a snapshot, its
			// interaction state and highlight are shown now and the full state waits for
			// UpdateNodeToFutureState; without one, the state is shown directly and marked
			// current.
			Setup (new MapNodeButtonConfig (node.AreaID, node.BranchName, node.Index, node.Position, node.IsRoot, string.Empty), node.ShownLevelIndex);

			if (node.State.Snapshot != null) {
				_visualsUpToDate = false;
				_futureState = node.State;
				SetInteractionState (node.State.Snapshot.InteractionState);
				SetHighlight (node.State.Snapshot);
            }
            else {
				_visualsUpToDate = true;
				_futureState = null;
				SetInteractionState (node.State.InteractionState);
				SetHighlight (node.State);
            }

			SetArea (node.AreaID);
		}

		private void SetHighlight(GeneralNodeState state) {
			// A highlight needs both a state that deduces as Level and NeedsHighlight.
			_highlighted = TryDeduceNodeTypeFromState(state) == MapNodeType.Level && state.NeedsHighlight;
			ForceHighlight(_highlighted);
		}

		private void ForceHighlight(bool highlighted) {
			// Spawns from the "MapPool" pool only if no effect is held yet, so repeated true calls
			// keep the existing one; it is placed at the node's local origin at scale 1.
			if (highlighted && _highlightVFX == null) {
				_highlightVFX = PoolManager.Pools["MapPool"].Spawn(VFXConfig.VFX_NODE_HIGHLIGHT);
				_highlightVFX.SetParent(transform);
				_highlightVFX.transform.localPosition = Vector3.zero;
				_highlightVFX.transform.localScale = Vector3.one;
			}

			if (!highlighted) {
				DespawnHighlight();
			}
		}

		private void DespawnHighlight() {
			// Despawns only while the pool still exists and still counts the effect as spawned.
			// Otherwise the reference is kept as it is. Reparenting to the pool first keeps the
			// effect from being destroyed with this node.
			if (_highlightVFX != null && PoolManager.Pools.ContainsKey("MapPool") && PoolManager.Pools["MapPool"].IsSpawned(_highlightVFX)) {
				_highlightVFX.SetParent(PoolManager.Pools["MapPool"].transform);
				PoolManager.Pools["MapPool"].Despawn(_highlightVFX);
				_highlightVFX = null;
			}
		}

		public void SetInteractionState(InteractionState state) {
			InteractionState = state;
			// Each call resets the button to interactable. Unavailable then deactivates the node's
			// own GameObject, together with its label and highlight.
			NodeButton.interactable = true;

			if (InteractionState == InteractionState.Unavailable) {
				NodeButton.gameObject.SetActive(false);
			}
			else {
				NodeButton.gameObject.SetActive (true);
			}
		}
		
		public void SetArea(int areaID)
		{
			AreaID = areaID;
		}

		/// <summary>
		/// The current image is always stored as the future image. A snapshot image, when given, is
		/// shown now and replaced by the current one on the next future-state update.
		/// </summary>
		public virtual void SetButtonImage(Image currentImage, Image snapshotImage = null) {
			_futureImage = currentImage;
			if (snapshotImage == null) {
				DoSetButtonImage(_futureImage);
			}
			else {
				DoSetButtonImage(snapshotImage);
			}
		}

		private void DoSetButtonImage(Image image) {
			// Copies sprite and color from the given Image and resizes to native size; a null
			// image deactivates the node's GameObject instead.
			if (image != null) {
				NodeButton.image.sprite = image.sprite;
				NodeButton.image.color = image.color;
				NodeButton.image.SetNativeSize();
				NodeButton.GetComponent<Image>().enabled = true;
			} else {
				NodeButton.gameObject.SetActive(false);
			}
		}

		//-------------------------------------------------------
		//Click Funcs
		//-------------------------------------------------------

		public void OnButtonClick() {
			// Clears the highlight before the click sound and before reporting the area, branch
			// and index to MetaGame.
			ForceHighlight(false);

			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);

			MetaGame.NodeButtonWasPressed(AreaID, BranchName, Index);
		}

    }

    public class BranchSelectionAttribute : PropertyAttribute {
    }

    public class NodeIndexAttribute : PropertyAttribute {
    }

    /// <summary>
    /// Links a node to its successor in the same branch and to the first nodes of side branches.
    /// </summary>
    public class NextNodes {
        public MapNodePrefabScript NextNodeInBranch;
        public List<MapNodePrefabScript> SideNodes;

        public NextNodes() {
            SideNodes = new List<MapNodePrefabScript>();
        }

        public bool HasSideNodes {
            get {
                return SideNodes != null && SideNodes.Count > 0;
            }
        }

        public void Cleanup() {
            // The lambda compares with Unity's overloaded ==, so destroyed nodes are removed as
            // well as true nulls.
            SideNodes.RemoveAll(node => node == null);
        }
    }

    /// <summary>
    /// An amount that regains _renewIncrement for every full _renewInterval elapsed since
    /// LastRenewCycleStart, capped at _renewLimit, with times read from JPTime.Now. Every read or
    /// change first applies any pending renewal.
    /// </summary>
    public class RenewingResource : Resource {
		public const int TIMESTAMP_NOW = -1;
	
        public int LastRenewCycleStart;

        /// <summary>
        /// Net change since ResetDelta, counting renewals, additions and subtractions alike.
        /// </summary>
        [JsonIgnore]
        private int _amountDelta;

        private int _renewLimit;

        private int _renewIncrement;

        private int _renewInterval;

        public RenewingResource(ResourceType resourceType, int Amount, int creationTimeStampAsInt) {
            type = resourceType;
            amount = Amount;
            LastRenewCycleStart = creationTimeStampAsInt;

            _amountDelta = 0;
        }

        public RenewingResource(ResourceType resourceType, int Amount) {
            type = resourceType;
            amount = Amount;
            LastRenewCycleStart = JPTime.Now;

			_amountDelta = 0;
        }

        /// <summary>
        /// Until this runs, the limit, increment and interval are all 0.
        /// </summary>
        public void ConfigureLimits(int renewIncrement, int renewLimit, int renewInterval) {
            _renewIncrement = renewIncrement;
            _renewLimit = renewLimit;
            _renewInterval = renewInterval;
        }

        public Option<int>  SecondsUntilRenew() {
            RenewTillLimit();
            if (RenewLimitReached()) {
                return Option.None;
            }

            // Example: cycle start 100, interval 30, now 115 gives 15. At or above the limit the
            // result is None.
            return Option.Create((LastRenewCycleStart + _renewInterval) - JPTime.Now);
        }

        public int GetAmount() {
            RenewTillLimit();
            return amount;
        }

        public void Subtract(int toSubstract, int timeStamp  = TIMESTAMP_NOW) {
            // With TIMESTAMP_NOW a pending refill is applied first. If the amount was full, the
            // cycle restarts now, so the next refill comes one full interval later. An explicit
            // timestamp sets the cycle start without refilling.
            if (timeStamp == TIMESTAMP_NOW) {
                RenewTillLimit();
                if (RenewLimitReached()) {
                    LastRenewCycleStart = JPTime.Now;
                }
            }
            else {
                LastRenewCycleStart = timeStamp;
            }

            amount -= toSubstract;
            _amountDelta -= toSubstract;
        }

        /// <summary>
        /// No cap applies: amount 5 with limit 5 plus 3 gives 8.
        /// </summary>
        public void Add(int toAdd) {
            RenewTillLimit();
            amount += toAdd;
            _amountDelta += toAdd;
        }

        public void Refill() {
            RenewTillLimit();
            // Goes through Add so the top-up shows in the delta; an amount already at or above the
            // limit is left as it is.
            int missingAmount = _renewLimit - amount;
            if (missingAmount > 0) {
                Add(missingAmount);
            }
        }

        private bool RenewLimitReached() {
            return amount >= _renewLimit;
        }

        /// <summary>
        /// Example: limit 5, increment 1, interval 10, amount 2, start 100, now 135. Three steps
        /// give 3, 4, 5 with starts 110, 120, 130, then the limit stops the loop. Had time run out
        /// first, the leftover would stay counted because the start is set to now minus the
        /// remainder.
        /// </summary>
        private void RenewTillLimit() {
            int now = JPTime.Now;
            int deltaTimeToAdd = now - LastRenewCycleStart;
            int oldAmount = amount;

            while ((!RenewLimitReached()) && (deltaTimeToAdd >= _renewInterval)) {
                amount += _renewIncrement;
                amount = Mathf.Min(amount, _renewLimit);
                deltaTimeToAdd -= _renewInterval;

                // When the limit is reached, the start stays at the last step; Subtract resets it
                // to now when spending from full.
                LastRenewCycleStart = now - deltaTimeToAdd;
            }

			_amountDelta += amount - oldAmount;
        }

		public void ResetDelta() {
			_amountDelta = 0;
		}

		public int GetAmountDelta() {
			return _amountDelta;
		}
    }
    
    public class ResourceBuildCostConfig {
		public ResourceType resource;
		public int currentAmount = 0;
		public int neededAmount = 0;
	}

    /// <summary>
    /// Binary serialization skips currencyIconName, so a DeepCopy of a Resource comes back with it
    /// null.
    /// </summary>
    [Serializable]
	public class Resource : IValidatable {
		public static int DEFAULT_REWARD_TIER_ONE = 1;
		public static int DEFAULT_REWARD_TIER_TWO = 3;
		public static int DEFAULT_REWARD_TIER_THREE = 6;

        public ResourceType type;
		public int amount;
		[System.NonSerialized]
		public string currencyIconName;

		public Resource() {
            Init(ResourceType.HardCurrency, 0, null);
        }

		public Resource(Resource resource) {
			Init(resource.type, resource.amount, resource.currencyIconName);
		}

		/// <summary>
		/// Tiers 1–3 give HardCurrency in the amounts held by the static tier fields (1, 3 and 6 as
		/// initialized); any other tier throws ConfigException.
		/// </summary>
		public static Resource CreateDefaultRewardForTier(int tier) {
			switch(tier) {
			case 1:
				return new Resource(ResourceType.HardCurrency, DEFAULT_REWARD_TIER_ONE);
			case 2:
				return new Resource(ResourceType.HardCurrency, DEFAULT_REWARD_TIER_TWO);
			case 3:
				return new Resource(ResourceType.HardCurrency, DEFAULT_REWARD_TIER_THREE);
			default:
				throw new ConfigException("Resource: trying to get default rewards for invalid tier: " + tier);
			}
		}

		public Resource(ResourceType t, int a)
		{
			Init(t, a, ResourceLocator.GetSpriteNameForResource(t));
		}

		public Resource(ResourceType t, int a, string icon)
		{
			Init(t, a, icon);
		}

		private void Init(ResourceType t, int a, string icon) {
    		type = t;
    		amount = a;
    		currencyIconName = icon;
		}

		public override string ToString() {
			// Amount 3 of HardCurrency reads "3 HardCurrencys".
			return string.Format("{0} {1}s", amount, type);
		}

		public static ResourceType ResourceForBoostType(BoostType boostType) {
			switch (boostType) {
			case BoostType.Grow:
				return ResourceType.GrowBoost;
			case BoostType.Meteor:
				return ResourceType.MeteorBoost;
			case BoostType.Swap:
				return ResourceType.SwapBoost;
			default:
				return ResourceType.None;
			}
		}

		public static void ApplyAmountMultiplier(Resource resource, float multiplier) {
			// Infinite, NaN, zero and negative multipliers leave the amount unchanged.
			if (float.IsInfinity(multiplier) || float.IsNaN(multiplier) || multiplier <= 0) {
				return;
			}

			// Mathf.RoundToInt rounds halves to even: amount 3 times 1.5 is 4.5, which gives 4.
			int adjustedAmount = Mathf.RoundToInt(resource.amount * multiplier);
			resource.amount = adjustedAmount;
		}
		
		public bool IsSoftCurrency() {
            return SoftCurrency.IsSoftCurrency(type);
        }
	}

	[Serializable]
	public class ResourcePack : IValidatable {
		public readonly Resource Cost;
		public readonly Resource Content;

		public ResourcePack(Resource cost, Resource content) {
			Cost = cost;
			Content = content;
		}
	}
}
