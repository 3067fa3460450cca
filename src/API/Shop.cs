/*
 * Runs the in-game purchases. It opens the shop, lives shop and payment popups through the scene
 * load service, and it spends or grants player resources for resource cards, extra moves, life
 * refills and boost packs. The paid methods first check HasEnoughResources, then take the demanded
 * resources. Only when that take succeeds do they apply the effect, save state where the method
 * does so, and send a tracking event. Results come back as a TransactionResult:
 * InsufficientResources when the check fails and UnknownError when the take fails. Prices for
 * moves, lives and packs are read from MetaGameConfig through the config service on every call,
 * and the Cheat methods grant moves, a life or a card's supplies without charging.
 */
using System.Collections.Generic;
using UnityEngine;


namespace DorlaRia.API
{

    public static class Shop
    {

        /// <summary>
        /// Pushes the lives shop scene with the flow data; unlike ShowShop, it sends no payment
        /// funnel event.
        /// </summary>
        public static void ShowLivesShop(BuyHardCurrencyFlowTrackingData flowData)
        {
            ServiceLocator.Get<ISceneLoadService>().Push(SceneState.LivesShop, flowData);
        }

        /// <summary>
        /// Shows the in-game shop popup.
        /// </summary>
        public static void ShowShop(BuyHardCurrencyFlowTrackingData flowData)
        {
            // The open_shop funnel event is sent before the scene is pushed, with empty strings
            // for the two remaining arguments.
            ServiceLocator.Get<ITrackingService>().TrackPaymentFunnel(flowData, "open_shop", string.Empty, string.Empty);
            ServiceLocator.Get<ISceneLoadService>().Push(SceneState.Shop, flowData);
        }

        /// <summary>
        /// Start purchasing of IAP bundle
        /// </summary>
        /// <param name="offerId"> The ID of the bundle</param>
        /// <param name="flowTrackingData"> The type of tracking data that is required for this product, could be a boost or hard currency.</param>
        public static void TryBuyBundleId(string offerId, BuyHardCurrencyFlowTrackingData flowTrackingData)
        {
            IPaymentService payService = ServiceLocator.Get<IPaymentService>();
            // The payment popup is pushed only when the payment service is authenticated. Any
            // other auth state shows a generic "product not available" info popup, and the offer
            // ID and flow data go unused.
            if (payService.AuthState == AuthState.Authenticated)
            {
                    var paymentPopupConfig = new PaymentPopupConfig(offerId, flowTrackingData);
                    ServiceLocator.Get<ISceneLoadService>().Push(SceneState.PaymentPopup, paymentPopupConfig);
            }
            else
            {
                MetaGame.ShowInfoPopup("Payment", "product not available", null);
            }
        }

        /// <summary>
        /// Sync the state and show a "Thank You" popup after a purchase has successfuly happened
        /// </summary>
        public static void SyncAfterPurchaseInMetaGame()
        {
            // There are three outcomes. Outside the meta game, only the thanks popup appears and
            // no sync is started. Inside it with a pending user state, the thanks popup's OK
            // button leads to a reload warning. Otherwise a background sync starts and the plain
            // thanks popup is shown.
            if (!ServiceLocator.Get<ISceneLoadService>().IsInMetaGame)
            {
                SayThanks();
            }
            else if (ServiceLocator.Get<IPlayerStateService>().HasPendingUserState())
            {
                ReloadAfterSayingThanks();
            }
            else
            {
                // Sync in the background ignoring any callbacks
                ServiceLocator.Get<IPlayerStateService>().SyncUser(null, false);
                SayThanks();
            }
        }

        /// <summary>
        /// This is the same popup as SayThanks, except that OK is wired to WarnAndReload and
        /// PopBeforeCallback is left unset.
        /// </summary>
        private static void ReloadAfterSayingThanks()
        {
            var infoConfig = new InfoPopupConfig(JPLocalization.uiPaymentSuccess, "Thank you!", false, "OK",
               WarnAndReload)
            {
                CustomIllustration = CustomInfoPopupIllustration.PurchaseMade,
                ShowOnTopLayer = true
            };

            MetaGame.ShowInfoPopup(infoConfig);
        }

        private static void WarnAndReload()
        {
            // Pushes the reload warning scene with no extra data; it is reached as the OK callback
            // of the popup built in ReloadAfterSayingThanks.
            ServiceLocator.Get<ISceneLoadService>().Push(SceneState.ReloadWarningPopup);
        }

