/*
 * Routes taps on map nodes to the screen that fits the node's type, and builds the popups for
 * app-update notices, locked buildings and settings. NodeButtonWasPressed checks for a lightbox
 * first: while a lightbox view is up, only its current tutorial target gets through, and the
 * lightbox is popped before that tap is handled. HandleNodeButtonPressed then drops taps that
 * arrive during a scene push or pop, selects the node through the map service and dispatches on
 * its node type to the level, monument, factory, resource-card or boost path. Those paths check
 * that the node is unlocked and otherwise fall back to the locked-building popup. Screens are
 * shown by pushing a scene state with a payload onto the scene load service.
 */
using UnityEngine;
using System;

namespace DorlaRia.API
{
	public static class MetaGame
	{
		/// <summary>
		/// Chooses which popup CreateConfigForUpdatePopup builds; None matches no case there and
		/// yields a null config.
		/// </summary>
		public enum UpdatePopupType 
		{
			None,
			Forced,
			Soft,
			InfoAfterUpdate
		}

		#region Meta Game Tutorial
		/// <summary>
		/// Tutorial id that Monuments passes to the player state service when asking at which step
		/// the world-hub meta tutorial should resume.
		/// </summary>
		public	const	string META_TUTORIAL_WORLD_HUB = "MetaTutorialWorldHub";
		#endregion // Meta Game Tutorial

		#region Node Button
		/// <summary>
		/// Entry point for a node tap. While a lightbox is shown, a tap on anything but its current
		/// target only plays the negative button sound. A tap on the target blocks UI input, pops
		/// the lightbox and handles the tap inside the pop callback, so the node's screen is pushed
		/// only after the lightbox is gone.
		/// </summary>
		public static void NodeButtonWasPressed(int areaID, string branch, int index)
		{
			if(ServiceLocator.Get<ISceneLoadService>().IsLightboxViewShown())
			{
				if(!ServiceLocator.Get<IMetaTutorialService>().IsCurrentLightboxTarget(areaID, branch, index))
				{
					ServiceLocator.Get< IAudioService >().PlaySFX( AudioConfig.SFX_UI_BUTTON_NEGATIVE, 1.0f, 0.0f, false );
					return;
				}

				UIInteractionBlocker blocker = MonoSingletons.Get<UIInteractionBlocker>();
                blocker.Block();
                // Unblock runs in the same callback just before the tap is handled, so input stays
                // blocked for the whole pop.
                ServiceLocator.Get<ISceneLoadService>().Pop(true, () =>
                {
                    MonoSingletons.Get<UIInteractionBlocker>().Unblock();
                    HandleNodeButtonPressed(areaID, branch, index);
                });
			}
			else
			{
				HandleNodeButtonPressed(areaID, branch, index);
			}
		}

		/// <summary>
		/// Taps that arrive while a scene is being pushed or popped are dropped, not queued.
		/// </summary>
		static void HandleNodeButtonPressed(int areaID, string branch, int index)
		{
			bool isPushing = ServiceLocator.Get<ISceneLoadService>().IsPushing;
			bool isPopping = ServiceLocator.Get<ISceneLoadService>().IsPopping;
			if(isPushing || isPopping)
			{
				return;
			}

			Option<NodeModel> node = ServiceLocator.Get<IMapService>().SelectNode(areaID, branch, index);
			JPDebug.Assert(node.HasValue, String.Format("API.GamePlay: Couldn't load node for area {0}, branch {1}, index {2}", areaID, branch, index));

			DorlaRia.InteractionState interactionState = node.Value.State.InteractionState;

			// Only the level case is given the interaction state read above; the other node types
			// check the lock state inside their own Try methods.
			switch(node.Value.NodeConfig.Type)
			{
				case MapNodeType.Level:
					TryShowPreGameScreen(areaID, branch, index, interactionState);
					break;

				case MapNodeType.Monument:
					Monuments.TryShowMonumentScreen(node.Value);
					break;

				case MapNodeType.Factory:
					Factories.TryShowFactoryScreen(node.Value);
					break;

				case MapNodeType.ResourceCard:
					TryShowResourceCard(node.Value);
					break;

				case MapNodeType.Boost:
					TryShowBoost(node.Value);
					break;

				// A node type with no case here throws, so a new map node type needs its own
				// branch.
				default: throw new System.NotImplementedException("API.MetaGame: Can't handle node type " + node.Value.NodeConfig.Type);
			}
		}

		/// <summary>
		/// Passes Unlocked directly, so the interaction-state check in TryShowPreGameScreen always
		/// lets this call through.
		/// </summary>
		public static void TryShowNextLevel()
		{
			NodeModel nextNode = ServiceLocator.Get<IMapService>().SelectLastUnlockedLevel();
			TryShowPreGameScreen (nextNode.AreaID, nextNode.BranchName, nextNode.Index, DorlaRia.InteractionState.Unlocked);
		}

