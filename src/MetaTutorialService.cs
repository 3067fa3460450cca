/*
 * Runs meta-game tutorial sequences one at a time, choosing them from map events (a won level, a
 * collected factory), from the player's last map progress, or from the introduction sequence. Map
 * events arrive through listeners that Start adds and Cleanup removes. Each handler drops the
 * current sequence before DoPrepareTutorial loads a new one at the player's saved step. Register
 * and Resume call Update, which asks the sequence for its next step from the registered view names
 * and the selected node, shows that step, and saves where to continue after an interruption.
 * TryFindSpotlightTarget turns a step's target into a SpotlightConfig and records it as the
 * current target, which IsCurrentLightboxTarget and IsFactoryTutorial then read.
 */
using System.Collections.Generic;
using UnityEngine;
namespace DorlaRia
{
	public class MetaTutorialService : AbstractService, IMetaTutorialService
	{
		public const int MIN_BOOST_REQUIRED_BY_TUTORIALS = 2; //Boost tutorial only shown if player has n or more boosts

		/// <summary>
		/// Holds the names of views that are currently registered and passes them to the sequence's
		/// GetNextStep in Update. Because it is a set, registering a view twice keeps one entry,
		/// and a single Unregister removes it.
		/// </summary>
		private HashSet<string> _registeredViews = new HashSet<string>();
		/// <summary>
		/// Holds the sequence being run; null means no tutorial is pending. PreparePendingTutorial
		/// picks a new sequence only while this is null.
		/// </summary>
		private MetaTutorialSequence _currentSequence;
		/// <summary>
		/// Holds the target of the last step handed to TryFindSpotlightTarget. It is cleared when
		/// Update finds no next step or when CompleteCurrentSequence runs.
		/// </summary>
		private MetaTutorialTargetConfig _currentTarget;
		/// <summary>
		/// While true, Register still records views but does not run Update.
		/// </summary>
		private bool _suspended = false;

		public MetaTutorialService()
		{
		}

		//Stops a tutorial from being triggered
		public void Suspend()
		{
			// Only Register checks this flag. HandleFactoryCollected calls Resume, so a factory
			// collection lifts a suspension.
			_suspended = true;
		}

		public void Resume()
		{
			_suspended = false;
			// Runs at once so that a step whose trigger view registered during the suspension can
			// show now.
			Update();
		}

		private MetaTutorialConfig MetaTutorialConfig
		{
			get
			{
				// The config is fetched again on every access. When it is missing, the assert
				// fires and Value is still read.
				Option<MetaTutorialConfig> maybeConfig = ServiceLocator.Get<IConfigService>().GetConfig<MetaTutorialConfig>();
				JPDebug.Assert(maybeConfig.HasValue, "MetaTutorialService: Missing MetaTutorialConfig.");
				return maybeConfig.Value;
			}
		}

		/// <summary>
		/// Unsubscribes from map events and forgets views and the sequence. _currentTarget and
		/// _suspended keep their values.
		/// </summary>
		public override void Cleanup(bool triggeredManually)
		{
			RemoveListeners();
			_registeredViews.Clear();
			_currentSequence = null;
		}

		public bool IsSequenceSet()
		{
			return _currentSequence != null;
		}

		public bool IsActive(string sequenceName)
		{
			// Also requires the lightbox view to be on screen, so a sequence that is set but not
			// yet displayed reads as inactive.
			return _currentSequence != null && _currentSequence.Name == sequenceName && ServiceLocator.Get<ISceneLoadService>().IsLightboxViewShown();
		}

		public bool IsCurrentLightboxTarget(int areaID, string branchName, int index)
		{
			// Only map-node targets can match. UI and position targets always give false here.
			if (_currentSequence == null || _currentTarget == null || _currentTarget.type != TutorialTargetType.MapNode)
			{
				return false;
			}
			// Area ID, branch index and branch name must all be equal.
			return _currentTarget.AreaID == areaID && _currentTarget.BranchIndex == index && _currentTarget.Branch == branchName;
		}

		/// <summary>
		/// Replaces any current sequence without checks and does not call Update. Its first step
		/// appears only on the next Register or Resume.
		/// </summary>
		public void PrepareTutorialSequence(MetaTutorialSequence sequence, Option<int> currentStep)
		{
			_currentSequence = sequence;
			_currentSequence.SetCurrentStep(currentStep);
		}

