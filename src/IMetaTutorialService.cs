/*
 * Contract for meta tutorial sequences. It prepares a sequence with an optional last seen step and
 * registers views that may hold spotlight targets. It can complete, suspend or resume the active
 * sequence.
 */
using UnityEngine;
using Alsanor.Services.ConfigService;

namespace DorlaRia
{
    public interface IMetaTutorialService : IService
    {
        bool IsSequenceSet();
        bool IsActive(string sequenceName);
        bool IsCurrentLightboxTarget(int areaID, string branchName, int index);

        /// <summary>
        /// lastSeenStep is an Option, so a sequence can start without a saved step.
        /// </summary>
        void PrepareTutorialSequence(MetaTutorialSequence sequence, Option<int> lastSeenStep);
        void PreparePendingTutorial();

        void Register(BasicView view);
        void Unregister(BasicView view);
        /// <summary>
        /// Follows the out-parameter pattern, so read spotlightConfig only when true is returned.
        /// </summary>
        bool TryFindSpotlightTarget(MetaTutorialStepConfig target, out SpotlightConfig spotlightConfig);
        
        void CompleteCurrentSequence(bool popLightbox = true);

        void Suspend();
        void Resume();

        void ShowResourceFinderTutorial(NodeModel targetNode, string message);
        void ShowResourceFinderTutorial(NodePath targetNode, string message);
        
        bool IsFactoryTutorial();
    }
}
