/*
 * Drives the map's meta game end to end through Game's scripted taps, frame waits and node clicks,
 * and checks both the view on top of the stack and the saved player state. Most tests seed a save
 * through OpenMapWith, splicing node-state JSON such as FirstAreaWon with chosen jelly-bee and
 * coin balances. The others reach the map by winning or quitting the first level. Several tests
 * finish with Game.Restart and read IPlayerStateService again to show that tiers, balances and
 * built monuments were saved. Each test ends with AssertNoException.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorlaRia.Tests
{
	/// <summary>
	/// The meta jobs on the map: tutorials and spotlight, monuments, factories, resource cards,
	/// the world hub and the HUD's currencies.
	/// </summary>
	public class MetaTests
	{
		static IPlayerStateService PlayerState
		{
			get { return ServiceLocator.Get<IPlayerStateService>(); }
		}

		/// <summary>
		/// Casts the view on top of the scene stack to the type the caller expects; if another kind
		/// of view is on top, the cast throws instead of returning null.
		/// </summary>
		static T TopView<T>() where T : BasicView
		{
			return (T)ServiceLocator.Get<ISceneLoadService>().Peek().View;
		}

		static int Amount(ResourceType type)
		{
			return PlayerState.GetCurrentResourceAmount(type);
		}

		/// <summary>
		/// A player whose progress, saved on another device, replaces this one's (as when the
		/// player keeps the other device's save), then onto the map past the starter pack.
		/// </summary>
		static void OpenMapWith(string nodeStates, int jellyBees, int coins)
		{
			// The save is JSON written with single quotes. nodeStates is spliced inside
			// NodeStates, the map's intro tutorial is recorded, and the two balances fill the
			// inventory. For example, OpenMapWith(FirstAreaWon, 0, 4) gives a player with no jelly
			// bees and 4 coins.
			Game.StartWith("{'NodeStates': {" + nodeStates + "}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 2}, 'Inventory': {'ResByType': {"
				+ "'SoftCurrencyA': {'type': 'softCurrencyA', 'amount': " + jellyBees + "}, 'HardCurrency': {'type': 'hardCurrency', 'amount': " + coins + "}}}}");
			// OpenMap reports whether the starter pack offer came up on the way to the map, and a
			// save seeded this way expects it.
			Assert.True(Game.OpenMap(), "the starter pack offer");
			Game.Run("frames 30");
		}

		/// <summary>
		/// Levels 1 to 3 of Levels_0001 are finished at tier 1, and the hive at Factory_0001 node 1
		/// is built at tier 0. The resource card and Grow boost nodes are present with empty
		/// states. The monument at Levels_0001 node 4 is left unbuilt.
		/// </summary>
		const string FirstAreaWon = "'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}, '2': {'LastTierFinished': 1}, '3': {'LastTierFinished': 1}}}},"
			+ " 'Factories': {'NodeStatesByBranch': {'Factory_0001': {'1': {'IsBuilt': true, 'CurrentTier': 0}}}},"
			+ " 'ResourceCards': {'NodeStatesByBranch': {'ResourceCard_0001': {'1': {}}}}, 'Boosts': {'NodeStatesByBranch': {'Boost_Grow': {'1': {}}}}";

		/// <summary>
		/// The intro spotlight appears the first time the first level is quit to the map. It is
		/// skipped on the next session because the tutorial's progress is saved.
		/// </summary>
		[Fact]
		public void TheMapsIntroSpotlightsTheNextLevelWithItsMessageAndArrowAndIsNotShownAgain()
		{
			Game.Start(SceneState.Initial);
			// On a first quit the welcome popup is on top. After the restart below, the same quit
			// lands straight on the map, which shows that the intro is not repeated.
			Game.QuitFirstLevelToMap(SceneState.InfoPopup);
			Game.Run("tap InfoPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the tutorial's spotlight");
			Game.Run("frames 30");

			UILightboxRoot lightbox = TopView<LightboxUIView>().LightboxRoot;
			// The spotlight's reticle sits exactly on level 2's node on the map.
			Assert.Equal(Game.Node("Levels_0001", 2).transform.position, lightbox.LightboxController.Reticle.rectTransform.position);
			Assert.Equal("Tap the next level to keep going.", lightbox.MessageBox.MessageText.text);
			Assert.True(lightbox.Arrow.Mover.Hand.activeSelf);
			// The camera stays locked while the spotlight is up, and closing it frees the camera
			// again.
			Assert.True(MonoSingletons.Get<MapCameraControl>().DisableUserMovement);
			Assert.Equal(2, PlayerState.StepToContinueMetaTutorial("MetaTutorialIntro").Value);

			Game.Run("tap LightboxUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Assert.False(MonoSingletons.Get<MapCameraControl>().DisableUserMovement);

			Game.Restart(SceneState.Initial);
			Game.QuitFirstLevelToMap(SceneState.MetaGameUI);
			Game.Run("frames 60");
			Assert.Equal(SceneState.MetaGameUI, Game.Top);
			Game.AssertNoException();
		}

		/// <summary>
		/// The win pays the hive's build cost, so the hive starts full. Collecting moves its 10
		/// into the balance once, and a second tap pays nothing. The upgrade costs 3 coins, so a
		/// player with none is sent to the shop.
		/// </summary>
		[Fact]
		public void WinningLevelOneBuildsTheHiveWhichIsCollectedOncePerProductionTimeAndUpgradesOnlyWithEnough()
		{
			// Every popup between the result screen and the map is dismissed in order: the result
			// screen, the welcome banner, the spotlight on level 2, and level 2's pre-game screen.
			Game.WinFirstLevel();
			Game.Run("tap LevelResultUI.OnButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the map's welcome banner");
			Game.Run("tap InfoPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the spotlight on level 2");
			Game.Run("tap LightboxUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.PreGame, "level 2 offered next");
			Game.Run("tap PreGameUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");

			// the level's mid-currency reward paid the hive's build cost, and a new hive starts full
			AnimatedBeehiveNodePrefabScript hive = Game.Node("Factory_0001", 1).GetComponentInChildren<AnimatedBeehiveNodePrefabScript>();
			Assert.True(hive.CurrencyBubble.gameObject.activeSelf);
			Assert.Equal(10, Amount(ResourceType.SoftCurrencyA));
			Game.Node("Factory_0001", 1).OnButtonClick();
			Game.Run("frames 60");
			// The balance goes from 10 to 20, so the full hive held 10, and its bubble hides once
			// it is emptied.
			Assert.Equal(20, Amount(ResourceType.SoftCurrencyA));
			Assert.False(hive.CurrencyBubble.gameObject.activeSelf);
			// production restarts on the device clock: nothing to collect right away
			Game.Node("Factory_0001", 1).OnButtonClick();
			Game.Run("frames 60");
			Assert.Equal(20, Amount(ResourceType.SoftCurrencyA));

			hive.OnUpgradeButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.FactoryPopup, "the upgrade popup");
			// The label reads held/price: 0 coins against a 3-coin upgrade.
			Assert.Equal("0/3", TopView<FactoryPopupUIView>().upgradePopupRoot.UpgradeCost.AmountLabel.text);
			Game.Run("tap FactoryPopupUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Shop, "the shop");
			// The shop opens instead of the upgrade, and the hive stays at tier 0.
			Assert.Equal(0, ServiceLocator.Get<IMapService>().SelectedNode.State.FactoryState.CurrentTier);
			Game.Run("tap ShopUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.FactoryPopup, "the upgrade popup");

			// where to get mid-currency: the spotlight on the nearest level that pays it
			Game.Run("tap FactoryPopupUI.OnInfoButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the resource finder's spotlight");
			Game.Run("frames 30");
			Assert.Equal(Game.Node("Levels_0001", 2).transform.position, TopView<LightboxUIView>().LightboxRoot.LightboxController.Reticle.rectTransform.position);
			Game.AssertNoException();
		}

		/// <summary>
		/// With 4 coins the 3-coin upgrade goes through. The tier rises to 1, 1 coin is left, and
		/// the full hive now gives 15. The next upgrade asks 5, and the tier and coins survive a
		/// restart.
		/// </summary>
		[Fact]
		public void AHivesUpgradeIsPaidInCoinsRaisesItsTierProductionAndNextPriceAndIsSaved()
		{
			OpenMapWith(FirstAreaWon, 0, 4);
			Game.Node("Factory_0001", 1).GetComponentInChildren<AnimatedBeehiveNodePrefabScript>().OnUpgradeButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.FactoryPopup, "the upgrade popup");
			UIResourceContainer price = TopView<FactoryPopupUIView>().upgradePopupRoot.UpgradeCost;
			// Reads 4 held against a price of 3, and the icon shows coins as the currency.
			Assert.Equal("4/3", price.AmountLabel.text);
			Assert.Equal(ResourceLocator.GetSpriteForResource(ResourceType.HardCurrency), price.ResourceIcon.sprite);
			Game.Run("tap FactoryPopupUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Game.Run("frames 60");
			Assert.Equal(1, ServiceLocator.Get<IMapService>().SelectedNode.State.FactoryState.CurrentTier);
			// 4 coins less the 3-coin price leaves 1.
			Assert.Equal(1, Amount(ResourceType.HardCurrency));
			// the full hive now holds its second tier's limit
			Game.Node("Factory_0001", 1).OnButtonClick();
			Game.Run("frames 60");
			// The save holds no jelly bees, so the 15 collected is the whole of the tier-1 hive's
			// content.
			Assert.Equal(15, Amount(ResourceType.SoftCurrencyA));

			// the next upgrade asks the next tier's price (too few coins open the shop, as in the test above)
			Game.Node("Factory_0001", 1).GetComponentInChildren<AnimatedBeehiveNodePrefabScript>().OnUpgradeButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.FactoryPopup, "the upgrade popup");
			// Shows 1 coin held against the next tier's price of 5.
			Assert.Equal("1/5", TopView<FactoryPopupUIView>().upgradePopupRoot.UpgradeCost.AmountLabel.text);

			Game.Restart(SceneState.Initial);
			Assert.Equal(1, PlayerState.GetNodeState("Factory_0001", 1, MapNodeType.Factory).FactoryState.CurrentTier);
			Assert.Equal(1, Amount(ResourceType.HardCurrency));
			Game.AssertNoException();
		}

		/// <summary>
		/// A fresh player first finds the monument blocked behind its level. With the first area
		/// won, 20 of its 30 jelly bees are not enough and nothing is spent. Collecting the hive's
		/// 10 reaches 30, and building the monument spends all 30.
		/// </summary>
		[Fact]
		public void ASlimedMonumentNeedsItsLevelAndItsFullPriceThenCleaningItPaysItAndCompletesTheWorld()
		{
			Game.Start(SceneState.Initial);
			Game.QuitFirstLevelToMap(SceneState.InfoPopup);
			Game.Run("tap InfoPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the tutorial's spotlight");
			Game.Run("tap LightboxUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Game.Node("Levels_0001", 4).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.BlockerPopup, "the monument's popup");
			UIBlockerPopupRoot popup = TopView<BlockerPopupUIView>().BlockerPopupRoot;
			// Level 3 is unplayed here, so the popup shows only the blocked button and the label
			// saying a level is required.
			Assert.True(popup.BlockedButton.gameObject.activeSelf);
			Assert.False(popup.MainButton.gameObject.activeSelf);
			Assert.True(popup.RequiresLevelLabel.gameObject.activeSelf);

			OpenMapWith(FirstAreaWon, 20, 0);
			// The world button on the map's HUD stays hidden until this monument is built.
			Assert.False(GameObject.Find("MetaGameUI").transform.Find("WorldButtonGO").gameObject.activeSelf);
			Game.Node("Levels_0001", 4).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.BlockerPopup, "the monument's popup");
			popup = TopView<BlockerPopupUIView>().BlockerPopupRoot;
			Assert.True(popup.MainButton.gameObject.activeSelf);
			Assert.Equal("20/30", popup.PriceContainer.AmountLabel.text);
			Game.Run("tap BlockerPopupUI.OnBuildButtonPressed");
			Game.Run("frames 30");
			Assert.Equal(SceneState.BlockerPopup, Game.Top);
			// The popup stays on top and the 20 jelly bees are untouched.
			Assert.Equal(20, Amount(ResourceType.SoftCurrencyA));
			Game.Run("tap BlockerPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");

			// Collecting the full hive adds its 10, bringing the balance from 20 to the 30 the
			// monument asks.
			Game.Node("Factory_0001", 1).OnButtonClick();
			Game.Run("frames 30");
			Game.Node("Levels_0001", 4).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.BlockerPopup, "the monument's popup");
			Game.Run("tap BlockerPopupUI.OnBuildButtonPressed");
			// the build animation ends on the built monument's sign
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the monument's sign");
			// 30 held less the 30 price leaves 0, and the world button now shows.
			Assert.Equal(0, Amount(ResourceType.SoftCurrencyA));
			Assert.True(GameObject.Find("MetaGameUI").transform.Find("WorldButtonGO").gameObject.activeSelf);
			Game.Restart(SceneState.Initial);
			Assert.True(PlayerState.GetNodeState("Levels_0001", 4, MapNodeType.Monument).MonumentState.IsBuilt);
			Assert.Equal(0, Amount(ResourceType.SoftCurrencyA));
			Game.AssertNoException();
		}

		/// <summary>
		/// The card costs 3 coins and pays 10 jelly bees. With 2 coins it shows the not-enough
		/// label and opens the shop without spending anything. With 3 coins the trade goes from 3
		/// coins to 0 and from 20 jelly bees to 30.
		/// </summary>
		[Fact]
		public void ACardTradesCoinsForJellyBeesOnlyWithEnoughCoinsThenRenewsOnTheDeviceClock()
		{
			string cardOpen = "'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}, '2': {'LastTierFinished': 1}}}},"
				+ " 'ResourceCards': {'NodeStatesByBranch': {'ResourceCard_0001': {'1': {}}}}";
			OpenMapWith(cardOpen, 20, 2);
			Game.Node("ResourceCard_0001", 1).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.ResCardPopup, "the card");
			UIResCardPopupRoot card = TopView<ResCardPopupUIView>().ResCardPopupRoot;
			Assert.Equal("3", card.BuyButtonLabel.text);
			Assert.True(card.NotEnoughCoinsLabel.gameObject.activeSelf);
			Game.Run("tap ResCardPopupUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Shop, "the shop");
			Assert.Equal(2, Amount(ResourceType.HardCurrency));
			Assert.Equal(20, Amount(ResourceType.SoftCurrencyA));

			// Reseeding the same save with 3 coins makes the card affordable.
			OpenMapWith(cardOpen, 20, 3);
			Game.Node("ResourceCard_0001", 1).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.ResCardPopup, "the card");
			Game.Run("tap ResCardPopupUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map after the trade");
			Assert.Equal(0, Amount(ResourceType.HardCurrency));
			Assert.Equal(30, Amount(ResourceType.SoftCurrencyA));

			// four hours until the card renews, also after a restart
			Game.Restart(SceneState.Initial);
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Game.Node("ResourceCard_0001", 1).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.ResCardPopup, "the card");
			card = TopView<ResCardPopupUIView>().ResCardPopupRoot;
			Assert.False(card.BuyButton.gameObject.activeSelf);
			Assert.True(card.TimeLeft.gameObject.activeSelf);
			// 14400 seconds is the four hours. The lower bound allows up to 10 seconds to pass
			// between the trade and this check.
			Assert.InRange(ServiceLocator.Get<IMapService>().SelectedNode.TimeUntilCanBuyCard(), 14390f, 14400f);
			Game.AssertNoException();
		}

		/// <summary>
		/// With the world's last monument built, the hub lists three worlds and only world 2 can be
		/// opened. World 2's HUD shows its own three currencies at 0, and world 1's 30 jelly bees
		/// are still there on the way back.
		/// </summary>
		[Fact]
		public void OnceWorldOnesLastMonumentIsBuiltTheWorldHubTravelsToWorldTwoWithItsOwnJellyBeesAndBack()
		{
			OpenMapWith(FirstAreaWon + ", 'Monuments': {'NodeStatesByBranch': {'Levels_0001': {'4': {'IsBuilt': true}}}}", 30, 0);
			Game.Run("tap MetaGameUI.OnWorldButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.WorldHub, "the world hub");

			// FindObjectsOfType gives no set order, so the pages are sorted by world index before
			// they are checked by position.
			WorldHubPage[] pages = Object.FindObjectsOfType<WorldHubPage>().OrderBy(p => p.WorldIndex).ToArray();
			Assert.Equal(new[] { 1, 2, 3 }, pages.Select(p => p.WorldIndex));
			Assert.Equal(LocalizationHelper.WorldNameForId(2), pages[1].NameText.text);
			Assert.True(pages[1].Button.interactable);
			// The third page shows the "more soon" text in place of a world name, and its button
			// is disabled.
			Assert.Equal(JPLocalization.uiWorldhubMoreSoon, pages[2].NameText.text);
			Assert.False(pages[2].Button.interactable);

			// Invokes the page button's click handler directly instead of tapping it.
			pages[1].Button.onClick.Invoke();
			// Waits for both conditions at once, because the HUD can be on top before the map
			// service has switched to world 2.
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI && ServiceLocator.Get<IMapService>().CurrentWorld.ID == 2, "world 2's map");
			Game.Run("frames 60");
			Assert.Equal(2, PlayerState.LastPlayedWorldID);
			Assert.True(Game.Node("W2_Levels_0001", 1).gameObject.activeInHierarchy);
			MetaGameUIView hud = TopView<MetaGameUIView>();
			Assert.Equal(new[] { ResourceType.SoftCurrencyW2A, ResourceType.SoftCurrencyW2B, ResourceType.SoftCurrencyW2C },
				hud.ResourceViews.Select(v => v.ResourceContainer.Resource.type));
			// World 2's first currency reads 0 even though world 1 holds 30, so balances are kept
			// per world.
			Assert.Equal("0", hud.ResourceViews[0].ResourceContainer.AmountLabel.text);

			Game.Run("tap MetaGameUI.OnWorldButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.WorldHub, "the world hub");
			Object.FindObjectsOfType<WorldHubPage>().Single(p => p.WorldIndex == 1).Button.onClick.Invoke();
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI && ServiceLocator.Get<IMapService>().CurrentWorld.ID == 1, "world 1's map");
			Game.Run("frames 60");
			// Back in world 1, the 30 seeded jelly bees are unchanged.
			Assert.Equal("30", TopView<MetaGameUIView>().ResourceViews[0].ResourceContainer.AmountLabel.text);
			Game.AssertNoException();
		}

		/// <summary>
		/// The HUD sits under the result screen, so it is found through FindView rather than taken
		/// from the top of the stack.
		/// </summary>
		[Fact]
		public void TheHudCountsUpTheJellyBeesALevelWonAndShowsTheWorldsCurrenciesAndCoins()
		{
			Game.WinFirstLevel();
			MetaGameUIView hud = (MetaGameUIView)ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.MetaGameUI).Value;
			Assert.Equal(new[] { ResourceType.SoftCurrencyA, ResourceType.SoftCurrencyB, ResourceType.SoftCurrencyC },
				hud.ResourceViews.Select(v => v.ResourceContainer.Resource.type));
			// The label still shows 0 although the win already credited 10. It counts up only once
			// the result screen is left.
			Assert.Equal("0", hud.ResourceViews[0].ResourceContainer.AmountLabel.text);
			Assert.Equal(ResourceType.HardCurrency, hud.LivesAndCoinsHud.CoinsView.CoinContainer.ResourceContainer.Resource.type);

			Game.Run("tap LevelResultUI.OnButtonPressed");
			Game.Run("frames 10");
			int counting = int.Parse(hud.ResourceViews[0].ResourceContainer.AmountLabel.text);
			// After 10 frames the count is somewhere between its start and its end. 10 then
			// appears after 60 more frames, when the delta has dropped to 0.
			Assert.InRange(counting, 1, 9);
			Game.Run("frames 60");
			Assert.Equal("10", hud.ResourceViews[0].ResourceContainer.AmountLabel.text);
			Assert.Equal(0, PlayerState.GetCurrentResourceAmountDelta(ResourceType.SoftCurrencyA));
			// The map's UI locator can find a transform for SoftCurrencyA's HUD entry.
			Assert.True(ServiceLocator.Get<IMapService>().UILocatorHelper.TryGetTransform(ResourceType.SoftCurrencyA).HasValue);
			Game.AssertNoException();
		}
	}
}
