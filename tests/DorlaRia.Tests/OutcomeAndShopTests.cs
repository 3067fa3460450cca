/*
 * Plays the ends of levels and the purchases through Game's scripted input. It then checks lives,
 * coins, boosts, offers and scheduled notifications in IPlayerStateService, the offers service and
 * the notification service. Saves are seeded from LevelOneWon, sometimes with added lives or
 * inventory JSON. StartLevelTwo and RunOutOfMoves lead a seeded level 2 to its out-of-moves badge,
 * and ClosePurchasePopup returns the title of the popup a purchase ends with. In the purchases
 * shown, a payment fails unless StoreStandIn.PayNextPurchaseForTest is called just before it. Most
 * tests restart or relaunch the game to check what was saved.
 */
using System;
using System.Linq;
using Alsanor.Services.IAPServiceUnifier;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

namespace DorlaRia.Tests
{
	/// <summary>
	/// The end of a level (won, lost, quit, paused), lives, the shops with real and game money,
	/// the starter pack offer and the reminders scheduled after a level.
	/// </summary>
	public class OutcomeAndShopTests
	{
		/// <summary>
		/// Saved player state: level 1 won, level 2 open, the map's intro seen.
		/// </summary>
		const string LevelOneWon = "'NodeStates': {'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}, '2': {}}}}}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 99}";

		static IPlayerStateService Player { get { return ServiceLocator.Get<IPlayerStateService>(); } }

		/// <summary>
		/// The view on top of the stack.
		/// </summary>
		static T Top<T>() where T : BasicView
		{
			return (T)ServiceLocator.Get<ISceneLoadService>().Peek().View;
		}

		static int Coins { get { return Player.GetCurrentResourceAmount(ResourceType.HardCurrency); } }

		/// <summary>
		/// Waits for the popup that a purchase ends with, reads its title and closes it.
		/// </summary>
		static string ClosePurchasePopup()
		{
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the purchase's popup");
			string title = Top<InfoPopupUIView>().InfoPopupRoot.Title.text;
			Game.Run("tap InfoPopupUI.OnCloseButton");
			// Waits until the popup has actually left the top, so the caller's next step does not
			// act on it.
			Game.RunUntil(() => Game.Top != SceneState.InfoPopup, "the popup closed");
			return title;
		}

		/// <summary>
		/// A player whose save has won level 1 plays level 2 from the map.
		/// </summary>
		static void StartLevelTwo()
		{
			Game.StartWith("{" + LevelOneWon + "}");
			// Seeding Unity's random generator before the map and level load keeps the dropped
			// jellies the same on every run, which RunOutOfMoves relies on.
			UnityEngine.Random.InitState(7);
			Game.OpenMap();
			Game.Node("Levels_0001", 2).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.PreGame, "the pre-level screen");
			Game.Run("tap StartLevelRoot.OnPlayButtonPressed");
			// Also waits for touch input to be active so that the first drag is not lost.
			Game.RunUntil(() => Game.Top == SceneState.InGameUI && MonoSingletons.Get<TouchController>().IsActive, "level 2 in play");
		}

		/// <summary>
		/// Level 2's goal is its four blockers at the bottom: playing only the jellies that dropped
		/// in at the top (a fat one is tapped to pop) never reaches them, so the moves run out.
		/// </summary>
		static void RunOutOfMoves()
		{
			// Only pieces above world height 5 are played, so the blockers at the bottom are never
			// reached.
			Func<IPuzzlePiece, bool> dropped = p => p.CachedTransform.position.y > 5;
			// Caps the moves at 40 and stops early once the level screen leaves the top, for
			// example when the badge appears.
			for (int move = 0; move < 40 && Game.Top == SceneState.InGameUI; move++)
			{
				// Cleared before each move. The wait's condition fills it as soon as a playable
				// move exists.
				string[] points = null;
				Game.RunUntil(() =>
				{
					IPuzzlePiece fat = MonoSingletons.Get<PieceMonitor>().LivingJelliesOnBoard.FirstOrDefault(p => dropped(p) && p.Size >= 4);
					var group = Game.Group(g => g.Count >= 3 && g.All(dropped));
					// A fat jelly wins and becomes a single point, which is a tap. Otherwise a
					// group of three or more dropped jellies becomes the path to drag. With
					// neither, points stays null and the wait continues.
					points = fat != null ? new[] { Game.At(fat) } : group == null ? null : group.Select(Game.At).ToArray();
					return points != null;
				}, "a move at the top");
				Game.Drag(points);
			}
			Game.RunUntil(() => Game.Top == SceneState.OutcomeBadge, "the out-of-moves badge");
		}

