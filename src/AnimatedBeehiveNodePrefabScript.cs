/*
 * Drives a map node drawn as a beehive factory. It extends the base animated node with an Upgrade
 * animation, sprites chosen by the factory's resource type and tier, a build-cost label, an
 * upgrade button and a production bar. Setup runs the base flow, whose SetInitialState override
 * refreshes the tier-based visuals through UpdateBeehiveState. It then starts a once-per-second
 * scheduled tick that refills the bar. The cached tier in _upgradeLevel indexes the sprite arrays,
 * and the tick handle in _tickingActionID is cancelled when the component is disabled.
 */
namespace DorlaRia
{
	using System;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	public class AnimatedBeehiveNodePrefabScript : AnimatedMapNodePrefabScript
	{
		/// <summary>
		/// Seconds between the recurring UpdateProgress calls on the scheduler.
		/// </summary>
		private const float FACTORY_NODE_UPDATE_DELAY = 1;

		public Sprite FactoryLocked;
		public Sprite FactoryUnlocked;
		public GameObject FactoryUpgradeButton;
		public Sprite[] FactoryBuiltSCA;
		public Sprite[] FactoryBuiltSCB;
		public Sprite[] FactoryBuiltSCC;
		public Sprite[] ProgressBarStages;
		public TextMeshProUGUI FactoryText;
		public Image FactoryMidCurrencyIcon;
		public Image FactoryProductionProgress;
		public Image FactoryProductionFrame;
		public FactoryNodeCurrencyBubble CurrencyBubble;

		/// <summary>
		/// Scheduler handle, kept so the recurring tick can be cancelled before rescheduling and on
		/// disable.
		/// </summary>
		private int _tickingActionID;
		private int _upgradeLevel;
		/// <summary>
		/// Maximum fill of the production bar for the current tier, set in UpdateBeehiveState.
		/// </summary>
		private float _upgradeLevelProportion;

		protected void PlayBuildSFX()
		{
			if (TargetAnimationState == AnimatedNodeStates.Build)
			{
				ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_REBUILD_FACTORY);
			}
		}

		protected override void SetInitialState()
		{
			base.SetInitialState();

			UpdateBeehiveState();

			// Upgrade is chosen only by this class's CheckForStateTransition, so the base
			// SetInitialState has no branch for it and the animator is set here.
			if (TargetAnimationState == AnimatedNodeStates.Upgrade)
			{
				Animator.SetInteger(TriggerName, (int)AnimatedNodeStates.Upgrade);

				// Enable to the next state to calculate the correct mask scale.
				TesterSpriteSwitch spriteSwitch = GetComponent<TesterSpriteSwitch>();

				Sprite[] spriteSet = GetSpriteSetForNode(_node);
				// The switch starts from the previous tier's sprite and targets the current one,
				// clamped to the last entry. For example, tier 2 in a three-sprite set shows index
				// 1 and upgrades to index 2.
				spriteSwitch.newSprite = spriteSet[_upgradeLevel - 1];
				spriteSwitch.upgradeSprite = spriteSet[Math.Min(spriteSet.Length - 1, _upgradeLevel)];
				spriteSwitch.SwitchSprite();
			}
		}

		public override void CheckForStateTransition()
		{
			base.CheckForStateTransition();

			GeneralNodeState currentState = _node.State;
			GeneralNodeState snapshotState = _node.State.Snapshot;

			// Runs after the base comparison and overrides its result. A tier rise on a node that
			// was already completed in the snapshot becomes an Upgrade, and both factory states
			// must be present for the comparison.
			if (currentState.FactoryState != null && snapshotState.FactoryState != null &&
				currentState.FactoryState.CurrentTier > snapshotState.FactoryState.CurrentTier && snapshotState.IsCompleted)
			{
				TargetAnimationState = AnimatedNodeStates.Upgrade;
			}
		}

		public void DoResetSnapshot()
		{
			// The base reset resets the snapshot, recomputes the target state and replays it. The
			// beehive visuals are refreshed afterwards so they match the new state.
			SnapshotReset();
			UpdateBeehiveState();
		}