        private static void SayThanks()
        {
            // No OK callback is passed, so closing this popup starts nothing further from this
            // class.
            var thanksConfig = new InfoPopupConfig(JPLocalization.uiPaymentSuccess, "Thank you!", false, "OK",
                   null)
            {
                CustomIllustration = CustomInfoPopupIllustration.PurchaseMade,
                PopBeforeCallback = true,
                ShowOnTopLayer = true
            };
            MetaGame.ShowInfoPopup(thanksConfig);
        }

        public static TransactionResult CheatTradeResources(NodeModel resCardNode)
        {
            // Runs a normal trade with the card's demand list emptied, so the supplied resources
            // are granted without payment. TradeResources tracks the deal with that same emptied
            // list, so the tracking event records no demand.
            var tmpDemanded = new List<Resource>(resCardNode.NodeConfig.resourceCardNode.demandedResources);
            resCardNode.NodeConfig.resourceCardNode.demandedResources.Clear();
            TransactionResult result = TradeResources(resCardNode);
            // The field is set to the copy, so afterwards it holds a new list instance while the
            // cleared original list stays empty.
            resCardNode.NodeConfig.resourceCardNode.demandedResources = tmpDemanded;

            return result;
        }

        public static TransactionResult TradeResources(NodeModel resCardNode)
        {
            var playerState = ServiceLocator.Get<IPlayerStateService>();
            List<Resource> demanded = resCardNode.NodeConfig.resourceCardNode.demandedResources;
            List<Resource> supplied = resCardNode.NodeConfig.resourceCardNode.suppliedResources;

            // When the demand can't be covered, the method returns before player state, the map or
            // tracking are touched.
            if (!playerState.HasEnoughResources(demanded))
            {
                return TransactionResult.InsufficientResources;
            }

            // Supplied resources are credited before the demanded ones are taken. The card is
            // marked used on the map, state is saved and the deal is tracked only when the take
            // succeeds, with the card's branch and index sent as a NodePath.
            playerState.GivePlayerResources(supplied);
            TransactionResult result = playerState.TakePlayerResources(demanded) ? TransactionResult.Success : TransactionResult.UnknownError;
            if (result == TransactionResult.Success)
            {
                ServiceLocator.Get<IMapService>().UseResourceCard(resCardNode.AreaID, resCardNode.BranchName, resCardNode.Index);
                playerState.SaveState();
                ServiceLocator.Get<ITrackingService>().TrackResourceCardDeal(new NodePath(resCardNode.BranchName, resCardNode.Index), demanded, supplied);
            }

            return result;
        }

        /// <summary>
        /// Charges MoreMovesCost from MetaGameConfig. On success it saves, adds 50 moves through
        /// the objectives service and tracks the spend; on a failed check or take nothing is added.
        /// </summary>
        public static TransactionResult BuyMoreMoves()
        {
            Option<MetaGameConfig> metaGameConfigOption = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            JPDebug.Assert(metaGameConfigOption.HasValue, "Shop: Missing MetaGameConfig.");
            Resource moreMovesCost = metaGameConfigOption.Value.MoreMovesCost;
            var demandedResources = new List<Resource> { moreMovesCost };

            var playerState = ServiceLocator.Get<IPlayerStateService>();
            if (!playerState.HasEnoughResources(demandedResources))
            {
                return TransactionResult.InsufficientResources;
            }
            var transactionResult = playerState.TakePlayerResources(demandedResources) ? TransactionResult.Success : TransactionResult.UnknownError;

            if (transactionResult == TransactionResult.Success)
            {
                // Saved with sync set to false, whereas the trade and boost paths call SaveState
                // without arguments.
                ServiceLocator.Get<IPlayerStateService>().SaveState(sync: false);
                ServiceLocator.Get<IObjectivesService>().AddMoreMoves(50);
                ServiceLocator.Get<ITrackingService>().TrackSpendingOnMoves(demandedResources);
            }
            return transactionResult;
        }

        /// <summary>
        /// Adds 5 moves with no cost, save or tracking, and always reports Success.
        /// </summary>
        public static TransactionResult CheatBuyMoreMoves()
        {
            ServiceLocator.Get<IObjectivesService>().AddMoreMoves(5);
            return TransactionResult.Success;
        }

