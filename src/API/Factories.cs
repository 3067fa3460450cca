/*
 * Handles factory nodes on the map: showing the build or upgrade popup, collecting output,
 * upgrading and building. TryShowFactoryScreen routes a tapped node. A node that is not unlocked
 * gets the locked-building popup, an unbuilt factory gets the progress popup, and a built one is
 * collected from. Each action goes through the map service, followed by tracking, a sound, a HUD
 * refresh or a state save.
 */
using System;
using UnityEngine;

namespace DorlaRia.API
{
	public static class Factories
	{

		/// <summary>
		/// Selecting the node also makes it the map's selected node. The popup is given the
		/// player's current balance of the build cost's resource type, not the factory's build
		/// progress as in ShowFactoryProgress.
		/// </summary>
		public static void ShowFactoryUpgradeScreen(int areaID, string branch, int index)
		{
			Option<NodeModel> nModel = ServiceLocator.Get<IMapService>().SelectNode(areaID, branch, index);
			JPDebug.Assert(nModel.HasValue, string.Format("API.Factories: Couldn't load node for area {0}, branch {1}, index {2}", areaID, branch, index));
			NodeModel node = nModel.Value;
			Resource cost = node.GetFactoryBuildCost();
			int currentResourceAmount = ServiceLocator.Get<IPlayerStateService>().GetCurrentResourceAmount(cost.type);
			var fConfig = new FactoryResourcesPopupConfig(node, currentResourceAmount);
			Debug.LogFormat("Upgrade cost is {0} {1}, and you have {2}", cost.type, cost.amount, currentResourceAmount);
			ServiceLocator.Get<ISceneLoadService>().Push(SceneState.FactoryPopup, fConfig);
		}

		public static void TryShowFactoryScreen(NodeModel node)
		{
			if (node.State.InteractionState != InteractionState.Unlocked)
			{
				MetaGame.ShowLockedBuildingPopup(node);
				return;
			}
			if (!node.State.FactoryState.IsBuilt)
			{
				ShowFactoryProgress(node);
				return;
			}
			CollectFromFactory(node);
		}

		public static void CollectFromFactory(NodeModel node)
		{
			Resource resource = ServiceLocator.Get<IMapService>().CollectFromFactory(node);
			ServiceLocator.Get<ITrackingService>().TrackCollectFromFactory(new NodePath(node.BranchName, node.Index), resource);
		}
		public static void ShowFactoryProgress(NodeModel node)
		{
			// Returns without any popup when the node has no factory state. A maxed factory is
			// only logged and still gets the popup.
			if (node.State.FactoryState == null)
			{
				return;
			}
			if (node.IsFactoryMaxed)
			{
				JPDebug.LogInfo("Factory Maxed");
			}
			int amount = node.State.FactoryState.BuildProgress.amount;
			var fConfig = new FactoryResourcesPopupConfig(node, amount);
			ServiceLocator.Get<ISceneLoadService>().Push(SceneState.FactoryPopup, fConfig);
		}

		public static void UpgradeSelectedFactory(NodeModel node)
		{
			// Tracking runs after UpgradeFactory, so the CurrentTier it reports is read after the
			// upgrade.
			ServiceLocator.Get<IMapService>().UpgradeFactory(node);
			ServiceLocator.Get<ITrackingService>().TrackSpendingOnFactory(new NodePath(node.BranchName, node.Index), node.NodeConfig.factoryNode, node.State.FactoryState.CurrentTier);
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_REBUILD_FACTORY);
			UIUpdates.UpdateMapHUD(true, () => UIUpdates.UpdateMetaGameScene(enableAutoplay: false));
		}

		public static void BuildSelectedFactory()
		{
			// Builds whatever node the map has selected, so a factory node must be selected
			// beforehand, as ShowFactoryUpgradeScreen does.
			NodeModel factoryNode = ServiceLocator.Get<IMapService>().SelectedNode;
			JPDebug.Assert(factoryNode.NodeConfig.Type == MapNodeType.Factory, "API.Factories: Trying to build selected factory, but no factory selected.");
			BuildFactory(factoryNode.AreaID, factoryNode.BranchName, factoryNode.Index);
		}
		public static void BuildFactory(int areaID, string branchName, int index)
		{
			ServiceLocator.Get<IMapService>().BuildFactory(areaID, branchName, index);
			// Player state is saved right after the build, with sync turned off.
			ServiceLocator.Get<IPlayerStateService>().SaveState(sync: false);
		}
	}
}
