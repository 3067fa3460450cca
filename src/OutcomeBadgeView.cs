/*
 * Shows the end of level outcome badge, passing the outcome to the badge root along with the
 * player's hard currency balance and the extra moves cost from MetaGameConfig. Activate always
 * pauses the level. Deactivate and Hide both unpause it with 0, and Hide also unregisters the
 * badge's lives and coins HUD.
 */
using System;

namespace DorlaRia
{
    public class OutcomeBadgeView : AnimatedView
    {
        public OutcomeBadgeUIRoot BadgeUIRoot;

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        public override void Show(object param, Action onShow)
        {
            // A null param skips everything, including base.Show, so onShow is not passed on in
            // that case.
            if (param != null)
            {
                int currentHCBalance = ServiceLocator.Get<IPlayerStateService>().GetCurrentResourceAmount(ResourceType.HardCurrency);
                Resource movesCost = GetMovesCost();
                Resource currentHCBalanceResource = new Resource(ResourceType.HardCurrency, currentHCBalance);
                LevelPlayOutcome outcome = (LevelPlayOutcome)param;

                BadgeUIRoot.Show(outcome, currentHCBalanceResource, movesCost);

                base.Show(param, onShow);

                // Music is stopped only for a win, after the badge and the base show have run.
                if (outcome == LevelPlayOutcome.Win)
                {
                    ServiceLocator.Get<IAudioService>().StopMusic(0.01f);
                }
            }
        }

        public override void Activate()
        {
            ServiceLocator.Get<ILevelPlayService>().PauseGame();
            base.Activate();
        }

        public override void Deactivate()
        {
            ServiceLocator.Get<ILevelPlayService>().UnPauseGame(0);
            base.Deactivate();
        }

        public override void Hide(Action onHide)
        {
            BadgeUIRoot.UnregisterLivesAndCoinsHUD();
            ServiceLocator.Get<ILevelPlayService>().UnPauseGame(0);
            base.Hide(onHide);
        }

        private Resource GetMovesCost()
        {
            Option<MetaGameConfig> config = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            JPDebug.Assert(config.HasValue, "OutcomeBadgeUIView: Missing MetaGameConfig.");
            return config.Value.MoreMovesCost;
        }
    }
}