		public override void Setup(NodeModel node)
		{
			base.Setup(node);

			// Runs after base.Setup so that _node is set; the tick is scheduled only for unlocked
			// nodes.
			StartProgressUpdate();
		}

		public override void PlayOnMapShown()
		{
			PlayBuildSFX();

			base.PlayOnMapShown();
		}

		private void UpdateBeehiveState()
		{
			// A missing factory state counts as tier 0.
			_upgradeLevel = _node.State.FactoryState == null ? 0 : _node.State.FactoryState.CurrentTier;

			float initial = 0.333f;
			// Each tier adds a third to the bar's maximum: tier 0 gives 0.333, tier 1 gives 0.666
			// and tier 2 gives 0.999.
			_upgradeLevelProportion = initial + (initial * _upgradeLevel);

			UpdateBubble();
			UpdateText();
			UpdateNodeView();
			GetSpriteForState();
		}

		private void OnDisable()
		{
			if (_viewReference != null)
			{
				_viewReference.OnViewActive -= PlayOnMapShown;
			}

			if (ServiceLocator.Has<IScheduler>())
			{
				ServiceLocator.Get<IScheduler>().CancelAction(_tickingActionID);
			}
		}

		public Sprite GetSpriteForState(NodeModel node)
		{
			// The array index is tier plus one, so a node with no factory state maps to entry 0
			// and tier 0 maps to entry 1.
			int factoryTier = node.State.FactoryState == null ? -1 : node.State.FactoryState.CurrentTier;

			Sprite[] spriteSet = null;
			// Unlike GetSpriteSetForNode, this passes the configured resource type through the
			// current world's mapping before choosing a set. Unmatched types fall back to the A
			// set.
			ResourceType resourceType = API.SoftCurrency.ResourceTypeInCurrentWorld(node.NodeConfig.factoryNode.resourceType);
			switch (resourceType)
			{
			case ResourceType.SoftCurrencyA:
				spriteSet = FactoryBuiltSCA;
				break;
			case ResourceType.SoftCurrencyB:
				spriteSet = FactoryBuiltSCB;
				break;
			case ResourceType.SoftCurrencyC:
				spriteSet = FactoryBuiltSCC;
				break;
			default:
				spriteSet = FactoryBuiltSCA;
				break;
			}

			return spriteSet[factoryTier + 1];
		}

		public Sprite GetBarSpriteForState(NodeModel node)
		{
			int factoryTier = node.State.FactoryState == null ? -1 : node.State.FactoryState.CurrentTier;

			return ProgressBarStages[factoryTier + 1];
		}

		private Sprite[] GetSpriteSetForNode(NodeModel node)
		{
			Sprite[] spriteSet = null;
			switch (node.NodeConfig.factoryNode.resourceType)
			{
				case ResourceType.SoftCurrencyA:
					spriteSet = FactoryBuiltSCA;
					break;
				case ResourceType.SoftCurrencyB:
					spriteSet = FactoryBuiltSCB;
					break;
				case ResourceType.SoftCurrencyC:
					spriteSet = FactoryBuiltSCC;
					break;
				default:
					spriteSet = FactoryBuiltSCA;
					break;
			}
			return spriteSet;
		}

		private void GetSpriteForState()
		{
			TesterSpriteSwitch spriteSwitch = GetComponent<TesterSpriteSwitch>();

			Sprite[] spriteSet = GetSpriteSetForNode(_node);

			// A node that is not unlocked shows the locked sprite and also preloads the built
			// sprite for its tier as the sprite to switch to once it unlocks.
			if (_node.State.InteractionState != InteractionState.Unlocked)
			{
				// Beehive Locked State
				spriteSwitch.newSprite = FactoryLocked;	
				spriteSwitch.newUnlockedSprite = spriteSet[_upgradeLevel];
			}
			else if (!_node.IsFactoryBuilt)
			{
				// Beehive Unlocked State
				spriteSwitch.newSprite = FactoryUnlocked;
			}
			else
			{
				// Beehive Built State
				FactoryProductionFrame.sprite = ProgressBarStages[_upgradeLevel];
				spriteSwitch.newSprite = spriteSet[_upgradeLevel];
			}

			spriteSwitch.SwitchSprite();
		}

