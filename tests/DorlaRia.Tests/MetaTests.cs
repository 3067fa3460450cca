using System.Globalization;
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

		static T TopView<T>() where T : BasicView
		{
			return (T)ServiceLocator.Get<ISceneLoadService>().Peek().View;
		}

		/// <summary>
		/// From the start screen into the first level and out of it to the map, as a new player.
		/// </summary>
		static void QuitFirstLevelToMap(string expectedTop)
		{
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level's HUD");
			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Game.Run("tap PauseUIAnimated.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == expectedTop, expectedTop);
		}

		static MapNodePrefabScript Node(string branch, int index)
		{
			return MonoSingletons.Get<MapNodeMonitor>().Get(branch, index).Value;
		}

		static int Amount(ResourceType type)
		{
			return PlayerState.GetCurrentResourceAmount(type);
		}

		static void Drag(params Vector3[] points)
		{
			foreach (Vector3 p in points)
			{
				Game.Run((p == points[0] ? "touch " : "drag ") + p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture));
			}
			Game.Run("release");
			Game.Run("frames 60");
		}

		/// <summary>
		/// A new player wins level 1: its tutorial's match, merge and pop, the tap that ends the
		/// tutorial, then a group of three; up to the prize screen over the map.
		/// </summary>
		static void WinFirstLevel()
		{
			Game.Start(SceneState.Initial);
			Random.InitState(7);
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI && MonoSingletons.Get<TouchController>().IsActive, "level 1 in play");
			Drag(new Vector3(-1, -1), new Vector3(-0.5f, -1), new Vector3(0, -1));
			Drag(new Vector3(-1, 0.5f), new Vector3(-0.5f, 0.5f), new Vector3(0, 0.5f), new Vector3(0.5f, 0.5f));
			Drag(new Vector3(0.5f, 0.5f));
			Game.Run("frames 40");
			Game.Run("tap GameTutorial.OnWholeScreenTap");
			Game.Run("frames 30");
			LevelPlayModel model = ((LevelPlayService)ServiceLocator.Get<ILevelPlayService>()).LevelPlayModel;
			Drag(MonoSingletons.Get<PieceMonitor>().LivingJelliesOnBoard.ToList()
				.Select(p => model.ConnectPieces(p, q => q.Radius + 0.2f, (a, b) => b.IsMergeableInto(a) && a.IsMergeableInto(b)))
				.First(g => g.Count >= 3).Select(p => p.CachedTransform.position).ToArray());
			Game.RunUntil(() => Game.Top == SceneState.LevelResult, "the prize screen");
		}

		/// <summary>
		/// A player whose progress, saved on another device, replaces this one's (as when the
		/// player keeps the other device's save), then onto the map past the starter pack.
		/// </summary>
		static void OpenMapWith(string nodeStates, int jellyBees, int coins)
		{
			Game.Start(SceneState.Initial);
			string state = "{'NodeStates': {" + nodeStates + "}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 2}, 'Inventory': {'ResByType': {"
				+ "'SoftCurrencyA': {'type': 'softCurrencyA', 'amount': " + jellyBees + "}, 'HardCurrency': {'type': 'hardCurrency', 'amount': " + coins + "}}}}";
			PlayerState.ReplacePlayerState(JsonWrapper.DeserializeObject<PlayerState>(state.Replace('\'', '"')));
			Game.Restart(SceneState.Initial);
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.StarterPack, "the starter pack offer");
			Game.Run("tap StarterPackUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Game.Run("frames 30");
		}

		const string FirstAreaWon = "'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}, '2': {'LastTierFinished': 1}, '3': {'LastTierFinished': 1}}}},"
			+ " 'Factories': {'NodeStatesByBranch': {'Factory_0001': {'1': {'IsBuilt': true, 'CurrentTier': 0}}}},"
			+ " 'ResourceCards': {'NodeStatesByBranch': {'ResourceCard_0001': {'1': {}}}}, 'Boosts': {'NodeStatesByBranch': {'Boost_Grow': {'1': {}}}}";

		[Fact]
		public void TheMapsIntroSpotlightsTheNextLevelWithItsMessageAndArrowAndIsNotShownAgain()
		{
			Game.Start(SceneState.Initial);
			QuitFirstLevelToMap(SceneState.InfoPopup);
			Game.Run("tap InfoPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the tutorial's spotlight");
			Game.Run("frames 30");

			UILightboxRoot lightbox = TopView<LightboxUIView>().LightboxRoot;
			Assert.Equal(Node("Levels_0001", 2).transform.position, lightbox.LightboxController.Reticle.rectTransform.position);
			Assert.Equal("Tap the next level to keep going.", lightbox.MessageBox.MessageText.text);
			Assert.True(lightbox.Arrow.Mover.Hand.activeSelf);
			Assert.True(MonoSingletons.Get<MapCameraControl>().DisableUserMovement);
			Assert.Equal(2, PlayerState.StepToContinueMetaTutorial("MetaTutorialIntro").Value);

			Game.Run("tap LightboxUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Assert.False(MonoSingletons.Get<MapCameraControl>().DisableUserMovement);

			Game.Restart(SceneState.Initial);
			QuitFirstLevelToMap(SceneState.MetaGameUI);
			Game.Run("frames 60");
			Assert.Equal(SceneState.MetaGameUI, Game.Top);
			Game.AssertNoException();
		}

		[Fact]
		public void WinningLevelOneBuildsTheHiveWhichIsCollectedOncePerProductionTimeAndUpgradesOnlyWithEnough()
		{
			WinFirstLevel();
			Game.Run("tap LevelResultUI.OnButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the map's welcome banner");
			Game.Run("tap InfoPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the spotlight on level 2");
			Game.Run("tap LightboxUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.PreGame, "level 2 offered next");
			Game.Run("tap PreGameUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");

			// the level's mid-currency reward paid the hive's build cost, and a new hive starts full
			AnimatedBeehiveNodePrefabScript hive = Node("Factory_0001", 1).GetComponentInChildren<AnimatedBeehiveNodePrefabScript>();
			Assert.True(hive.CurrencyBubble.gameObject.activeSelf);
			Assert.Equal(10, Amount(ResourceType.SoftCurrencyA));
			Node("Factory_0001", 1).OnButtonClick();
			Game.Run("frames 60");
			Assert.Equal(20, Amount(ResourceType.SoftCurrencyA));
			Assert.False(hive.CurrencyBubble.gameObject.activeSelf);
			// production restarts on the device clock: nothing to collect right away
			Node("Factory_0001", 1).OnButtonClick();
			Game.Run("frames 60");
			Assert.Equal(20, Amount(ResourceType.SoftCurrencyA));

			hive.OnUpgradeButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.FactoryPopup, "the upgrade popup");
			Assert.Equal("0/3", TopView<FactoryPopupUIView>().upgradePopupRoot.UpgradeCost.AmountLabel.text);
			Game.Run("tap FactoryPopupUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Shop, "the shop");
			Assert.Equal(0, ServiceLocator.Get<IMapService>().SelectedNode.State.FactoryState.CurrentTier);
			Game.Run("tap ShopUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.FactoryPopup, "the upgrade popup");

			// where to get mid-currency: the spotlight on the nearest level that pays it
			Game.Run("tap FactoryPopupUI.OnInfoButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the resource finder's spotlight");
			Game.Run("frames 30");
			Assert.Equal(Node("Levels_0001", 2).transform.position, TopView<LightboxUIView>().LightboxRoot.LightboxController.Reticle.rectTransform.position);
			Game.AssertNoException();
		}

		[Fact]
		public void ASlimedMonumentNeedsItsLevelAndItsFullPriceThenCleaningItPaysItAndCompletesTheWorld()
		{
			Game.Start(SceneState.Initial);
			QuitFirstLevelToMap(SceneState.InfoPopup);
			Game.Run("tap InfoPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.Lightbox, "the tutorial's spotlight");
			Game.Run("tap LightboxUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Node("Levels_0001", 4).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.BlockerPopup, "the monument's popup");
			UIBlockerPopupRoot popup = TopView<BlockerPopupUIView>().BlockerPopupRoot;
			Assert.True(popup.BlockedButton.gameObject.activeSelf);
			Assert.False(popup.MainButton.gameObject.activeSelf);
			Assert.True(popup.RequiresLevelLabel.gameObject.activeSelf);

			OpenMapWith(FirstAreaWon, 20, 0);
			Assert.False(GameObject.Find("MetaGameUI").transform.Find("WorldButtonGO").gameObject.activeSelf);
			Node("Levels_0001", 4).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.BlockerPopup, "the monument's popup");
			popup = TopView<BlockerPopupUIView>().BlockerPopupRoot;
			Assert.True(popup.MainButton.gameObject.activeSelf);
			Assert.Equal("20/30", popup.PriceContainer.AmountLabel.text);
			Game.Run("tap BlockerPopupUI.OnBuildButtonPressed");
			Game.Run("frames 30");
			Assert.Equal(SceneState.BlockerPopup, Game.Top);
			Assert.Equal(20, Amount(ResourceType.SoftCurrencyA));
			Game.Run("tap BlockerPopupUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");

			Node("Factory_0001", 1).OnButtonClick();
			Game.Run("frames 30");
			Node("Levels_0001", 4).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.BlockerPopup, "the monument's popup");
			Game.Run("tap BlockerPopupUI.OnBuildButtonPressed");
			// the build animation ends on the built monument's sign
			Game.RunUntil(() => Game.Top == SceneState.InfoPopup, "the monument's sign");
			Assert.Equal(0, Amount(ResourceType.SoftCurrencyA));
			Assert.True(GameObject.Find("MetaGameUI").transform.Find("WorldButtonGO").gameObject.activeSelf);
			Game.Restart(SceneState.Initial);
			Assert.True(PlayerState.GetNodeState("Levels_0001", 4, MapNodeType.Monument).MonumentState.IsBuilt);
			Assert.Equal(0, Amount(ResourceType.SoftCurrencyA));
			Game.AssertNoException();
		}

		[Fact]
		public void ACardTradesCoinsForJellyBeesOnlyWithEnoughCoinsThenRenewsOnTheDeviceClock()
		{
			string cardOpen = "'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}, '2': {'LastTierFinished': 1}}}},"
				+ " 'ResourceCards': {'NodeStatesByBranch': {'ResourceCard_0001': {'1': {}}}}";
			OpenMapWith(cardOpen, 20, 2);
			Node("ResourceCard_0001", 1).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.ResCardPopup, "the card");
			UIResCardPopupRoot card = TopView<ResCardPopupUIView>().ResCardPopupRoot;
			Assert.Equal("3", card.BuyButtonLabel.text);
			Assert.True(card.NotEnoughCoinsLabel.gameObject.activeSelf);
			Game.Run("tap ResCardPopupUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Shop, "the shop");
			Assert.Equal(2, Amount(ResourceType.HardCurrency));
			Assert.Equal(20, Amount(ResourceType.SoftCurrencyA));

			OpenMapWith(cardOpen, 20, 3);
			Node("ResourceCard_0001", 1).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.ResCardPopup, "the card");
			Game.Run("tap ResCardPopupUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map after the trade");
			Assert.Equal(0, Amount(ResourceType.HardCurrency));
			Assert.Equal(30, Amount(ResourceType.SoftCurrencyA));

			// four hours until the card renews, also after a restart
			Game.Restart(SceneState.Initial);
			Game.Run("tap InitialUI.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Node("ResourceCard_0001", 1).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.ResCardPopup, "the card");
			card = TopView<ResCardPopupUIView>().ResCardPopupRoot;
			Assert.False(card.BuyButton.gameObject.activeSelf);
			Assert.True(card.TimeLeft.gameObject.activeSelf);
			Assert.InRange(ServiceLocator.Get<IMapService>().SelectedNode.TimeUntilCanBuyCard(), 14390f, 14400f);
			Game.AssertNoException();
		}

		[Fact]
		public void OnceItsLastMonumentIsBuiltTheWorldHubShowsTheWorldAndMoreToComeAndTravelsToIt()
		{
			OpenMapWith(FirstAreaWon + ", 'Monuments': {'NodeStatesByBranch': {'Levels_0001': {'4': {'IsBuilt': true}}}}", 0, 0);
			Game.Run("tap MetaGameUI.OnWorldButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.WorldHub, "the world hub");

			WorldHubPage[] pages = Object.FindObjectsOfType<WorldHubPage>().OrderBy(p => p.WorldIndex).ToArray();
			Assert.Equal(new[] { 1, 2 }, pages.Select(p => p.WorldIndex));
			Assert.Equal(LocalizationHelper.WorldNameForId(1), pages[0].NameText.text);
			Assert.True(pages[0].Button.interactable);
			Assert.Equal(JPLocalization.uiWorldhubMoreSoon, pages[1].NameText.text);
			Assert.False(pages[1].Button.interactable);

			pages[0].Button.onClick.Invoke();
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Assert.Equal(1, PlayerState.LastPlayedWorldID);
			Assert.Equal(1, ServiceLocator.Get<IMapService>().CurrentWorld.ID);
			Game.AssertNoException();
		}

		[Fact]
		public void TheHudCountsUpTheJellyBeesALevelWonAndShowsTheWorldsCurrenciesAndCoins()
		{
			WinFirstLevel();
			MetaGameUIView hud = (MetaGameUIView)ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.MetaGameUI).Value;
			Assert.Equal(new[] { ResourceType.SoftCurrencyA, ResourceType.SoftCurrencyB, ResourceType.SoftCurrencyC },
				hud.ResourceViews.Select(v => v.ResourceContainer.Resource.type));
			Assert.Equal("0", hud.ResourceViews[0].ResourceContainer.AmountLabel.text);
			Assert.Equal(ResourceType.HardCurrency, hud.LivesAndCoinsHud.CoinsView.CoinContainer.ResourceContainer.Resource.type);

			Game.Run("tap LevelResultUI.OnButtonPressed");
			Game.Run("frames 10");
			int counting = int.Parse(hud.ResourceViews[0].ResourceContainer.AmountLabel.text);
			Assert.InRange(counting, 1, 9);
			Game.Run("frames 60");
			Assert.Equal("10", hud.ResourceViews[0].ResourceContainer.AmountLabel.text);
			Assert.Equal(0, PlayerState.GetCurrentResourceAmountDelta(ResourceType.SoftCurrencyA));
			Assert.True(ServiceLocator.Get<IMapService>().UILocatorHelper.TryGetTransform(ResourceType.SoftCurrencyA).HasValue);
			Game.AssertNoException();
		}
	}
}