		/// <summary>
		/// Keeps an existing sequence. Otherwise the order of precedence is a completed last
		/// monument, then the last won level, then the introduction. For example, if the last
		/// monument is not completed and a won level exists, the level path runs.
		/// </summary>
		public void PreparePendingTutorial()
		{
			if (_currentSequence != null)
			{
				return;
			}

			Option<NodeModel> maybeLastMonument = ServiceLocator.Get<IMapService>().TryGetLastMonument();
			Option<NodeModel> maybeLastWonLevel = ServiceLocator.Get<IMapService>().TryGetLastWonLevel();
			if (maybeLastMonument.HasValue && maybeLastMonument.Value.State.IsCompleted)
			{
				HandleMonumentBuild(maybeLastMonument.Value.AreaID, maybeLastMonument.Value.BranchName, maybeLastMonument.Value.Index);
			}
			else if (maybeLastWonLevel.HasValue)
			{
				HandleLevelPlayFinished(maybeLastWonLevel.Value.BranchName, maybeLastWonLevel.Value.Index, LevelPlayOutcome.Win);
			}
			else
			{
				PrepareIntroduction();
			}
		}

		public void Register(BasicView view)
		{
			// The lightbox view's name is never recorded, so showing the lightbox does not itself
			// run Update.
			if (view.name == SceneState.Lightbox)
			{
				return;
			}

			_registeredViews.Add(view.name);
			if (!_suspended)
			{
				Update();
			}
		}

		public void Unregister(BasicView view)
		{
			_registeredViews.Remove(view.name);
		}

		public bool TryFindSpotlightTarget(MetaTutorialStepConfig config, out SpotlightConfig spotlightConfig)
		{
			spotlightConfig = null;
			// The target is stored before it is resolved, so a failed lookup still changes what
			// IsCurrentLightboxTarget and IsFactoryTutorial see.
			_currentTarget = config.LightboxTarget;

			// Each helper sets spotlightConfig only on success and returns false with a warning
			// otherwise.
			switch (_currentTarget.type)
			{
			case TutorialTargetType.Position:
				return TryCreateSpotlightConfigFromPosition(config, _currentTarget, out spotlightConfig);
			case TutorialTargetType.MapNode:
				return TryCreateSpotlightConfigFromNode(_currentTarget, out spotlightConfig);
			case TutorialTargetType.Ui:
				return TryTargetUIElement(_currentTarget.TargetUIElement, _currentTarget.shouldTween, out spotlightConfig);
			default:
				JPDebug.LogWarning("MetaTutService", string.Format("Invalid TutorialTargetType: {0}", _currentTarget.type));
				return false;
			}
		}

		#region spotlight 

		/// <summary>
		/// Resolves a map node through MapNodeMonitor by branch and index. It prefers the
		/// RectTransform of the animated node's "NodeWake/ImageClickArea" child and falls back to
		/// the node's own RectTransform.
		/// </summary>
		private bool TryCreateSpotlightConfigFromNode(MetaTutorialTargetConfig target, out SpotlightConfig spotlightConfig)
		{
			spotlightConfig = null;
			Option<MapNodePrefabScript> maybeNode = MonoSingletons.Get<MapNodeMonitor>().Get(target.Branch, target.BranchIndex);
			if (maybeNode.HasValue)
			{
				MapNodePrefabScript nodeScript = maybeNode.Value;
				RectTransform rectT = null;
				var animScript = nodeScript.GetComponentInChildren<AnimatedMapNodePrefabScript>();
				if (animScript != null)
				{
					var imageClickAreaT = animScript.transform.FindChild("NodeWake/ImageClickArea");
					if (imageClickAreaT != null)
					{
						rectT = imageClickAreaT.GetComponent<RectTransform>();
					}
				}

				// Reached when there is no animated child, or when that child path or its
				// RectTransform is absent.
				if (rectT == null)
				{
					rectT = nodeScript.GetComponent<RectTransform>();
				}

				if (rectT == null)
				{
					JPDebug.LogWarning("MetaTutService", string.Format("Couldn't find RectT on target: {0} / {1}", target.Branch, target.BranchIndex));
					return false;
				}

				spotlightConfig = new SpotlightConfig(rectT, target.shouldTween, target.Scale);
				return true;
			}
			JPDebug.LogWarning("MetaTutService", string.Format("Couldn't create spotlight on {0} {1}", target.Branch, target.BranchIndex));
			return false;
		}

