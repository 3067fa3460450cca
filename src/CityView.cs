/*
 * Builds the city map view from a list of area models. Setup pairs each AreaView in _areaViews
 * with the model at the same index and destroys spawned map nodes that are no longer needed. It
 * then places the avatar, applies a fixed sideways offset and snaps the camera to the area
 * currently selected in the map service. GetViewById looks an area view up by its position in
 * _areaViews.
 */
namespace DorlaRia
{
    using System.Collections.Generic;
    using DorlaRia.API;
    using UnityEngine;

    public class CityView : MonoBehaviour
    {

        #region FIELDS //-------------------------------------------------------

        public List<AreaView> _areaViews;

        #endregion

        #region EVENT METHODS //------------------------------------------------

        public MapCameraControl CameraControl;

        private void OnValidate()
        {
        }

        /// <summary>
        /// Views past the end of areaModels are still activated but get no Setup call. The node
        /// cleanup runs after every view is set up.
        /// </summary>
        public void Setup(List<AreaModel> areaModels)
        {

            // Resetting to zero first keeps the later +16 x offset from piling up when Setup is
            // called more than once.
            transform.position = Vector3.zero;

            for (int i = 0; i < _areaViews.Count; i++)
            {
                var areaView = _areaViews[i];
                areaView.gameObject.SetActive(true);

                if (i < areaModels.Count)
                {
                    areaView.Setup(areaModels[i], false);
                }
            }

            RemoveSpawnedNotNeededNodes(areaModels);
            UIUpdates.PlaceFacebookAvatar(false, false, null);

            //use verticalPlayerposition and camera position to make room for time bar in UI
            transform.position += new Vector3(16f, 0f, 0f);

            //for now lets just focus on the current area
            var selectedArea = ServiceLocator.Get<IMapService>().SelectedAreaID;
            CameraControl.SnapToArea(selectedArea, false, null);
        }

        /// <summary>
        /// Filters the monitor's registered node scripts with RemoveAll, dropping every entry that
        /// matches a node still in use, then destroys the GameObject of each script left. A
        /// registered node that matches no model node in any area is therefore destroyed.
        /// </summary>
        private void RemoveSpawnedNotNeededNodes(List<AreaModel> areaModels)
        {
            var monitor = MonoSingletons.Get<MapNodeMonitor>(true);
            var allRegisteredNodes = monitor.AllRegisteredNodes;

            foreach (AreaModel area in areaModels)
            {
                //keep nodes that are still in use out of the list of nodes to destroy
                foreach (NodeModel node in area.Nodes)
                {
                    // A node is kept if it is anything but Unavailable, or if it is a Monument.
                    // For example, an Unavailable non-monument node is not removed from the list,
                    // so its spawned object is destroyed below.
                    if (node.State.InteractionState != InteractionState.Unavailable
                        || node.NodeConfig.Type == MapNodeType.Monument)
                    {
                        allRegisteredNodes.RemoveAll((spawnedNode) =>
                                                     {
                                                         // Matching is by BranchName plus Index, so the same
                                                         // index on a different branch counts as a different
                                                         // node.
                                                         return spawnedNode.BranchName == node.BranchName
                                                             && spawnedNode.Index == node.Index;
                                                     });
                    }
                }
            }

            foreach (MapNodePrefabScript script in allRegisteredNodes)
            {
                Object.Destroy(script.CachedTransform.gameObject);
            }
        }

        #endregion

        #region PUBLIC METHODS //-----------------------------------------------
        public Option<AreaView> GetViewById(int areaID)
        {
            // The id is used directly as a list index, so areaID 2 returns the third view, and any
            // id of _areaViews.Count or more yields Option.None.
            if (areaID < _areaViews.Count)
            {
                return Option.Create(_areaViews[areaID]);
            }

            return Option.None;
        }
        #endregion

        #region PRIVATE METHODS //----------------------------------------------

        #endregion

    }
}