		static void TryShowPreGameScreen(int areaID, string branch, int index, DorlaRia.InteractionState iState)
		{
			// Only start the level if it's unlocked.
			if(iState != DorlaRia.InteractionState.Unlocked)
			{
				return;
			}

			IPlayerStateService playerStateService = ServiceLocator.Get<IPlayerStateService>();
			// With no lives left the player is sent to the lives shop instead, with flow tracking
			// labelled out_of_lives.
			if(playerStateService.HasLives())
			{
				GamePlay.ShowPreGameScreen(areaID, branch, index);
			}
			else
			{
				BuyHardCurrencyFlowTrackingData tracking = new BuyHardCurrencyFlowTrackingData("out_of_lives");
				Shop.ShowLivesShop( tracking );
			}
		}

		/// <summary>
		/// Locked boost nodes get the locked-building popup; unlocked ones push the boost popup
		/// with a config built from the node.
		/// </summary>
		static void TryShowBoost(NodeModel node)
		{
			if(node.State.InteractionState != DorlaRia.InteractionState.Unlocked)
			{
				ShowLockedBuildingPopup(node);
				return;
			}

			ResourcesPopupConfig config = new ResourcesPopupConfig(node);
			ISceneLoadService loaderService = ServiceLocator.Get<ISceneLoadService>();
			loaderService.Push(SceneState.BoostPopup, config);
		}

		/// <summary>
		/// The boost type itself is the scene payload here, not a config object.
		/// </summary>
		public static void ShowBuyBoostPopup(BoostType boostType)
		{
			ISceneLoadService loaderService = ServiceLocator.Get<ISceneLoadService>();
			loaderService.Push(SceneState.BuyBoostPopup, boostType);
		}

		/// <summary>
		/// Same lock check as TryShowBoost, but the unlocked case opens the resource card popup.
		/// </summary>
		public	static	void	TryShowResourceCard( NodeModel node )
		{
			if(node.State.InteractionState != DorlaRia.InteractionState.Unlocked)
			{
				ShowLockedBuildingPopup(node);
				return;
			}

			ShowResourceCardPopup(node);
		}

		static void ShowResourceCardPopup(NodeModel node)
		{
			ResourcesPopupConfig config = new ResourcesPopupConfig(node);
			ISceneLoadService loaderService = ServiceLocator.Get<ISceneLoadService>();
			loaderService.Push(SceneState.ResCardPopup, config);
		}
		#endregion

		/// <summary>
		/// Blocks UI input while the popup is up; the matching unblock is attached to the close
		/// callback in CreateConfigForUpdatePopup. Both steps check Has first, so the popup still
		/// opens when no blocker exists.
		/// </summary>
		public static void ShowUpdatePopup(UpdatePopupType popupType, System.Action onPopupClose = null)
		{
			if (MonoSingletons.Has<UIInteractionBlocker>()) 
			{
				UIInteractionBlocker blocker = MonoSingletons.Get<UIInteractionBlocker>();
				blocker.Block();
			}

			InfoPopupConfig config = CreateConfigForUpdatePopup(popupType, onPopupClose);
			ISceneLoadService loaderService = ServiceLocator.Get<ISceneLoadService>();
			loaderService.Push(SceneState.InfoPopup, config);
		}

		static InfoPopupConfig CreateConfigForUpdatePopup(UpdatePopupType popupType, System.Action onPopupClose)
		{
			
			// Delegate += also works on a null callback, leaving just the unblock action; when the
			// caller passed a handler, it runs first and the unblock runs after it.
			onPopupClose += () => 
				{
					if (MonoSingletons.Has<UIInteractionBlocker>()) 
					{
						UIInteractionBlocker blocker = MonoSingletons.Get<UIInteractionBlocker>();
						blocker.Unblock();
					}
				};

			string title = JPLocalization.uiUpdatePopupTitle;
			switch (popupType) 
			{
				case UpdatePopupType.Forced:
					// The forced popup is built without onPopupClose: its single button only calls
					// LifeCycle.GoToAppStore, and the unblock action combined above is not
					// attached to it.
					return CreateForcedUpdatePopupConfig(title);
				case UpdatePopupType.Soft:
					return CreateSoftUpdatePopupConfig(title, onPopupClose);
				case UpdatePopupType.InfoAfterUpdate:
					return CreateAfterUpdatePopupConfig(title, onPopupClose);
				default:
					break;
			}

			return null;
		}

