using TMPro;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// HUD score counter. It follows the score service from Init on.
    /// </summary>
    public class UIScoreObjectiveDisplay : MonoBehaviour
    {
        public TextMeshProUGUI Text;

        /// <summary>
        /// Called for every level: the score service drops its listeners when a level ends, so the
        /// counter subscribes again. Removing first keeps a single subscription.
        /// </summary>
        public void Init()
        {
            IScoreService scoreService = ServiceLocator.Get<IScoreService>();
            scoreService.OnScoreChange -= HandleScoreChange;
            scoreService.OnScoreChange += HandleScoreChange;
            HandleScoreChange(scoreService.CurrentScore);
        }

        void HandleScoreChange(int score)
        {
            Text.text = Localization.FormatNumber(score);
        }

        void OnDestroy()
        {
            if (ServiceLocator.Has<IScoreService>())
            {
                ServiceLocator.Get<IScoreService>().OnScoreChange -= HandleScoreChange;
            }
        }
    }
}