        public static TransactionResult RefillLives()
        {
            // The missing count and the cost are both read before the refill, so tracking reports
            // how many lives were missing at the moment of payment.
            var livesMissing = LivesMissing();
            Resource livesCost = CalculateLivesCost();
            var demandedResources = new List<Resource> { livesCost };

            var playerState = ServiceLocator.Get<IPlayerStateService>();
            if (!playerState.HasEnoughResources(demandedResources))
            {
                return TransactionResult.InsufficientResources;
            }
            var transactionResult = playerState.TakePlayerResources(demandedResources) ? TransactionResult.Success : TransactionResult.UnknownError;

            if (transactionResult == TransactionResult.Success)
            {
                playerState.RefillLives();
                ServiceLocator.Get<ITrackingService>().TrackSpendingOnLives(livesCost.amount, livesMissing);
            }
            return transactionResult;
        }

        /// <summary>
        /// Returns LivesRenewLimit minus the current lives: a limit of 5 with 2 lives gives 3, and
        /// a count above the limit gives a negative number.
        /// </summary>
        public static int LivesMissing()
        {
            Option<MetaGameConfig> metaGameConfigOption = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            JPDebug.Assert(metaGameConfigOption.HasValue, "Shop: Missing MetaGameConfig.");
            var maxLives = metaGameConfigOption.Value.LivesRenewLimit;
            var playerLives = ServiceLocator.Get<IPlayerStateService>().GetLivesAmount();
            return maxLives - playerLives;
        }

        public static Resource CalculateLivesCost()
        {
            Option<MetaGameConfig> metaGameConfigOption = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            JPDebug.Assert(metaGameConfigOption.HasValue, "Shop: Missing MetaGameConfig.");
            var price = metaGameConfigOption.Value.AddLivesCost.amount;
            // With RefillCostConstant set, the full AddLivesCost amount is charged regardless of
            // how many lives the player has.
            if (metaGameConfigOption.Value.RefillCostConstant == false)
            {
                var maxLives = metaGameConfigOption.Value.LivesRenewLimit;
                var playerLives = ServiceLocator.Get<IPlayerStateService>().GetLivesAmount();
                // With zero lives the full price is kept. Otherwise the price is split per life
                // and multiplied by the missing lives: price 100, limit 5 and 2 lives gives (100 /
                // 5) * 3 = 60, and a full 5 lives gives 0.
                if (playerLives != 0)
                {
                    price = (price / maxLives) * (maxLives - playerLives); //price for 1 life * missing lives
                }
            }
            // The resource type always comes from AddLivesCost; only the amount is adjusted.
            return new Resource(metaGameConfigOption.Value.AddLivesCost.type, price);
        }

        /// <summary>
        /// Adds one life for free, with no save or tracking.
        /// </summary>
        public static TransactionResult CheatBuyOneLife()
        {
            ServiceLocator.Get<IPlayerStateService>().AddLives(1);
            return TransactionResult.Success;
        }

        public static TransactionResult BuyBoostPack(BoostType boostType, ResourcePackType resPackType)
        {
            Option<MetaGameConfig> metaGameConfigOption = ServiceLocator.Get<IConfigService>().GetConfig<MetaGameConfig>();
            JPDebug.Assert(metaGameConfigOption.HasValue, "Shop: Missing MetaGameConfig.");
            // Looks up the pack for this boost and pack type in MetaGameConfig. When no pack
            // matches, it logs and returns UnknownError without touching player state.
            Option<ResourcePack> resPackOption = metaGameConfigOption.Value.GetResourcePackageOption(boostType, resPackType);
            if (!resPackOption.HasValue)
            {
                Debug.Log("no cost for boost " + boostType + " and pack " + resPackType);
                return TransactionResult.UnknownError;
            }
            return BuyBoostPack(resPackOption.Value);
        }

        /// <summary>
        /// Charges the pack's Cost and, only when the take succeeds, grants its Content, saves and
        /// tracks both lists. Here the cost is taken before the content is given, the reverse of
        /// the order in TradeResources.
        /// </summary>
        public static TransactionResult BuyBoostPack(ResourcePack resPack)
        {

            var demandedResources = new List<Resource>{resPack.Cost};
            var suppliedResources = new List<Resource>{resPack.Content};

            var playerState = ServiceLocator.Get<IPlayerStateService>();
            if (!playerState.HasEnoughResources(demandedResources))
            {
                return TransactionResult.InsufficientResources;
            }
            var transactionResult = playerState.TakePlayerResources(demandedResources) ? TransactionResult.Success : TransactionResult.UnknownError;

            if (transactionResult == TransactionResult.Success)
            {
                playerState.GivePlayerResources(suppliedResources);
                playerState.SaveState();
                ServiceLocator.Get<ITrackingService>().TrackSpendingOnBoosts(demandedResources, suppliedResources);
            }
            return transactionResult;
        }
    }
}
