/*
 * Shows the splash-time banner before handing over to the level service's splash time, but only
 * when moves remain.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    public class SplashTimeUIView : BasicView
    {
        public Animator BannerAnimator;

        public override void Show(object param, Action onShow)
        {
            base.Show(param, onShow);

            int mapObjectiveMoveLimit = ServiceLocator.Get<IObjectivesService>().MoveLimit.ValueOrDefault;
            var levelStats = ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats();
            // Example: a limit of 20 with 15 moves finished leaves 5, so the banner enters and,
            // 0.5 seconds later, exits as splash time starts. With 0 or fewer moves left, splash
            // time starts at once with no banner.
            var remainingMoves = mapObjectiveMoveLimit - levelStats.MovesFinished;
            if (remainingMoves > 0)
            {
                ServiceLocator.Get<IScheduler>().ScheduleAction(StartSplashTime, 0.5f);
                BannerAnimator.SetTrigger("Enter");
            }
            else
            {
                ServiceLocator.Get<ILevelPlayService>().StartSplashTime();
            }
        }
        
        private void StartSplashTime()
        {
            BannerAnimator.SetTrigger("Exit");
            ServiceLocator.Get<ILevelPlayService>().StartSplashTime();
        }
    }
}
