using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// HUD moves counter: the moves left, from the move limit and the moves objective's updates.
    /// </summary>
    public class UIMoveObjectiveDisplay : MonoBehaviour
    {
        public const float PUNCH_DURATION = 0.3f;
        public static readonly Vector3 PUNCH = new Vector3(0.3f, 0.3f, 0f);

        public TextMeshProUGUI Text;

        private Tweener _punch;

        /// <summary>
        /// Shows the moves left (0 for a level without a move limit) and follows the moves
        /// objective. The HUD runs Init again when it comes back over a level in play, after the
        /// pause screen or bought moves. Unregistering first keeps a single listener.
        /// </summary>
        public void Init()
        {
            IObjectivesService objectivesService = ServiceLocator.Get<IObjectivesService>();
            objectivesService.UnregisterForUpdates<MovesObjective>(HandleMovesUpdate);
            Option<List<ObjectiveStatus>> statuses = objectivesService.RegisterForUpdates<MovesObjective>(HandleMovesUpdate);

            UpdateText(statuses.HasValue ? statuses.Value[0].TargetAmount - statuses.Value[0].CurrentAmount : 0, false);
        }

        void HandleMovesUpdate(ObjectiveStatus status)
        {
            UpdateText(status.TargetAmount - status.CurrentAmount, true);
        }

        public void UpdateText(int moves, bool animated)
        {
            Text.text = moves.ToString();

            if (animated)
            {
                // A running punch is completed first, so the scale always returns to its rest size.
                if (_punch != null)
                {
                    _punch.Kill(true);
                }
                _punch = Text.transform.DOPunchScale(PUNCH, PUNCH_DURATION, 10, 1f);
            }
        }

        void OnDestroy()
        {
            if (ServiceLocator.Has<IObjectivesService>())
            {
                ServiceLocator.Get<IObjectivesService>().UnregisterForUpdates<MovesObjective>(HandleMovesUpdate);
            }
        }
    }
}