		/// <summary>
		/// Builds a new RectTransform under the trigger view's canvas that covers a rectangle given
		/// in screen pixels, with X from the left and Y from the top.
		/// </summary>
		private bool TryCreateSpotlightConfigFromPosition(MetaTutorialStepConfig stepConfig, MetaTutorialTargetConfig target, out SpotlightConfig spotlightConfig)
		{
			spotlightConfig = null;

			// Fails with a warning when the step's trigger view cannot be found, and then creates
			// no object.
			Option<BasicView> triggerView = ServiceLocator.Get<ISceneLoadService>().FindView(stepConfig.GetRawTriggerView());
			if (!triggerView.HasValue)
			{
				JPDebug.LogWarning("MetaTutService", string.Format("Trying to show a tutorial step for a scene that can't be found: {0}", stepConfig.TriggerView));
				return false;
			}

			Canvas canvas = triggerView.Value.ViewCanvas;
			// Converts screen pixels to canvas reference units using heights only. For example, a
			// reference height of 1920 on a 960-pixel-high screen gives a ratio of 2.
			float ratio = canvas.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution.y/Screen.height;
			GameObject spotLightRoot = new GameObject();
			RectTransform rootTransform = spotLightRoot.AddComponent<RectTransform>();
			spotLightRoot.transform.SetParent(canvas.gameObject.transform);
			spotLightRoot.transform.localScale = Vector3.one;
			rootTransform.pivot = new Vector2(0.0f,1.0f);
			rootTransform.anchorMin = Vector2.zero;
			// Stretch anchors make the offsets below act as insets from the canvas edges.
			rootTransform.anchorMax = Vector2.one;
			// Sets the bottom-left inset, flipping Y to measure from the bottom. On a 1080x1920
			// screen with X=100, Y=200 and Height=300, this gives (100, 1920-200-300) = (100,
			// 1420) before scaling.
			rootTransform.offsetMin = new Vector2(target.X, Screen.height - target.Y - target.Height);
			rootTransform.offsetMin *= ratio;
			// Sets the top-right inset as negative values. With X=100 and Width=400 on a 1080-wide
			// screen, x = 100+400-1080 = -580, and y = -200.
			rootTransform.offsetMax = new Vector2(target.X + target.Width - Screen.width, -target.Y);
			rootTransform.offsetMax *= ratio;
			spotlightConfig = new SpotlightConfig(rootTransform, target.shouldTween, target.Scale);
			return true;
		}

		/// <summary>
		/// Looks up the RectTransform registered for the UI element. Unlike the other two paths,
		/// this SpotlightConfig is built without a scale argument.
		/// </summary>
		private bool TryTargetUIElement(UIElement element, bool shouldTween, out SpotlightConfig config)
		{
			config = null;
			Option<RectTransform> maybeUIElement = MonoSingletons.Get<TutorialUIElementMonitor>().Get(element);
			if (maybeUIElement.HasValue)
			{
				config = new SpotlightConfig(maybeUIElement.Value, shouldTween);
				return true;
			}

			JPDebug.LogWarning("MetaTutService", string.Format("Couldn't find UIelement: {0}", element));
			return false;
		}

		#endregion

		/// <summary>
		/// With a next step, it shows the step and then saves OnInterruptionContinueFrom under the
		/// sequence name. With no step, it clears the target and drops the sequence only when
		/// IsFinished; an unfinished sequence stays set and waits for more views.
		/// </summary>
		private void Update()
		{
			if (_currentSequence == null)
				return;

			Option<MetaTutorialStepConfig> backupStep = _currentSequence.GetNextStep(_registeredViews, ServiceLocator.Get<IMapService>().SelectedNode);
			if (backupStep.HasValue)
			{
				// These are read before ShowTutorialStep because that call can null
				// _currentSequence through CompleteCurrentSequence. Reading Name afterwards would
				// then dereference null.
				string sequenceName = _currentSequence.Name;
				int onInterruptionContinueFrom = backupStep.Value.OnInterruptionContinueFrom;

				ShowTutorialStep(backupStep.Value);
				ServiceLocator.Get<IPlayerStateService>().SaveMetaTutorialProgress(sequenceName, onInterruptionContinueFrom);
			}
			else 
			{
				_currentTarget = null;
				if (_currentSequence.IsFinished)
				{
					JPDebug.AddBreadcrumb("MetaTutorialService: " + _currentSequence.Name + " finished");
					_currentSequence = null;
				}
			}
		}

