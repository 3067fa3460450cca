/*
 * Builds the map buttons for one area from an AreaModel. Setup walks the area's nodes and drops
 * unavailable ones, except monuments, and drops boost nodes while the Boosts feature is off. It
 * hands each remaining node to CreateNodeButton, which reuses a node registered in the
 * MapNodeMonitor singleton under the same branch and index, or spawns a new one.
 * FindButtonImageForNode then picks a template graphic from the serialized fields by node type and
 * state. Level nodes take that graphic's Image as their button image, while other types get an
 * instantiated copy placed inside the node.
 */
using System.Collections.Generic;

using DG.Tweening;


using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class AreaView : MonoBehaviour
	{
		public GameObject Background;

		public GameObject NodeContainer;

		public GameObject BuildingContainer;

		public GameObject ButtonGraphics;

		public GameObject LevelBtnLocked;
		public GameObject LevelBtnUnlocked;
		public GameObject LevelBtnMastered;

		public GameObject[] MonumentAnimation;

		public GameObject FactoryBtn;

		public GameObject ResCardBtn;

		public GameObject BoostBtn;

		public const float PINK_TINT_R = 245.0f / 255.0f;
		public const float PINK_TINT_G = 217.0f / 255.0f;
		public const float PINK_TING_B = 202.0f / 255.0f;

		/// <summary>
		/// Bounds the index into MonumentAnimation: FindMonumentButtonImageForState clamps to
		/// 0..MONUMENTS_PER_AREA-1, so the array needs at least this many entries.
		/// </summary>
		public const int MONUMENTS_PER_AREA = 2;

		Object _mapNodeLevel;

		/// <summary>
		/// Loaded from Resources on first access and cached after that; PrefabForType uses it only
		/// for level nodes.
		/// </summary>
		Object MapNodeLevel
		{
			get
			{
				return _mapNodeLevel ??  (_mapNodeLevel = Resources.Load(DorlaRia.ResourceLocator.MAP_PREFABS_FOLDER + "MapNodeLevel"));
			}
		}

		Object _cachedPrefab;

		/// <summary>
		/// Shared prefab for every non-level node type, loaded once through MapNodePrefabLoader.
		/// </summary>
		Object CachedPrefab
		{
			get
			{
				return _cachedPrefab ?? (_cachedPrefab = MapNodePrefabLoader.LoadNodePrefab());
			}
		}
			
		void Awake ()
		{
			ButtonGraphics.SetActive(false);
		}

		void OnValidate ()
		{
			
		}

		public void Setup (AreaModel areaModel, bool forceReset = false)
		{
			// With forceReset, every existing child of both containers is destroyed first, and
			// CreateNodeButton also ignores nodes still held by the monitor.
			if (forceReset)
			{
				ClearNodes(NodeContainer);
				ClearNodes(BuildingContainer);
			}

			// Both container positions are saved and set to the origin while nodes are created,
			// then restored after the loop, so new nodes are built as if the containers sat at the
			// world origin.
			var tempNodePosition = NodeContainer.transform.position;
			var tempBuildingPosition = BuildingContainer.transform.position;
			NodeContainer.transform.position = Vector3.zero;
			BuildingContainer.transform.position = Vector3.zero;
			foreach (NodeModel node in areaModel.Nodes)
			{
				// Unavailable nodes are skipped unless they are monuments; boost nodes must also
				// pass the Boosts feature flag.
				if (node.State.InteractionState !=  InteractionState.Unavailable
					|| node.NodeConfig.Type == MapNodeType.Monument)
				{
					if (node.NodeConfig.Type != MapNodeType.Boost || ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.Boosts))
					{
						CreateNodeButton(node, forceReset);
					}
				}
			}
			BuildingContainer.transform.position = tempBuildingPosition;
			NodeContainer.transform.position = tempNodePosition;
		}

		// Util

		void ClearNodes (GameObject gameObjectToClear)
		{
			// Children are collected first and destroyed in a second pass, so the loop over the
			// transform never runs while children are being removed.
			var children = new List<Transform>();
			foreach (Transform child in gameObjectToClear.transform)
			{
				children.Add(child);
			}

			foreach (var child in children)
			{
				Object.Destroy(child.gameObject);
			}
		}

		// Button Handling

		void HandleNodeButtonPress (int areaID, string branch, int index)
		{
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT, 1.0f, 0.0f);
			DorlaRia.API.MetaGame.NodeButtonWasPressed(areaID, branch, index);
		}

		Object PrefabForType(MapNodeType mapNodeType)
		{
			if (mapNodeType == MapNodeType.Level)
				return MapNodeLevel;

			return CachedPrefab;
		}

		// Button Instantiation
		Transform CreateNodeButton(NodeModel node, bool forceReset)
		{
			MapNodeMonitor monitor = MonoSingletons.Get<MapNodeMonitor>();

			Option<MapNodePrefabScript> existingNode = monitor.Get(node.BranchName, node.Index);

			MapNodePrefabScript nodeGO;

			// A registered node is reused only without a reset, so a forced reset builds a fresh
			// node even if the monitor still holds one for this branch and index.
			if (existingNode.HasValue && !forceReset)
			{
				nodeGO = existingNode.Value;
			}
			else
			{
				// Level nodes go under NodeContainer and all other types under BuildingContainer,
				// the same two containers that Setup clears on reset.
				Transform prefabParent = node.NodeConfig.Type == MapNodeType.Level ? NodeContainer.transform : BuildingContainer.transform;
				nodeGO = MapNodePrefabLoader.AddNewNode(prefabParent, PrefabForType (node.NodeConfig.Type));
			}

			nodeGO.SetupWithNodeModel(node);

			var buttonGraphic = FindButtonImageForNode(node, node.State);
			// When the state carries a Snapshot, a second graphic is picked for it; only level
			// buttons use it, as an overlay image.
			var overlayButtonGraphic = node.State.Snapshot != null ? FindButtonImageForNode(node, node.State.Snapshot) : null;

			// A missing graphic, for example for a non-monument node whose state is Unavailable,
			// returns null even though the node object was already created and set up above.
			if (buttonGraphic == null)
				return null;

			// Non-level nodes get their own copy of the template inside the node's
			// GameObjectContainer instead of a button image.
			if (node.NodeConfig.Type != MapNodeType.Level)
			{
				GameObject gameObjectNode = Object.Instantiate(buttonGraphic);
				SetupGameObjectNode(nodeGO, gameObjectNode, node);

				// Only monuments are activated here; other building nodes keep the active state
				// the node object already had.
				if (node.NodeConfig.Type == MapNodeType.Monument)
					nodeGO.gameObject.SetActive(true);

				var animNode = gameObjectNode.GetComponent<AnimatedMapNodePrefabScript>();
				if (animNode)
				{
					animNode.Setup(node);
				}

				return nodeGO.CachedTransform;
			}

			// Level nodes only borrow the template's Image components; the template itself is not
			// instantiated.
			Image buttonImage = buttonGraphic.GetComponent<Image>();
			Image overlayButtonImage = overlayButtonGraphic == null ? null : overlayButtonGraphic.GetComponent<Image>();

			nodeGO.gameObject.SetActive(true);
			nodeGO.SetButtonImage(buttonImage, overlayButtonImage);
			nodeGO.CachedTransform.localScale = Vector3.one;

			// A level node whose Snapshot is Unavailable is hidden, even though its current state
			// produced a graphic.
			if (node.State.Snapshot != null && node.State.Snapshot.InteractionState == InteractionState.Unavailable && node.NodeConfig.Type != MapNodeType.Monument)
			{
				nodeGO.gameObject.SetActive(false);
			}

			return nodeGO.CachedTransform;
		}

		void SetupGameObjectNode (MapNodePrefabScript nodeGO, GameObject gameObjectNode, NodeModel node)
		{
			// The node's own button image is switched off so that only the instantiated graphic
			// shows, and any graphic left in the container by an earlier setup is destroyed first.
			var image = nodeGO.NodeButton.GetComponent<Image>();
			image.enabled = false;

			ClearNodes(nodeGO.GameObjectContainer);
			nodeGO.CachedTransform.localScale = Vector3.one;
			gameObjectNode.transform.SetParent(nodeGO.GameObjectContainer.transform);
			gameObjectNode.transform.localScale = Vector3.one;
			gameObjectNode.transform.localPosition = Vector3.zero;
		}

		GameObject FindButtonImageForNode (NodeModel node, GeneralNodeState state)
		{
			if (state == null && node.NodeConfig.Type != MapNodeType.Monument)
				return null;

			// Monuments are exempt from the Unavailable check, so they receive a graphic in any
			// interaction state.
			if (state.InteractionState == InteractionState.Unavailable && node.NodeConfig.Type != MapNodeType.Monument)
				return null;

			switch (node.NodeConfig.Type)
			{
				case MapNodeType.Level:
					return FindLevelButtonImageForState(state, node.NodeConfig.LevelNode);
				case MapNodeType.Monument:
					return FindMonumentButtonImageForState(node.SubAreaIndex, state);
				case MapNodeType.Factory:
					return FindFactoryButtonImageForState(node);
				case MapNodeType.ResourceCard:
					return FindResCardButtonImageForState(state);
				case MapNodeType.Boost:
					return FindBoostButtonImageForState(state);

			}

			return null;
		}

		GameObject FindResCardButtonImageForState (GeneralNodeState state)
		{
			return ResCardBtn;
		}

		GameObject FindBoostButtonImageForState(GeneralNodeState state)
		{
			return BoostBtn;
		}

		GameObject FindMonumentButtonImageForState (int subAreaIndex, GeneralNodeState state)
		{
			// SubAreaIndex is taken as 1-based and clamped: 1 picks entry 0 and 2 picks entry 1,
			// while 0 or below gives entry 0 and 5 gives entry 1.
			int index = Mathf.Clamp(subAreaIndex - 1, 0, MONUMENTS_PER_AREA - 1);
			return MonumentAnimation[index];
		}

		GameObject FindLevelButtonImageForState (GeneralNodeState state, LevelNodeConfig levelNodeConfig)
		{
			// A Locked state, or a state without LevelState, shows the locked graphic.
			if(state.InteractionState == InteractionState.Locked)
			{
				return LevelBtnLocked;
			}

			if (state.LevelState == null)
				return LevelBtnLocked;

			// Mastered means the last finished tier equals tiersCount, or tiersCount is below 3.
			// For example, 3 tiers with tier 2 finished shows unlocked, while 2 tiers shows
			// mastered even if none are finished.
			bool mastered = (state.LevelState.LastTierFinished == levelNodeConfig.tiersCount) || levelNodeConfig.tiersCount < 3;

			if (!mastered)
				return LevelBtnUnlocked;

			return LevelBtnMastered;  
		}

		GameObject FindFactoryButtonImageForState (NodeModel node)
		{
			return FactoryBtn;
		}
	}
}