		[Fact]
		public void WinningTheFirstLevelPaysItsTierRewardsSavesThemAndUnlocksLevelTwo()
		{
			Game.WinFirstLevel();

			// The first level's tier rewards are 10 jelly bees and 1 mid-currency, listed in this
			// order.
			Assert.Equal(new[] { "SoftCurrencyA 10", "MidCurrency 1" }, Player.LastWonRewards.Select(r => r.type + " " + r.amount));
			Assert.Equal(10, Player.GetCurrentResourceAmount(ResourceType.SoftCurrencyA));
			Assert.Equal(1, Player.GetNodeState("Levels_0001", 1).LevelState.LastTierFinished);
			// The mid-currency reward pays for building the hive as part of the win.
			Assert.True(Player.GetNodeState("Factory_0001", 1, MapNodeType.Factory).FactoryState.IsBuilt);
			Assert.Equal(InteractionState.Unlocked, Player.GetNodeState("Levels_0001", 2).InteractionState);

			// the map shows level 2 unlocked once the prizes have flown
			Assert.Equal(InteractionState.Locked, Game.Node("Levels_0001", 2).InteractionState);
			Game.Run("tap LevelResultUI.OnButtonPressed");
			Game.RunUntil(() => Game.Node("Levels_0001", 2).InteractionState == InteractionState.Unlocked, "level 2 unlocked on the map");
			Game.AssertNoException();

			Game.Restart(SceneState.Initial);
			Assert.Equal(10, Player.GetCurrentResourceAmount(ResourceType.SoftCurrencyA));
			Assert.Equal(2, Player.GetMaxLevelUnlocked());
		}