		/// <summary>
		/// Ends the whole sequence when a boost-button step finds the player short of boosts; no
		/// funnel step is tracked in that case. Otherwise it shows one of three things: the next
		/// level, an intro info popup, or the lightbox.
		/// </summary>
		private void ShowTutorialStep(MetaTutorialStepConfig step)
		{
			bool boostTutorial = IsBoostTutorial(step.LightboxTarget);
			if (boostTutorial && !PlayerHasEnoughBoostForTutorial(step.LightboxTarget))
			{
				CompleteCurrentSequence();
				return;
			}

            if (step.TriggerNextLevel)
            {
                DorlaRia.API.MetaGame.TryShowNextLevel();
            }
            else if (step.IsIntroTutorial())
            {
                DorlaRia.API.MetaGame.ShowInfoPopup(string.Empty, step.BannerConfig.GetMessage(), null, InfoPopupHeader.Intro);
            }
            else
            {
                DorlaRia.API.Animation.ShowLightBox(step);
            }

			//Track
			TrackFunnel(step);
		}

		/// <summary>
		/// FunnelStep.None means the step is not tracked.
		/// </summary>
		private void TrackFunnel(MetaTutorialStepConfig stepData)
		{
			if (stepData.FunnelStep != FunnelStep.None)
			{
				ServiceLocator.Get<ITrackingService>().TrackFunnel(stepData.FunnelStep);
			}
		}