		public void OnUpgradeButtonClick()
		{
			// Start animation is handled by upgrade screen producer.
			MapNodePrefabScript mapNode = gameObject.GetComponentInParent<MapNodePrefabScript>();
			API.Factories.ShowFactoryUpgradeScreen(mapNode.AreaID, mapNode.BranchName, mapNode.Index);

			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_NEGATIVE);
		}

		private void UpdateProgress()
		{
			if (_node.IsFactoryBuilt)
			{
				if (FactoryProductionProgress)
				{
					// Node progress is scaled by the tier maximum, so at tier 1 a half-finished
					// cycle fills 0.666 × 0.5 = 0.333 of the bar. The currency bubble appears only
					// when progress reaches 1.
					float currentProgress = _node.GetProductionFactoryProgress();
					CurrencyBubble.gameObject.SetActive(Mathf.Approximately(currentProgress, 1f));
					FactoryProductionProgress.fillAmount = _upgradeLevelProportion * currentProgress;
				}
			}
			else
			{
				UpdateText();
			}
		}

		private void UpdateNodeView()
		{
			// Every widget requires the node to be unlocked. The cost label belongs to the unbuilt
			// state, and the bar, frame and upgrade button belong to the built one. The button
			// also hides once the factory is maxed.
			bool available = _node.State.InteractionState == InteractionState.Unlocked;

			FactoryText.gameObject.SetActive(available && !_node.IsFactoryBuilt);
			FactoryUpgradeButton.SetActive(available && _node.IsFactoryBuilt && !_node.IsFactoryMaxed);
			FactoryProductionProgress.gameObject.SetActive(available && _node.IsFactoryBuilt);
			FactoryProductionProgress.color = GetColorForNode();
			FactoryProductionFrame.gameObject.SetActive(available && _node.IsFactoryBuilt);
			CurrencyBubble.gameObject.SetActive(available && _node.IsFactoryBuilt && _node.IsFactoryFull);
		}

		private void UpdateBubble()
		{
			CurrencyBubble.SetIcon(ResourceLocator.GetSpriteForResource(_node.NodeConfig.factoryNode.resourceType));
		}

		private void UpdateText()
		{
			// Shows build progress against cost, for example 40/100, next to the cost's currency
			// icon. In every other state both the label and the icon are hidden.
			if (_node.State.InteractionState == InteractionState.Unlocked && !_node.State.FactoryState.IsBuilt && !_node.IsFactoryMaxed)
			{
				FactoryText.enabled = true;

				Resource cost = _node.GetFactoryBuildCost();
				int progress = _node.State.FactoryState.BuildProgress.amount;
				FactoryText.text = $"{progress}/{cost.amount}";

				FactoryMidCurrencyIcon.enabled = true;
				FactoryMidCurrencyIcon.sprite = ResourceLocator.GetSpriteForName(cost.currencyIconName);
			}
			else
			{
				FactoryText.enabled = false;
				FactoryMidCurrencyIcon.enabled = false;
			}
		}

		private void StartProgressUpdate()
		{
			if (_node != null && _node.State.InteractionState == InteractionState.Unlocked)
			{
				// Cancels any earlier tick first, so calling Setup again leaves a single recurring
				// update.
				ServiceLocator.Get<IScheduler>().CancelAction(_tickingActionID);
				_tickingActionID = ServiceLocator.Get<IScheduler>().ScheduleAction(UpdateProgress, FACTORY_NODE_UPDATE_DELAY, recurring: true);
			}
		}

		private Color GetColorForNode()
		{
			FactoryNodeConfig factoryConfig = _node.NodeConfig.factoryNode;
			return API.SoftCurrency.ColorForType(factoryConfig.resourceType);
		}
	}
}
