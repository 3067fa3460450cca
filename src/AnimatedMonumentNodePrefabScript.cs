using DorlaRia;
using DorlaRia.API;
using UnityEngine;
using Alsanor.Unity;
using Alsanor.Services.Experiments;

namespace DorlaRia
{
    public class AnimatedMonumentNodePrefabScript : AnimatedMapNodePrefabScript
    {
        public DorlaRia.UI.Map.Monument.UIMonumentProgress MonumentProgress;

        private void OnValidate()
        {
#if UNITY_EDITOR
            if (MonumentProgress == null)
            {
                MonumentProgress = GetComponentInChildren<DorlaRia.UI.Map.Monument.UIMonumentProgress>(true);
            }
#endif
        }

        public override void Setup(NodeModel nodeModel)
        {
            base.Setup(nodeModel);

            SetupMonumentProgress(nodeModel);
        }

        private void SetupMonumentProgress(NodeModel nodeModel)
        {
            var showProgress = TargetAnimationState == AnimatedNodeStates.Unlocked
                               || TargetAnimationState == AnimatedNodeStates.Build
                               || TargetAnimationState == AnimatedNodeStates.Wake;

            if (nodeModel != null && nodeModel.NodeConfig != null
                                  && nodeModel.NodeConfig.monumentNode != null)
            {
                if (showProgress)
                {
                    MonumentProgress.gameObject.SetActive(true);
                    MonumentProgress.Setup(nodeModel.NodeConfig.monumentNode);
                }
            }
        }

        protected void PlayBuildSFX()
        {
            if (TargetAnimationState == AnimatedNodeStates.Build)
            {
                ServiceLocator.Get<IAudioService>()
                    .PlaySFX(AudioConfig.SFX_REBUILD_MONUMENT);
            }
        }

        protected override void SetInitialState()
        {
            if (TargetAnimationState == AnimatedNodeStates.Build ||
                TargetAnimationState == AnimatedNodeStates.Wake)
            {
                Animator.SetInteger(TriggerName, (int) AnimatedNodeStates.Build);
                PlayBuildSFX();
            }
            else if (TargetAnimationState == AnimatedNodeStates.Completed ||
                     TargetAnimationState == AnimatedNodeStates.Locked ||
                     TargetAnimationState == AnimatedNodeStates.Unlocked)
            {
                PlayOnMapShown();
            }
        }

        public void BuildMonumentComplete()
        {
            Monuments.BuildMonumentComplete();
        }

        public void UpdateMonumentState()
        {
            if (Monuments.CouldBuildMonument(_node))
            {
                TargetAnimationState = AnimatedNodeStates.Available;
                PlayOnMapShown();
            }
        }
    }
}
