/*
 * Drives the map refresh after gameplay. UpdateMetaGameScene blocks input, sends the avatar to the
 * highest unlocked node, updates the selected node and then every node that needs an update.
 * OnMetaGameUpdateFinished then releases the blocker and runs the version and identity checks.
 * Steps are chained through completion callbacks, and parallel parts are collected in scheduler
 * AsyncActionGroup instances that are notified through ReceiveCallback. UpdateMapHUD and
 * AnimatePrizes refresh the lives, coins and map resource displays, and AnimatePrizes then closes
 * the level result view and refreshes the map. TweenAlpha and SetAlpha fade a sprite material that
 * is loaded on demand from Resources.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace DorlaRia.API
{
    public static class UIUpdates
    {
        /// <summary>
        /// Added to each further node's delay in ShowUnlocks when animating, which staggers the
        /// nodes at 0, 0.1, 0.2 and so on.
        /// </summary>
        public const float NODE_UPDATE_DELAY = 0.1f;

        /// <summary>
        /// Loaded from Resources on first use by either alpha method. The loaded asset itself is
        /// edited, so every renderer using this material fades together.
        /// </summary>
        private static Material _jpSpriteMaterial;
        
        /// <summary>
        /// Changes alpha on the material between 0 and 1
        /// </summary>
        public static void TweenAlpha(bool fadeIn, Action callback)
        {
            float startVal = 0f;
            float endVal = 1f;
            float duration = 1f;
            // Fading out swaps the range to run from 1 to 0; the duration is 1 either way.
            if (!fadeIn)
            {
                startVal = 1f;
                endVal = 0f;
            }
            if (_jpSpriteMaterial == null)
            {
                _jpSpriteMaterial = (Material)Resources.Load("Art/Materials/JP_Sprite", typeof(Material));
            }
            // DOTween calls SetAlpha with each interpolated value. The callback is tied to OnKill,
            // which fires when the tween completes under DOTween's default auto-kill or when it is
            // killed early.
            DOTween.To(SetAlpha, startVal, endVal, duration).OnKill(() =>{
                callback();
            });
        }
        
        /// <summary>
        /// Directly set the alpha of the sprite material
        /// </summary>
        public static void SetAlpha(float f)
        {
            if (_jpSpriteMaterial == null)
            {
                _jpSpriteMaterial = (Material)Resources.Load("Art/Materials/JP_Sprite", typeof(Material));
            }
            // Color is a struct, so a copy is edited and then written back to apply the new alpha.
            Color newCol = _jpSpriteMaterial.color;
            newCol.a = f;
            _jpSpriteMaterial.color = newCol;
        }

        public static void UpdateMetaGameScene(bool shouldAnimate = false, bool enableAutoplay = true)
        {
            // block any user interaction while updating
            TrySetInteractionBlocker(true);

            int currentWorldId = ServiceLocator.Get<IMapService>().CurrentWorld.ID;
            // Autoplay is allowed only in world 1, whatever the caller passes.
            enableAutoplay = enableAutoplay && currentWorldId == 1;
            // Avatar placement and the node update chain below start independently; the blocker is
            // released at the end of the node chain, not when the avatar lands.
            PlaceFacebookAvatar(true, true, () =>
            {
                if(enableAutoplay)
                {
                    GamePlay.AutoShowNextLevelTillFirstMonument();
                }
            });

            //update all nodes and prefabs
            UpdateCurrentNode(() =>
            {
                // ShowUnlocks starts only after the selected node has updated, and for monuments
                // after the camera move.
                ShowUnlocks(shouldAnimate);
            });
        }

        public static void PlaceFacebookAvatar(bool animated, bool ignoreSnapshot = false, System.Action onComplete = null)
        {
            //get highest unlocked node and teleport facebook avatar to it
            var map = ServiceLocator.Get<IMapService>();
            // Uses the last entry of the unlocked areas list, so that list must hold at least one
            // area.
            var areaModels = map.GetAllUnlockedAreas();

            //the last area might contain a node that wants to accept snapshot state
            NodeModelContainer lastAreaNodes = areaModels[areaModels.Count - 1].Nodes;
            Option<NodeModel> highestNodeModelOption = lastAreaNodes.HighestUnlockedLevel(ignoreSnapshot);
            // When no unlocked level is found, the avatar is not moved and onComplete runs at
            // once.
            if (highestNodeModelOption.HasValue)
            {
                NodeModel highestNode = highestNodeModelOption.Value;
                Option<MapNodePrefabScript> highestNodeOption = MonoSingletons.Get<MapNodeMonitor>().Get(highestNode.BranchName, highestNode.Index);
                FacebookAvatar avatar = MonoSingletons.Get<MapNodeMonitor>().FacebookAvatar;
                if (highestNodeOption.HasValue) //should always be true
                {
                    // Animated placement passes onComplete to FlyTo; the non-animated path
                    // attaches the avatar and calls onComplete directly.
                    if (animated)
                    {
                        avatar.FlyTo(highestNodeOption.Value, onComplete);
                    }
                    else
                    {
                        avatar.AttachTo(highestNodeOption.Value);
                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    }
                }
            }
            else
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        public static void UpdateMapHUD(bool animate = true, Action onUpdateFinished = null)
        {
            Option<BasicView> mapViewOption = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.MetaGameUI);
            // When the map view is not updated, onUpdateFinished is also called directly here. The
            // HUD group may call it as well, but it runs only once.
            bool finished = false;
            // The flag is captured by this closure, so each UpdateMapHUD call gets its own guard.
            Action finishOnce = () =>
            {
                if (finished)
                {
                    return;
                }
                finished = true;
                if (onUpdateFinished != null)
                {
                    onUpdateFinished();
                }
            };
            if (!TryUpdateResourceUI(animate, mapViewOption, finishOnce))
            {
                finishOnce();
            }
        }

        /// <summary>
        /// Updates the HUD with animation first; the level result view is popped and the map
        /// refreshed only after that update reports done.
        /// </summary>
        public static void AnimatePrizes()
        {
            UpdateMapHUD(true, PopPrizePanelAndUpdateRestOfMap);
        }

        /// <summary>
        /// If the level result view is active, it is popped first and the map refresh runs in the
        /// pop callback; otherwise the refresh runs straight away. Either way UpdateMetaGameScene
        /// runs without node animation.
        /// </summary>
        private static void PopPrizePanelAndUpdateRestOfMap()
        {
            Option<BasicView> view = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.LevelResult);
            
            if (view.HasValue && view.Value.IsActive)
            {
                ServiceLocator.Get<ISceneLoadService>().Pop(true, () => {
                    UpdateMetaGameScene(false);
                });
            }
            else
            {
                UpdateMetaGameScene(false);
            }
        }

        private static void TryUpdateLivesAndCoinsHud(bool showPastState, bool shouldAnimate, System.Action onUpdateFinished)
        {
            MonoSingletons.Get<LivesAndCoinsHudStack>().UpdateUI(showPastState, shouldAnimate, onUpdateFinished);
        }

        private static bool TryUpdateResourceUI(bool animate, Option<BasicView> mapViewOption, Action onUpdateFinished)
        {
            // The group holds the lives and coins HUD update and, when the view is a
            // MetaGameUIView, the map resource update; each reports back through ReceiveCallback.
            AsyncActionGroup actionGroup = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
            actionGroup.Init(onUpdateFinished, onUpdateFinished);
            actionGroup.Add(() =>
            {
                TryUpdateLivesAndCoinsHud(false, animate, actionGroup.ReceiveCallback);

            });
            bool didUpdateMap = false;

            if (mapViewOption.HasValue)
            {
                // The as cast yields null for any other view type, in which case no map update is
                // queued and false is returned.
                MetaGameUIView mapView = mapViewOption.Value as MetaGameUIView;
                if (mapView != null)
                {
                    actionGroup.Add(delegate ()
                    {
                        TryUpdateMapUI(mapView, false, animate, () =>
                        {
                            // The player state delta is reset only after the map UI reports done,
                            // just before the group is notified.
                            ResetPlayerStateDelta();
                            actionGroup.ReceiveCallback();
                        });  
                    });

                    didUpdateMap = true;
                }
            }
    
            // Play is called after all actions are added, so the map action, when present, is part
            // of the run.
            actionGroup.Play();

            return didUpdateMap;
        }

        private static void ResetPlayerStateDelta()
        {
            ServiceLocator.Get<IPlayerStateService>().ResetDelta();
        }

        private static void TryUpdateMapUI(MetaGameUIView mapView, bool showPastState, bool shouldAnimate, Action onUpdateFinished)
        {
            mapView.UpdateResourceUI(showPastState, shouldAnimate, onUpdateFinished);
        }

        private static void UpdateCurrentNode(Action onUpdateFinished = null)
        {
            var selectedNode = ServiceLocator.Get<IMapService>().SelectedNode;
            Option<MapNodePrefabScript> pbOption = MonoSingletons.Get<MapNodeMonitor>().Get(selectedNode.BranchName, selectedNode.Index);

            // While boosts are disabled, a boost node skips its visual update, but its snapshot is
            // still reset and the chain continues.
            if (selectedNode.NodeConfig.Type != MapNodeType.Boost || ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.Boosts))
            {
                JPDebug.Assert(pbOption.HasValue, string.Format("API.LifeCycle: Couldn't find currently selected node {0} {1}", selectedNode.BranchName, selectedNode.Index));

                // Zero delay: the selected node updates immediately, unlike the staggered nodes in
                // ShowUnlocks.
                pbOption.Value.UpdateNodeToFutureState(0f, () =>
                {
                    ResetSnapshotAndContinue(selectedNode, onUpdateFinished);
                });
            }
            else
            {
                ResetSnapshotAndContinue(selectedNode, onUpdateFinished);
            }
        }

        private static void ResetSnapshotAndContinue(NodeModel selectedNode, Action onUpdateFinished)
        {
            // The snapshot is reset on both the updated and the skipped paths, before the monument
            // check and the callback.
            selectedNode.State.SnapshotReset();

            // Only monument nodes can move the camera to a newly unlocked area.
            if (selectedNode.NodeConfig.Type == MapNodeType.Monument)
            {
                MoveCameraToNextAreaIfNeeded(onUpdateFinished);
            }
            else if(onUpdateFinished != null)
            {
                onUpdateFinished();
            }
        }


        private static void MoveCameraToNextAreaIfNeeded(System.Action onUpdateFinished)
        {
            // Move the camera to the new area
            int prevAreaID = ServiceLocator.Get<IMapService>().SelectedAreaID;

            // The selected area ID is read before and after selecting the last unlocked area, to
            // tell whether the selection moved.
            ServiceLocator.Get<IMapService>().SelectLastUnlockedArea();
            int newAreaID = ServiceLocator.Get<IMapService>().SelectedAreaID;

            // With a null callback the selection still changes, but the camera is left where it
            // is.
            if (onUpdateFinished != null)
            {
                // The camera snaps only when the selected area changed, for example from 2 to 3;
                // otherwise the callback runs at once.
                if(prevAreaID != newAreaID)
                {
                    MonoSingletons.Get<MapCameraControl>().SnapToAreaSlowly(newAreaID, onUpdateFinished);
                }
                else
                {
                    onUpdateFinished();
                }
            }
        }

      

        private static void ShowUnlocks(bool shouldAnimate = false)
        {
            AreaModel unlockedArea = ServiceLocator.Get<IMapService>().SelectedAreaModel;
            List<NodeModel> unlocks = new List<NodeModel>();
            // With no selected area or no node container, the list stays empty and the scene
            // update finishes straight away.
            if (unlockedArea != null)
            {
                var nodeContainer = ServiceLocator.Get<IMapService>().SelectedAreaModel.Nodes;
                if (nodeContainer != null)
                {
                    unlocks = nodeContainer.GetNodesThatNeedUpdate();
                }
            }
            float delay = 0f;
            if (unlocks.Count > 0)
            {
                var asyncActionGroup = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
                // OnMetaGameUpdateFinished is passed to Init, and each queued node calls
                // ReceiveCallback after its own update and snapshot reset.
                asyncActionGroup.Init(OnMetaGameUpdateFinished);
                bool areBoostsEnabled = ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.Boosts);

                foreach (var node in unlocks)
                {
                    // Boost nodes are not animated while boosts are disabled; only their snapshot
                    // is reset.
                    if(node.NodeConfig.Type == MapNodeType.Boost && areBoostsEnabled == false)
                    {
                        node.State.SnapshotReset();
                        continue;
                    }

                    Option<MapNodePrefabScript> prefabOption = MonoSingletons.Get<MapNodeMonitor>().Get(node.BranchName, node.Index);
                    JPDebug.Assert(prefabOption.HasValue, string.Format("API.LifeCycle: Couldn't find node {0} {1}", node.BranchName, node.Index));

                    var nodePrefab = prefabOption.Value;
                    var nodeState = node.State;
                    // We have to have this tmpDelay temporary value, otherwise the nodPrefab would receive the incremented delay
                    var tmpDelay = delay;
                    asyncActionGroup.Add(() =>
                    {
                        nodePrefab.UpdateNodeToFutureState(tmpDelay, () =>
                        {
                            nodeState.SnapshotReset();
                            asyncActionGroup.ReceiveCallback();
                        });
                    });
                    // With animation, each queued node gets 0.1 more delay, so three nodes start
                    // at 0, 0.1 and 0.2; without it, all start at 0. Skipped boost nodes don't add
                    // to the delay.
                    if (shouldAnimate)
                    {
                        delay += NODE_UPDATE_DELAY;
                    }
                }

                asyncActionGroup.Play();
            }
            else
            {
                // With no nodes to update, the scene update ends here and input is unblocked.
                OnMetaGameUpdateFinished();
            }
            
        }

        private static void TrySetInteractionBlocker(bool state)
        {
            // The blocker may be absent, in which case blocking and unblocking do nothing.
            var blocker = MonoSingletons.Get<UIInteractionBlocker>(false);
            if(blocker != null)
            {
                if(state)
                {
                    blocker.Block();
                }
                else
                {
                    blocker.Unblock();
                }
            }
        }

        public static void OnMetaGameUpdateFinished()
        {
            // unblock interactions
            TrySetInteractionBlocker(false);

            // A version check result other than None takes priority: it is handled and the
            // identity conflict check is skipped.
            var versionCheckResult = ServiceLocator.Get<IConfigService>().CheckVersion();
            if(versionCheckResult != VersionCheckResult.None)
            {
                LifeCycle.RespondToVersionCheck(versionCheckResult);
                return;
            }

            // The identity conflict check runs only when the version check returned None.
            if(LifeCycle.TryResolveIdentityConflict())
            {
                return;
            }
      
        }
    }
}