		/// <summary>
		/// Running out of moves and losing a life leaves 4 lives. The retry screen offers a replay,
		/// not a lives purchase, and the replay restarts level 2 from zero moves.
		/// </summary>
		[Fact]
		public void RunningOutOfMovesCostsALifeAndReplayStartsTheLevelAgain()
		{
			StartLevelTwo();
			RunOutOfMoves();

			Game.Run("tap OutOfMovesPanel.LoseALifeAndContinue");
			// Waits for the losing panel's title to be filled in, not just for the screen, so the
			// buttons checked below are set.
			Game.RunUntil(() => Game.Top == SceneState.LevelRetry && Top<LevelRetryUIView>().LevelRetryRoot.LosingPanel.Title.text != "", "the retry screen");
			Assert.Equal(4, Player.GetLivesAmount());
			EndOfRoundLosing panel = Top<LevelRetryUIView>().LevelRetryRoot.LosingPanel;
			Assert.True(panel.ReplayButton.gameObject.activeSelf);
			Assert.False(panel.BuyLivesButton.gameObject.activeSelf);

			Game.Run("tap LevelRetryRoot.OnReplayButtonTap");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI && ServiceLocator.Get<ILevelPlayService>().IsPlaying, "level 2 again");
			Assert.Equal(0, ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats().MovesStarted);
			// The replay reloads the same level 2 config, with no moves started.
			Assert.Equal("Level_W1_002_T1", ServiceLocator.Get<IConfigService>().SelectedLevelConfig.LevelName);
			Game.AssertNoException();
		}

		/// <summary>
		/// Pausing blocks touch input. The three settings toggles are saved, and the minus-heart
		/// warning appears only after a move. Quitting from the map button then costs a life, which
		/// is still missing after a restart.
		/// </summary>
		[Fact]
		public void PauseFreezesTheLevelKeepsTheTogglesAndQuittingAfterAMoveCostsALife()
		{
			Game.StartFirstLevel();
			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Assert.False(MonoSingletons.Get<TouchController>().IsActive);
			Assert.False(Top<PauseUIView>().MinusHeart.gameObject.activeSelf);

			Game.Run("tap AudioSettings.OnSFXButtonPressed");
			Game.Run("tap AudioSettings.OnMusicButtonPressed");
			Game.Run("tap VisualSettings.OnMergeHintButtonPressed");
			Game.Run("tap PauseUIAnimated.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI && MonoSingletons.Get<TouchController>().IsActive, "the level again");
			// GetInt falls back to 1 when a key is missing, so reading 0 for all three keys shows
			// each toggle was saved as off.
			Assert.Equal(new[] { 0, 0, 0 }, new[] { "enable_sfx", "enable_music", "enable_merge_hint" }.Select(key => PlayerPrefs.GetInt(key, 1)));

			// One drag across three points is a single move, and after it quitting costs a life.
			Game.Drag("-1 -1", "-0.5 -1", "0 -1");
			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Assert.True(Top<PauseUIView>().MinusHeart.gameObject.activeSelf);
			Game.Run("tap PauseUIAnimated.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the map's welcome");
			Assert.Equal(4, Player.GetLivesAmount());

			Game.Restart(SceneState.Initial);
			Assert.Equal(4, Player.GetLivesAmount());
			Assert.False(ServiceLocator.Get<ISettingsService>().IsEnabled(SettingsService.PPREFS_KEY_SFX));
		}

		[Fact]
		public void QuittingALevelSchedulesTheLivesAndComeBackReminders()
		{
			Game.Start(SceneState.Initial);
			Game.QuitFirstLevelToMap(SceneState.InfoPopup);

			CrossPlatformNotification[] reminders = NPBinding.NotificationService.ScheduledLocalNotifications.Values.OrderBy(n => n.FireDate).ToArray();
			// Hours are rounded to a tenth, so the seconds spent between scheduling and this check
			// do not matter: the reminders fire at 2.5, 168 and 336 hours.
			Assert.Equal(new[] { 2.5, 168, 336 }, reminders.Select(n => Math.Round((n.FireDate - DateTime.Now).TotalHours, 1)));
			Assert.Equal("Lives refilled!", reminders[0].AndroidProperties.ContentTitle);
			// Every reminder carries the service's tag.
			Assert.All(reminders, n => Assert.Equal(LocalNotificationService.NOTIFICATION_TAG, n.AndroidProperties.Tag));
		}

		[Fact]
		public void AKilledLevelStillCostsItsLifeOnTheNextStart()
		{
			Game.StartFirstLevel();
			Game.Drag("-1 -1", "-0.5 -1", "0 -1");

			// the app is killed in the level: no quit, so the level is not left the ordinary way
			Game.Relaunch(SceneState.Initial);

			Assert.Equal(4, Player.GetLivesAmount());
			// The pending flag is cleared once the life has been taken.
			Assert.False(Player.GetCurrentPlayerState().PendingLifeLoss);
		}

		[Fact]
		public void LivesRenewOverTimeAndTheLivesShopRefillsThemForCoinsBoughtWhenShort()
		{
			// no lives left 2 intervals and 100 s ago, one coin short of a refill
			Game.StartWith("{" + LevelOneWon + ", 'lives': {'type': 'lives', 'amount': 0, 'LastRenewCycleStart': " + (JPTime.Now - 2 * 1800 - 100) + "},"
				+ " 'Inventory': {'ResByType': {'hardCurrency': {'type': 'hardCurrency', 'amount': 11}}}}");
			Assert.Equal(2, Player.GetLivesAmount());
			Assert.InRange(Player.GetLivesSecondsUntilRenew().Value, 1690, 1700);
			Game.OpenMap();

			Game.Run("tap LivesAndCoinsHud.OnLivesButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.LivesShop, "the lives shop");
			Game.Run("tap LivesShopUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Shop, "the coin shop");
			Assert.Equal(2, Player.GetLivesAmount());
			// The refill needs 12 coins and 11 are held, so the lives shop opens the coin shop and
			// nothing changes.
			Assert.Equal(11, Coins);

			StoreStandIn.PayNextPurchaseForTest();
			Top<ShopUIView>().HandleOnCellPressed("coins_small");
			ClosePurchasePopup();
			Game.Run("tap ShopUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.LivesShop, "the lives shop again");
			Game.Run("tap LivesShopUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map after the refill");
			Assert.Equal(5, Player.GetLivesAmount());
			// 11 held plus the small pack's 50 is 61, less the refill's 12.
			Assert.Equal(61 - 12, Coins);
			// Full lives leave no renewal countdown.
			Assert.False(Player.GetLivesSecondsUntilRenew().HasValue);
			Game.AssertNoException();
		}

		[Fact]
		public void TheStoreGrantsABundleOnlyWhenPaidAndTheBuyerBecomesAPayer()
		{
			Game.StartWith("{" + LevelOneWon + "}");
			Game.OpenMap();
			Game.Run("tap LivesAndCoinsHud.OnShopButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Shop, "the shop");
			// The coin offers come in this order: medium, small, large.
			Assert.Equal(new[] { "coins_medium", "coins_small", "coins_large" }, API.Offers.GetCoinOffers().Select(o => o.Id));

			Top<ShopUIView>().HandleOnCellPressed("bundle_boosts");
			// Without the payment being marked first, the purchase fails. Nothing is granted and
			// the player is not marked a payer.
			Assert.Equal(JPLocalization.uiPaymentFailed, ClosePurchasePopup());
			Assert.Equal(0, Coins);
			Assert.False(Player.IsPayer());

			StoreStandIn.PayNextPurchaseForTest();
			Top<ShopUIView>().HandleOnCellPressed("bundle_boosts");
			Assert.Equal(JPLocalization.uiPaymentSuccess, ClosePurchasePopup());
			// The bundle grants 40 coins and 2 Grow boosts. The shop stays on top after the popup
			// closes.
			Assert.Equal(40, Coins);
			Assert.Equal(2, Player.GetBoostAmount(BoostType.Grow));
			Assert.True(Player.IsPayer());
			Assert.Equal(SceneState.Shop, Game.Top);

			Game.Restart(SceneState.Initial);
			Assert.Equal(40, Coins);
		}

		[Fact]
		public void TheStarterPackIsOfferedOnceADayCountsDownAndIsGoneOnceBought()
		{
			Game.StartWith("{" + LevelOneWon + "}");
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.StarterPack, "the starter pack offer");
			IOffersService offers = ServiceLocator.Get<IOffersService>();
			// The lower bound allows up to 10 seconds to pass since the offer started counting
			// down.
			Assert.InRange(offers.SecondsLeftForOfferId("starter_pack"), 172790, 172800);
			// the store's $1.99 at the offer's 50 % off
			UIShopBundleTableCell cell = Top<StarterPackUIView>().BundleCell;
			// The struck-through price is the store price doubled, which matches the offer's 50 %
			// discount.
			Assert.Equal("$1.99", cell.PriceLabel.text);
			Assert.Equal("$3.98", cell.NonDiscountedPriceLabel.text);

			Game.Run("tap StarterPackUI.OnBuyButtonPressed");
			Assert.Equal(JPLocalization.uiPaymentFailed, ClosePurchasePopup());
			Assert.False(Player.HasUnlimitedLives());

			Game.Run("frames 30");
			StoreStandIn.PayNextPurchaseForTest();
			Game.Run("tap StarterPackUI.OnBuyButtonPressed");
			Assert.Equal(JPLocalization.uiPaymentSuccess, ClosePurchasePopup());
			Assert.Equal(60, Coins);
			Assert.Equal(3, Player.GetBoostAmount(BoostType.Grow));
			// Buying grants 60 coins, 3 Grow boosts and about 3600 seconds of unlimited lives, and
			// the offer leaves the available list.
			Assert.InRange(Player.GetUnlimitedLivesSecondsLeft(), 3590, 3600);
			Assert.DoesNotContain(offers.GetAvailableOffers(), o => o.Id == "starter_pack");

			// a new session the same day: no offer
			Game.Restart(SceneState.Initial);
			// OpenMap returns false when no starter pack offer comes up on the way to the map.
			Assert.False(Game.OpenMap());
		}
	}
}