		static InfoPopupConfig CreateAfterUpdatePopupConfig(string title, System.Action onPopupClose)
		{
			string text = JPLocalization.uiUpdatePopupMetagameSwitchInfo;
			string button1 = JPLocalization.uiButtonLabelOk;
			// Single OK button; pressing it runs the combined close callback, caller's handler
			// then unblock.
			InfoPopupConfig config = new InfoPopupConfig(title, text, true, button1, onPopupClose);
			config.ShowOnTopLayer = true;
			config.CustomIllustration = CustomInfoPopupIllustration.PostUpdateInfoStarSystemSwitch;
			return config;
		}

		static InfoPopupConfig CreateForcedUpdatePopupConfig(string title)
		{
			string text = JPLocalization.uiUpdatePopupForcedInfo;
			string button0 = JPLocalization.uiUpdatePopupButtonUpdatenow;

			InfoPopupConfig config = new InfoPopupConfig(title, text, false, button0, LifeCycle.GoToAppStore);
			config.ShowOnTopLayer = true;
			config.CustomIllustration = CustomInfoPopupIllustration.Update;
			return config;
		}

		static InfoPopupConfig CreateSoftUpdatePopupConfig(string title, System.Action onPopupClose)
		{
			string text = JPLocalization.uiUpdatePopupSoftInfo;
			string button0 = JPLocalization.uiUpdatePopupButtonUpdatelater;
			string button1 = JPLocalization.uiUpdatePopupButtonUpdatenow;

			// The update-later button runs the close callback and so the unblock; the update-now
			// button goes to the app store.
			InfoPopupConfig config = new InfoPopupConfig(title, text, false, button0, onPopupClose, button1, LifeCycle.GoToAppStore);
			config.ShowOnTopLayer = true;
			config.CustomIllustration = CustomInfoPopupIllustration.Update;
			return config;
		}


		#region Popup functions
		/// <summary>
		/// Tells the player which level unlocks a node. Monuments get the monument screen in its
		/// locked state; every other type gets an info popup with the slime header and the
		/// unlocking level's shown index.
		/// </summary>
		public static void ShowLockedBuildingPopup(NodeModel node)
		{
			Option<NodeModel> unlockingNode = ServiceLocator.Get<IMapService>().TryGetNodeThatUnlocks(node);
			JPDebug.Assert(unlockingNode.HasValue, String.Format("API.MetaGame: Couldn't find node that unlocks: {0} {1} {2}", node.AreaID, node.BranchName, node.Index));

			// Only the four building types get a tracking label. Any other type leaves it null, so
			// no tracking data is built and the popup opens without it.
			string type = null;
			switch(node.NodeConfig.Type)
			{
				case MapNodeType.Boost: 
					type = "boost";
					break;
				case MapNodeType.Factory: 
					type = "factory";
					break;
				case MapNodeType.Monument: 
					type = "monument";
					break;
				case MapNodeType.ResourceCard: 
					type = "card";
					break;
			}

			MetaStateTrackingData trackingData = null;
			if(!String.IsNullOrEmpty(type))
			{
				NodePath path = new NodePath(node.BranchName, node.Index);
				trackingData = new MetaStateTrackingData(path.ToId(), type, "locked", "close");
			}

			//monument popup should not be in hud style!
			if (node.NodeConfig.Type != MapNodeType.Monument)
			{
				ShowInfoPopup(JPLocalization.uiPopupLocked,
					LocalizationHelper.UnlockedByLevel(unlockingNode.Value.ShownLevelIndex), trackingData, InfoPopupHeader.Slime, node);
			} 
			else
			{
				// Monuments show the first entry of their build price; ShowMonumentScreen keeps
				// the build button inactive while this node is not unlocked.
				Monuments.ShowMonumentScreen(node, node.NodeConfig.monumentNode.BuildPrice[0], unlockingNode.Value);
			}
		}

		/// <summary>
		/// The string overload ends here too, so both overloads push the same InfoPopup scene
		/// state.
		/// </summary>
		public static void ShowInfoPopup(InfoPopupConfig config)
		{
			ISceneLoadService loaderService = ServiceLocator.Get<ISceneLoadService>();
			loaderService.Push(SceneState.InfoPopup, config);
		}

		public static void ShowInfoPopup(string title, string textBody, MetaStateTrackingData metaStateTrackingData = null, InfoPopupHeader header = InfoPopupHeader.None, NodeModel node = null)
		{
			InfoPopupConfig config = new InfoPopupConfig(title, textBody, metaStateTrackingData, header, node);

			ShowInfoPopup(config);
		}
		#endregion

		#region Popup functions
		public static void ShowSettings()
		{
			ISceneLoadService loaderService = ServiceLocator.Get<ISceneLoadService>();
			// Settings is pushed with false as its payload rather than a config object.
			loaderService.Push(SceneState.Settings, false);
		}
		#endregion
	}
}