		/// <summary>
		/// Returns true only for UI targets on the meteor, grow or swap boost button. A null target
		/// returns false.
		/// </summary>
		private bool IsBoostTutorial(MetaTutorialTargetConfig target)
		{
			if (target == null)
			{
				return false;
			}

			if (target.type != TutorialTargetType.Ui)
			{
				return false;
			}

			switch (target.TargetUIElement)
			{
			case UIElement.MeteorBoostButton:
			case UIElement.GrowBoostButton:
			case UIElement.SwapBoostButton:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only while the current target is a map node whose node model, found by
		/// area, branch and index, has a Factory node config.
		/// </summary>
		public bool IsFactoryTutorial()
		{
			if (_currentSequence == null || _currentTarget == null || _currentTarget.type != TutorialTargetType.MapNode)
			{
				return false;
			}

			Option<NodeModel> maybeNode = ServiceLocator.Get<IMapService>().TryGetNodeModel(_currentTarget.AreaID, new NodePath(_currentTarget.Branch, _currentTarget.BranchIndex));
			return maybeNode.HasValue && maybeNode.Value.NodeConfig.Type == MapNodeType.Factory;
		}

		/// <summary>
		/// Maps the button to its boost type and compares against MIN_BOOST_REQUIRED_BY_TUTORIALS.
		/// With the minimum of 2, one boost fails and two pass. Non-boost elements pass.
		/// </summary>
		private bool PlayerHasEnoughBoostForTutorial(MetaTutorialTargetConfig lightboxTarget)
		{
			IPlayerStateService playerStateService = ServiceLocator.Get<IPlayerStateService>();
			BoostType boostType;
			switch (lightboxTarget.TargetUIElement)
			{
			case UIElement.GrowBoostButton:
				boostType = BoostType.Grow;
				break;
			case UIElement.SwapBoostButton:
				boostType = BoostType.Swap;
				break;
			case UIElement.MeteorBoostButton:
				boostType = BoostType.Meteor;
				break;
			default:
				return true;
			}
			return playerStateService.GetBoostAmount(boostType) >= MIN_BOOST_REQUIRED_BY_TUTORIALS;
		}

		private void PrepareIntroduction()
		{
			// Leaves the state unchanged when the config names no introduction sequence.
			Option<string> maybeSequenceName = MetaTutorialConfig.GetIntroductionSequenceName();
			if (maybeSequenceName.HasValue)
				DoPrepareTutorial(maybeSequenceName.Value);
		}

		/// <summary>
		/// Drops the current sequence even when the node has no tutorial. When one is configured,
		/// it loads it and calls Resume, which clears any suspension and tries to show a step at
		/// once.
		/// </summary>
		public void HandleFactoryCollected(string branch, int index)
		{
			_currentSequence = null;
			if (MetaTutorialConfig.Contain(branch, index))
			{
				string tutorialName = MetaTutorialConfig.GetSequenceName(branch, index);
				DoPrepareTutorial(tutorialName);
				Resume();
			}
		}

		/// <summary>
		/// Serves as the map event handler and is also called by PreparePendingTutorial. A loss
		/// only clears the sequence.
		/// </summary>
		private void HandleLevelPlayFinished(string branch, int index, LevelPlayOutcome outcome)
		{
			_currentSequence = null;
			if (outcome == LevelPlayOutcome.Win && MetaTutorialConfig.Contain(branch, index))
			{
				string tutorialName = MetaTutorialConfig.GetSequenceName(branch, index);

				IMapService mapService = ServiceLocator.Get<IMapService>();
				Option<NodeModel> lastUnlockedLevel = mapService.TryGetLastUnlockedLevel();
				if (!LastUnlockedLevelMakesTutorialObsolete(lastUnlockedLevel, branch, index))
				{
					DoPrepareTutorial(tutorialName);
				}
			}
		}

		private void HandleMonumentBuild(int areaId, string branch, int index)
		{
			// A completed monument is treated like a won level at the monument's branch and index.
			HandleLevelPlayFinished(branch, index, LevelPlayOutcome.Win);
		}

		/// <summary>
		/// The tutorial counts as obsolete when the last unlocked level is on another branch or
		/// more than one index past the tutorial node. For a tutorial at index 4, a last unlocked
		/// index of 5 keeps it and 6 drops it. With no unlocked level, it is kept.
		/// </summary>
		private bool LastUnlockedLevelMakesTutorialObsolete(Option<NodeModel> lastUnlocked, string branch, int index)
		{
			if (lastUnlocked.HasValue)
			{
				if (lastUnlocked.Value.BranchName != branch || lastUnlocked.Value.Index > index + 1)
				{
					return true;
				}
			}
			return false;
		}

		private void DoPrepareTutorial(string sequenceName)
		{
			// The saved step comes from player state. If it is at or past the sequence's step
			// count, nothing is prepared. For example, a saved 3 on a three-step sequence leaves
			// no tutorial.
			Option<int> currentStep = ServiceLocator.Get<IPlayerStateService>().StepToContinueMetaTutorial(sequenceName);
			Option<AreaOverviewConfig> areaConfig = ServiceLocator.Get<IConfigService>().GetCurrentWorldConfig();
			string currentWorld = areaConfig.Value.Name;
			// This local is set to true, so only the LoadUtil asset-bundle path runs here.
			bool loadFromAssetBundle = true;
			MetaTutorialSequence tutorialSequenceDefinition = null;
			string loadErrorMessage = string.Empty;
			if (loadFromAssetBundle)
			{
				loadErrorMessage = LoadUtil.TryLoadMetaTutorialSequence(currentWorld, sequenceName, out tutorialSequenceDefinition);
			}
			else
			{
				try
				{
					tutorialSequenceDefinition = EditorLoadUtil.LoadMetaTutorialSequence(sequenceName);
				}
				catch (System.Exception e) 
				{ 
					loadErrorMessage = e.Message;
				}
			}
			// On a failed load, the warning carries LoadUtil's returned message and the current
			// sequence stays as it was.
			if (tutorialSequenceDefinition != null)
			{
				if (!currentStep.HasValue || currentStep.Value < tutorialSequenceDefinition._steps.Count)
					PrepareTutorialSequence(tutorialSequenceDefinition, currentStep);
			}
			else
			{
				JPDebug.LogWarning("MetaTutorialService", loadErrorMessage);
			}
		}

		/// <summary>
		/// Loads a sequence definition without touching service state and returns null with a
		/// warning on failure. The local flag is false, so EditorLoadUtil is used, its exceptions
		/// are caught, and currentWorld only matters on the bundle branch.
		/// </summary>
		public static MetaTutorialSequence LoadMetaTutorialSequence(string sequenceName, string currentWorld)
		{
			bool loadFromAssetBundle = false;
			MetaTutorialSequence tutorialSequenceDefinition = null;
			string loadErrorMessage = string.Empty;
			if (loadFromAssetBundle)
			{
				loadErrorMessage = LoadUtil.TryLoadMetaTutorialSequence(currentWorld, sequenceName, out tutorialSequenceDefinition);
			}
			else
			{
				try
				{
					tutorialSequenceDefinition = EditorLoadUtil.LoadMetaTutorialSequence(sequenceName);
				}
				catch (System.Exception e)
				{
					loadErrorMessage = e.Message;
				}
			}
			if (tutorialSequenceDefinition != null)
			{
				return tutorialSequenceDefinition;
			}
			JPDebug.LogWarning("MetaTutorialService", loadErrorMessage);
			return null;
		}

		public override void Start()
		{
			AddListeners();
		}

		/// <summary>
		/// Clears both the sequence and the target. The lightbox is popped only when popLightbox is
		/// true and a lightbox is actually shown.
		/// </summary>
		public void CompleteCurrentSequence(bool popLightbox = true)
		{
			_currentSequence = null;
			_currentTarget = null;

			if (popLightbox && ServiceLocator.Get<ISceneLoadService>().IsLightboxViewShown())
			{
				ServiceLocator.Get<ISceneLoadService>().Pop(false);
			}
		}

		private void AddListeners()
		{
			ServiceLocator.Get<IMapService>().OnLevelPlayFinished += HandleLevelPlayFinished;
			ServiceLocator.Get<IMapService>().OnFactoryCollected += HandleFactoryCollected;
		}

		private void RemoveListeners()
		{
			// Guards against the map service being unavailable when unsubscribing.
			IMapService mapService = ServiceLocator.Get<IMapService>();
			if (mapService != null)
			{
				mapService.OnLevelPlayFinished -= HandleLevelPlayFinished;
				mapService.OnFactoryCollected -= HandleFactoryCollected;
			}
		}

		#region Show Resources Finder tutorial
		/// <summary>
		/// Builds a one-step sequence in code. It spotlights a map node with a tweened, 1.25-scaled
		/// highlight, a tap-anywhere banner carrying the message, and an arrow. It replaces any
		/// current sequence at step 0 and shows only once Update runs.
		/// </summary>
		private void ShowResourceFinderTutorial(int worldId, int areaId, string branchName, int index, string message)
		{
			Dictionary<int, MetaTutorialStepConfig> steps = new Dictionary<int, MetaTutorialStepConfig>();
			MetaTutorialStepConfig step = new MetaTutorialStepConfig();
			step.TriggerView = SceneState.MetaGameUI;
			// When the step shows, Update saves this value under the sequence name
			// "MetaTutorialResourcesHint".
			step.OnInterruptionContinueFrom = 1;

			step.LightboxTarget = new MetaTutorialTargetConfig();

			step.LightboxTarget.type = TutorialTargetType.MapNode;
			step.LightboxTarget.WorldID = worldId;
			step.LightboxTarget.AreaID = areaId;
			step.LightboxTarget.Branch = branchName;
			step.LightboxTarget.BranchIndex = index;
			step.LightboxTarget.shouldTween = true;
			step.LightboxTarget.Scale = 1.25f;

			step.BannerConfig = new MetaTutorialBannerConfig();
			step.BannerConfig.Position = MessageBoxPosition.Dynamic;
			step.BannerConfig.Type = LightboxType.WaitForTapAnywhere;
			step.BannerConfig.Message = message;

			step.ArrowConfig = new MetaTutorialArrowConfig();
			step.ArrowConfig.useHand = false;
			step.ArrowConfig.rotation = 180;
			step.ArrowConfig.scale = 0.5f;
			step.ArrowConfig.offsetPosition = new Vec2(0.0f, 10.0f);

			steps.Add(0, step);

			MetaTutorialSequence hintSequence = new MetaTutorialSequence(steps);
			hintSequence.Name = "MetaTutorialResourcesHint";
			PrepareTutorialSequence(hintSequence, new Option<int>(0));
		}

		/// <summary>
		/// Unpacks the node model's world, area, branch and index.
		/// </summary>
		public void ShowResourceFinderTutorial(NodeModel targetNode, string message)
		{
			ShowResourceFinderTutorial(targetNode.WorldID, targetNode.AreaID, targetNode.BranchName, targetNode.Index, message);
		}

		/// <summary>
		/// Unpacks the node path's world, area, branch and index.
		/// </summary>
		public void ShowResourceFinderTutorial(NodePath targetNode, string message)
		{
			ShowResourceFinderTutorial(targetNode.WorldId, targetNode.Area, targetNode.BranchName, targetNode.Index, message);
		}
		#endregion
	}
}
