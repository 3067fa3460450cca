/*
 * Shows and builds monuments on the map. TryShowMonumentScreen routes a monument node: locked
 * nodes get the locked-building popup, built ones an info popup, and unbuilt unlocked ones the
 * blocker popup once the camera has snapped to the selected area. Building works on the map
 * service's selected node. DoBuildSelectedMonument checks the price, then BuildMonument tracks the
 * spend, builds through the map service and saves. BuildMonumentComplete unlocks the nodes behind
 * the monument, refreshes the map scene and may prepare a pending meta tutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DorlaRia.API
{
	
	public static class Monuments
	{
		#region Monuments build
		/// <summary>
		/// Runs after a build. When the selected node is the last monument, it is tapped again
		/// through NodeButtonWasPressed, and since it is now built, the info popup path opens.
		/// </summary>
		public static void BuildMonumentComplete()
		{
			IMapService mapService = ServiceLocator.Get<IMapService>();
			if(mapService == null)
			{
				return;
			}

			mapService.UnlockNodesFromMonument();
			UIUpdates.UpdateMetaGameScene(true, true);
			NodeModel node = mapService.SelectedNode;
			Option<NodeModel> lastMonument = mapService.TryGetLastMonument();
			if(lastMonument.HasValue && lastMonument.Value.Equals(node))
			{
				MetaGame.NodeButtonWasPressed(node.AreaID, node.BranchName, node.Index);
			}

			// Check meta tutorial here, because SelectNode() might have overwritten it.
			IPlayerStateService playerStateService = ServiceLocator.Get<IPlayerStateService>();
			Option<int> tutorialStep = playerStateService.StepToContinueMetaTutorial(MetaGame.META_TUTORIAL_WORLD_HUB);
			// No resume step, or step 0, means the world-hub tutorial is not part-way through, so
			// any pending tutorial is prepared.
			if(!tutorialStep.HasValue || tutorialStep.Value == 0)
			{
				ServiceLocator.Get<IMetaTutorialService>().PreparePendingTutorial();
			}
		}

		public static void TryShowMonumentScreen(NodeModel node)
		{
			if(node.State.InteractionState != DorlaRia.InteractionState.Unlocked)
			{
				MetaGame.ShowLockedBuildingPopup(node);
				return;
			}
			
			//Check if monument is built
			if (node.State.MonumentState.IsBuilt)
			{	
				NodePath path = new NodePath(node.BranchName, node.Index);
				MetaStateTrackingData trackingData = new MetaStateTrackingData(path.ToId(), "monument", "locked", "close");

				// The header switches to the castle sign when the map service reports this node as
				// the last level.
				MetaGame.ShowInfoPopup(node.NodeConfig.monumentNode.GetName(),
					node.NodeConfig.monumentNode.GetInfoText(), trackingData,
					ServiceLocator.Get< IMapService >().IsLastLevel(node) ? InfoPopupHeader.BouncamonCastleSign : InfoPopupHeader.BouncamonSign, node );
			} 
			else 
			{
				Option < NodeModel > unlockingNode = ServiceLocator.Get<IMapService>().TryGetNodeThatUnlocks(node);
				int areaId = ServiceLocator.Get<IMapService>().SelectedAreaID;

				// The blocker popup is pushed only from the snap callback, after the camera has
				// reached the selected area.
				MonoSingletons.Get<MapCameraControl>().SnapToArea(areaId, false, () => {
					ShowMonumentScreen(node, node.NodeConfig.monumentNode.BuildPrice[0], unlockingNode.Value);
				});
			}
		}

		static string SetupBlockerPopupTitle(NodeModel node)
		{
			return node.State.InteractionState != DorlaRia.InteractionState.Unlocked ?
				 JPLocalization.uiMonumentSlimedPopupTitle : JPLocalization.uiMonumentReadyToGetCleanPopupTitle;
		}

		static string SetupBlockerPopupInfoText(NodeModel node, int unlockingNodeIndex)
		{
			// Locked nodes name the level that unlocks them, formatted with {0}; a ShownLevelIndex
			// of 12 passes the text "12".
			return node.State.InteractionState != DorlaRia.InteractionState.Unlocked ?
				JPLocalization.UiMonumentLockedPopupTextWithValue(String.Format("{0}", unlockingNodeIndex)) :
				JPLocalization.uiMonumentReadyToGetCleanPopupText;
		}

		public static void ShowMonumentScreen(NodeModel node, Resource price, NodeModel unlockingNode)
		{
			string title = SetupBlockerPopupTitle(node);
			string text = SetupBlockerPopupInfoText(node, unlockingNode.ShownLevelIndex);
			int currentResourceAmount = ServiceLocator.Get< IPlayerStateService >().GetCurrentResourceAmount( price.type );
			// The button is active only when the unlocking level is completed, this node is
			// unlocked and the player holds at least one SoftCurrencyA. The full price is checked
			// again in DoBuildSelectedMonument.
			bool isActive = unlockingNode.State.IsCompleted && node.State.InteractionState == DorlaRia.InteractionState.Unlocked && ServiceLocator.Get< IPlayerStateService >().HasEnoughResource( new Resource( DorlaRia.ResourceType.SoftCurrencyA, 1 ) );
			
			BlockerPopupConfig config = new BlockerPopupConfig(
				title,
				text,
				price,
				JPLocalization.uiMonumentReadyToGetCleanPopupOKbutton,
				isActive,
				node,
				currentResourceAmount,
				unlockingNode, true);

			ISceneLoadService loaderService = ServiceLocator.Get<ISceneLoadService>();
			loaderService.Push(SceneState.BlockerPopup, config);
		}

		public static TransactionResult BuildSelectedMonument()
		{
			return DoBuildSelectedMonument(false);
		}

		/// <summary>
		/// A NullReferenceException while reading the price is caught and logged as a warning, and
		/// the method then returns false.
		/// </summary>
		public static bool CouldBuildMonument(NodeModel node)
		{
			JPDebug.Assert(node.NodeConfig.monumentNode != null, "MetaGame: Asking for building price of a non-monument.");
			bool result = false;
			try
			{
				result = ServiceLocator.Get<IPlayerStateService>().HasEnoughResources(node.NodeConfig.monumentNode.BuildPrice);
			}
			catch(System.NullReferenceException)
			{
				JPDebug.LogWarning("API.Monuments", "NullRefException in CouldBuildMonument");
			}
			return result;
		}

		public static bool CouldBuildSelectedMonument()
		{
			NodeModel node = ServiceLocator.Get<IMapService>().SelectedNode;
			return CouldBuildMonument(node);
		}

		/// <summary>
		/// Returns InsufficientResources without changing anything when the price can't be paid.
		/// getForFree skips that check, but BuildMonument still tracks the full price as spent.
		/// </summary>
		public static TransactionResult DoBuildSelectedMonument(bool getForFree = false)
		{
			NodeModel node = ServiceLocator.Get<IMapService>().SelectedNode;
			JPDebug.Assert(node.NodeConfig.Type == MapNodeType.Monument, "MetaGame: Trying to build selected monument, but no monument selected.");

			if (!CouldBuildMonument(node) && !getForFree)
			{
				return TransactionResult.InsufficientResources;
			}

			List< Resource > price = node.NodeConfig.monumentNode.BuildPrice;
		
			BuildMonument(node.AreaID, node.BranchName, node.Index, price);

			return TransactionResult.Success;
		}

		/// <summary>
		/// Order: the spend is tracked, the map service builds the monument, then the player state
		/// is saved.
		/// </summary>
		static void BuildMonument(int areaID, string branchName, int index, List< Resource > price)
		{
			ServiceLocator.Get<ITrackingService>().TrackSpendingOnMonument(new NodePath(branchName, index), price);
			ServiceLocator.Get<IMapService>().BuildMonument(areaID, branchName, index);
			ServiceLocator.Get<IPlayerStateService>().SaveState(true);
		}
		#endregion
	}
}
