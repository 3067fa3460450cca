using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace DorlaRia.Tests
{
	/// <summary>
	/// Playing a level with the host's touch, drag and release: level 1 with its tutorial from
	/// the start; level 2 (blockers, boost jellies), level 3 and, past the first monument, level 4
	/// (every family of pieces; a tier of two stages) through the map for a player whose save has
	/// the levels before it won.
	/// </summary>
	public class PlayTests
	{
		static LevelPlayStats Stats { get { return ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats(); } }
		static PieceMonitor Board { get { return MonoSingletons.Get<PieceMonitor>(); } }
		static UIGameHud Hud { get { return GameObject.Find(SceneState.InGameUI).GetComponent<UIGameHud>(); } }

		/// <summary>
		/// One move with the given group, or else any group of three (or more), waiting for the
		/// game to recolour jellies into one when there is none; a "player is stuck" tip is tapped
		/// away first.
		/// </summary>
		static void Move(Func<List<IPuzzlePiece>, bool> wanted = null)
		{
			TapTipAway();
			Game.RunUntil(() => Game.Group(g => g.Count >= 3) != null, "a group to play");
			Game.Drag(((wanted == null ? null : Game.Group(wanted)) ?? Game.Group(g => g.Count == 3) ?? Game.Group(g => g.Count > 3)).Select(Game.At).ToArray());
		}

		static void TapTipAway()
		{
			if (ServiceLocator.Get<ITutorialService>().IsActive)
			{
				Game.Run("frames 40");
				Game.Run("tap GameTutorial.OnWholeScreenTap");
				Game.Run("frames 20");
			}
		}

		/// <summary>
		/// The boost's toggle in the HUD, switched on.
		/// </summary>
		static void SelectBoost(BoostType type)
		{
			Game.Run("click " + type + "Boost");
		}

		const string LevelOneWon = "'1': {'LastTierFinished': 1}";

		/// <summary>
		/// A level's tier (the first by default) for a player whose save holds the given level states
		/// (tiers finished), monument states and resource, through the map (past the starter pack
		/// offer that greets a player past level 2) and the pre-level screen.
		/// </summary>
		static void StartLevelAsPlayerWith(int level, string levels, string resourceType = "hardCurrency", int amount = 0, int tier = 1, string monuments = "")
		{
			Game.StartWith("{'NodeStates': {'Levels': {'NodeStatesByBranch': {'Levels_0001': {" + levels + "}}}" + monuments + "}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 99},"
				+ " 'Inventory': {'ResByType': {'" + resourceType + "': {'type': '" + resourceType + "', 'amount': " + amount + "}}}}");
			PlayFromTheMap(level, tier);
		}

		/// <summary>
		/// A level's tier on a seeded board, through the map and the pre-level screen.
		/// </summary>
		static void PlayFromTheMap(int level, int tier = 1)
		{
			UnityEngine.Random.InitState(7);
			Game.OpenMap();
			Game.Node("Levels_0001", level).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.PreGame, "the pre-level screen");
			GameObject.Find("StartLevelRoot").GetComponent<UIStartLevelRoot>().OnTierButtonPressed(tier);
			Game.Run("tap StartLevelRoot.OnPlayButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI && MonoSingletons.Get<TouchController>().IsActive, "the level in play");
		}

		const string FirstAreaWon = "'1': {'LastTierFinished': 1}, '2': {'LastTierFinished': 1}, '3': {'LastTierFinished': 1}";
		const string MonumentBuilt = ", 'Monuments': {'NodeStatesByBranch': {'Levels_0001': {'4': {'IsBuilt': true}}}}";

		/// <summary>
		/// The second tier of the level past the first area's monument (node 5, shown as level 4),
		/// for a player who has won its first tier: six fat jellies in a row over six small ones.
		/// </summary>
		static void StartTheTwoStageTier()
		{
			StartLevelAsPlayerWith(5, FirstAreaWon + ", '5': {'LastTierFinished': 1}", tier: 2, monuments: MonumentBuilt);
			Game.Touch("-2.5 0");
			Game.RunUntil(() => Stats.MovesFinished == 1, "the pop's end");
		}

		static IPuzzlePiece[] Pieces(ModifierType modifier)
		{
			return Board.LivingJelliesOnBoard.Concat(Board.NonJellyPiecesOnBoard).Where(p => p.HasModifier(modifier)).ToArray();
		}

		[Fact]
		public void PoppingSixFatJelliesInARowCountsAChainReactionAndACascadeInTheRoundsTracking()
		{
			StartTheTwoStageTier();
			// five pop at once, the third of them counts as the chain reaction; the sixth after a drop
			Assert.Equal(6, Stats.PopCount);
			Assert.Equal(1, Stats.ChainReactionCount);
			Assert.Equal(1, Stats.MostCascadesInSingleMove);

			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Game.Run("tap PauseUIAnimated.OnMapButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");
			Assert.Contains(Game.Log, line => line.Contains("Tracking round_end") && line.Contains("acr=1, bcr=1,"));
			Game.AssertNoException();
		}

		[Fact]
		public void WinningTheFirstStageOfATwoStageTierPlaysItsSecondStageAfterSplashTime()
		{
			StartTheTwoStageTier();
			Game.Drag("-1.2 -1.2", "-0.6 -1.2", "0 -1.2");
			Game.Drag("0.6 -1.2", "1.2 -1.2", "1.8 -1.2");
			Game.RunUntil(() => Game.Top == SceneState.SplashTime, "splash time");

			Game.RunUntil(() => Game.Top == SceneState.InGameUI && MonoSingletons.Get<TouchController>().IsActive, "the second stage in play");
			Assert.Equal("Level_W1_004_T2_S2", ServiceLocator.Get<IConfigService>().SelectedLevelConfig.LevelName);
			Assert.Equal(0, Stats.MovesFinished);
			Assert.Equal("20", Hud.MoveCounter.Text.text);
			Assert.Equal(1, ServiceLocator.Get<IPlayerStateService>().GetNodeState("Levels_0001", 5).LevelState.LastTierFinished);
			Game.AssertNoException();
		}

		[Fact]
		public void EveryFamilyOfPiecesIsOnTheFourthLevelsBoardAndPlaysByItsRules()
		{
			StartLevelAsPlayerWith(5, FirstAreaWon, monuments: MonumentBuilt);
			ModifierType[] families = { ModifierType.Blocker, ModifierType.NonDestroyable, ModifierType.NonDestroyableFixed, ModifierType.Spawn,
				ModifierType.FluidVolume, ModifierType.Mover, ModifierType.Cloner, ModifierType.GrowingBlock, ModifierType.Key, ModifierType.Lock,
				ModifierType.SwapBoost, ModifierType.BadJelly, ModifierType.TutorialUIElement };
			Assert.All(families, family => Assert.NotEmpty(Pieces(family)));
			// the water spans the board's width; the crate is the meteor tutorial's target
			Assert.True(Physics2D.OverlapArea(new Vector2(2.2f, 5f), new Vector2(2.3f, 5.1f), ~0).GetComponent<PuzzlePiece>().HasModifier(ModifierType.FluidVolume));
			Assert.Equal(UIElement.MeteorBoostTarget1, Pieces(ModifierType.TutorialUIElement)[0].CachedTransform.GetComponent<TutorialUIElement>().UIElement);
			Assert.True(MonoSingletons.Get<TutorialUIElementMonitor>().Get(UIElement.MeteorBoostTarget1).HasValue);

			// a lock holds its group until its key comes along; a key dragged alone changes place with the last jelly
			Game.Drag("1 -3.4", "1.6 -3.4", "2.2 -3.4");
			Assert.Equal(0, Stats.MovesStarted);
			Game.Drag("-0.2 -3.4", "0.4 -3.4", "1 -3.4");
			Assert.Equal("1 -3.4", Game.At(Pieces(ModifierType.Key).Single()));
			Game.Drag("0.4 -3.4", "1 -3.4", "1.6 -3.4");
			Assert.Empty(Pieces(ModifierType.Key));
			Assert.Empty(Pieces(ModifierType.Lock));

			// a chained jelly can't be touched until a pop's hit breaks its chain; diamonds and vines take no hit
			Game.Drag("-0.9 0.6", "-1.5 0.6", "-2.1 0.6");
			Assert.Equal(2, Stats.MovesStarted);
			Game.Drag("0 0.6");
			Assert.Equal(1, Pieces(ModifierType.Blocker)[0].HitpointsRemaing());
			Assert.DoesNotContain(Board.LivingJelliesOnBoard, p => Game.At(p) == "0 -0.3");
			Assert.Single(Pieces(ModifierType.NonDestroyable));
			Assert.True(((PuzzlePiece)Pieces(ModifierType.NonDestroyableFixed).Single()).Rigidbody.isKinematic);
			Game.Drag("-0.9 0.6", "-1.5 0.6", "-2.1 0.6");
			Game.Drag("0.9 0.6", "1.5 0.6", "2.1 0.6");
			Assert.Empty(Pieces(ModifierType.Blocker));
			Assert.Empty(Pieces(ModifierType.NonDestroyable));

			// a pop breaks a bad jelly and a crate, which lets out two jellies
			Game.Drag("-0.8 -2");
			Assert.DoesNotContain(Pieces(ModifierType.BadJelly), p => Game.At(p) == "-1.7 -2");
			Assert.Empty(Pieces(ModifierType.Spawn));
			Assert.Equal(2, Board.LivingJelliesOnBoard.Count(p => Game.At(p).StartsWith("0.1") && p.PersistentState.Color == PuzzlePieceColor.First));

			// a match with the swap jelly paints the jellies around it in the match's colour
			Game.Drag("-2.2 3.6", "-1.6 3.6", "-1 3.6");
			Assert.Equal(1, Stats.BoostsUsed[BoostType.Swap]);
			Assert.All(Board.LivingJelliesOnBoard.Where(p => Game.At(p) == "-1.9 3" || Game.At(p) == "-1.3 3"), p => Assert.Equal(PuzzlePieceColor.First, p.PersistentState.Color));

			// seven moves: the grass grew up twice, the cloner copied itself twice, the mover moved
			Assert.Equal(7, Stats.MovesFinished);
			Assert.Equal(new[] { "0.6 2.2", "0.6 3.2", "0.6 4.2" }, Board.NonJellyPiecesOnBoard.Where(p => p.PersistentState.Type == PuzzlePieceType.BlockerSmall && !p.HasModifier(ModifierType.BadJelly)).Select(Game.At).OrderBy(s => s));
			Assert.Equal(3, Pieces(ModifierType.BadJelly).Count(p => Game.At(p) == "2 3.6"));
			Assert.NotEqual("2.1 -1.2", Game.At(Pieces(ModifierType.Mover).Single()));

			Game.AssertNoException();
		}

		[Fact]
		public void DraggingThreeJelliesCollectsThemFourMergeIntoAFatOneAndTappingItPopsItsNeighbour()
		{
			Game.StartFirstLevel();

			Game.Drag("-1 -1", "-0.5 -1", "0 -1");
			Assert.Equal(8, Board.LivingJellyCount);

			Game.Drag("-1 0.5", "-0.5 0.5", "0 0.5", "0.5 0.5");
			IPuzzlePiece fat = Board.LivingJelliesOnBoard.Single(p => p.Size == 4);
			Assert.Equal("0.5 0.5", Game.At(fat));
			Assert.Equal(5, Board.LivingJellyCount);

			Game.Drag("0.5 0.5");
			// the explosion took the jelly beside it
			Assert.Equal(new[] { "1.2 -1", "1.7 -1", "1.7 0.5" }, Board.LivingJelliesOnBoard.Select(Game.At).OrderBy(s => s, StringComparer.Ordinal));
			Assert.Equal(3, Stats.MovesFinished);
			Assert.Equal(2, Stats.MatchCount);
			Assert.Equal(1, Stats.PopCount);
			Assert.Equal("12", Hud.MoveCounter.Text.text);
			Game.AssertNoException();

			// after the first move a life is flagged as lost until the level ends: killing the app costs it
			Game.Restart(SceneState.Initial);
			Assert.Equal(4, ServiceLocator.Get<IPlayerStateService>().GetLivesAmount());
		}

		[Fact]
		public void MatchesMergesPopsAndExplosionsScoreAndTheHudShowsIt()
		{
			Game.StartFirstLevel();
			IScoreService score = ServiceLocator.Get<IScoreService>();

			Game.Drag("-1 -1", "-0.5 -1", "0 -1");
			Assert.Equal(135, score.CurrentScore);
			Game.Drag("-1 0.5", "-0.5 0.5", "0 0.5", "0.5 0.5");
			Assert.Equal(135 + 360, score.CurrentScore);
			Game.Drag("0.5 0.5");
			// the pop of a size 4 and the jelly its explosion collected
			Assert.Equal(135 + 360 + 60 + 30, score.CurrentScore);
			Assert.Equal("585", Hud.ScoreCounter.Text.text);
			Game.AssertNoException();
		}

		[Fact]
		public void ReachingTheScoreWinsThenSplashTimeSpendsTheMovesLeftOnBonusAndTheHighScoreIsKept()
		{
			Game.StartFirstLevel();
			Game.PlayTutorial();
			IScoreService score = ServiceLocator.Get<IScoreService>();

			Game.RunUntil(() => Game.Group(g => g.Count >= 3) != null, "a group to play");
			Game.Touch(Game.Group(g => g.Count >= 3).Select(Game.At).ToArray());
			Game.RunUntil(() => Game.Top == SceneState.SplashTime, "splash time");
			Assert.Contains("Log Showing scene: " + SceneState.OutcomeBadge, Game.Log);
			Assert.Equal(LevelPlayOutcome.Win, ServiceLocator.Get<IObjectivesService>().CurrentObjectiveStatus);
			int scoreBeforeBonus = score.CurrentScore;
			Assert.True(scoreBeforeBonus >= 600);
			Game.RunUntil(() => int.Parse(Hud.MoveCounter.Text.text) < 11, "spirits taking the moves left");
			Game.RunUntil(() => Game.Top == SceneState.LevelResult, "the prize screen");

			Assert.True(score.BonusScore > 0);
			Assert.Equal(scoreBeforeBonus + score.BonusScore, score.CurrentScore);
			Assert.Equal(1f, Time.timeScale);
			LevelNodeState level = ServiceLocator.Get<IMapService>().TryGetLastWonLevel().Value.State.LevelState;
			Assert.Equal(score.CurrentScore, level.HighScore);
			Assert.Equal(1, level.LastTierFinished);
		}

		[Fact]
		public void TheFirstLevelTeachesMatchMergeAndPopStepByStepThenDropsJelliesAndIsLearnedOnTheWin()
		{
			Game.StartFirstLevel();
			// only the step's own jellies answer
			Game.Drag("1.2 -1", "1.2 0.5");
			Assert.Equal(0, Stats.MovesStarted);

			Game.Drag("-1 -1", "-0.5 -1", "0 -1");
			Assert.Equal("merge", Game.TutorialStep);
			Game.Drag("-1 0.5", "-0.5 0.5", "0 0.5", "0.5 0.5");
			Assert.Equal("pop", Game.TutorialStep);
			Game.Drag("0.5 0.5");
			Assert.Equal("wait", Game.TutorialStep);
			Assert.False(MonoSingletons.Get<TouchController>().IsActive);
			Assert.Equal(3, Board.LivingJellyCount);

			Game.Run("frames 40");
			Game.Run("tap GameTutorial.OnWholeScreenTap");
			Game.Run("frames 30");
			Assert.False(ServiceLocator.Get<ITutorialService>().IsActive);
			Assert.True(MonoSingletons.Get<TouchController>().IsActive);
			// the drops come once the tutorial is over
			Assert.True(Board.LivingJellyCount >= 18);

			Move();
			Game.RunUntil(() => Game.Top == SceneState.LevelResult, "the prize screen");
			Assert.True(ServiceLocator.Get<IPlayerStateService>().IsTutorialFinished("TutorialBasicV3"));
		}

		[Fact]
		public void AfterSevenMovesWithoutAPopTheStuckTipShowsAndATapCarriesOn()
		{
			StartLevelAsPlayerWith(2, LevelOneWon);
			// merges rather than matches of three, which would bring the other tip; a boost that a
			// boost jelly fires counts as a move without a pop too
			int moves = 0;
			for (; moves < 7 && !ServiceLocator.Get<ITutorialService>().IsActive; moves++)
			{
				Assert.Equal(moves, Stats.MovesFinished);
				Move(g => g.Count > 3);
			}
			Assert.True(Stats.MovesFinished + Stats.BoostsUsed.Values.Sum() >= 7);
			Assert.Equal("tutorial.ingame.tutorialbasicstuckpop.step1.description",
				ServiceLocator.Get<ITutorialService>().CurrentTutorialStep().Value.DescriptionTextKey);
			Assert.Equal(0, Stats.NoPopJelliesMoves);
			Assert.False(MonoSingletons.Get<TouchController>().IsActive);

			Game.Run("frames 40");
			Game.Run("tap GameTutorial.OnWholeScreenTap");
			Game.Run("frames 30");
			Assert.False(ServiceLocator.Get<ITutorialService>().IsActive);
			Assert.True(MonoSingletons.Get<TouchController>().IsActive);
			Game.AssertNoException();
		}

		[Fact]
		public void OutOfMovesOffersMovesThatTakeCoinsAndGivingUpCostsALifeAndOffersARetry()
		{
			StartLevelAsPlayerWith(2, LevelOneWon);
			IPlayerStateService player = ServiceLocator.Get<IPlayerStateService>();
			for (int i = 0; i < 25 && Game.Top == SceneState.InGameUI; i++)
			{
				Move();
			}
			Assert.Equal(SceneState.OutcomeBadge, Game.Top);
			Assert.Equal(LevelPlayOutcome.OutOfMoves, ServiceLocator.Get<IObjectivesService>().CurrentObjectiveStatus);
			Assert.Equal(20, Stats.MovesFinished);

			// nine coins buy more moves; the player has none, so the shop opens instead
			Game.Run("tap OutOfMovesPanel.BuyMoreMoves");
			Game.RunUntil(() => Game.Top == SceneState.Shop, "the coin shop");
			Assert.Equal(20, ServiceLocator.Get<IObjectivesService>().MoveLimit.Value);
			Assert.Equal(0, player.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Game.Run("tap ShopUI.OnCloseButton");
			Game.RunUntil(() => Game.Top == SceneState.OutcomeBadge, "the badge again");

			Game.Run("tap OutOfMovesPanel.LoseALifeAndContinue");
			Game.RunUntil(() => Game.Top == SceneState.LevelRetry, "the retry screen");
			Assert.Equal(4, player.GetLivesAmount());
			Game.AssertNoException();
		}

		[Fact]
		public void NineCoinsBuyFiftyMoreMovesAndTheLevelGoesOnWithTheMovesLeftShown()
		{
			StartLevelAsPlayerWith(2, LevelOneWon, "hardCurrency", 9);
			IPlayerStateService player = ServiceLocator.Get<IPlayerStateService>();
			for (int i = 0; i < 25 && Game.Top == SceneState.InGameUI; i++)
			{
				Move();
			}
			Assert.Equal(LevelPlayOutcome.OutOfMoves, ServiceLocator.Get<IObjectivesService>().CurrentObjectiveStatus);

			Game.Run("tap OutOfMovesPanel.BuyMoreMoves");
			Game.RunUntil(() => Game.Top == SceneState.InGameUI, "the level again");
			Assert.Equal(0, player.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Assert.Equal(70, ServiceLocator.Get<IObjectivesService>().MoveLimit.Value);
			Assert.Equal("50", Hud.MoveCounter.Text.text);
			// no "player is stuck" tip came with the last move to lock the board
			Assert.False(ServiceLocator.Get<ITutorialService>().IsActive);

			Move();
			Assert.Equal(21, Stats.MovesFinished);
			Assert.Equal("49", Hud.MoveCounter.Text.text);
			Game.AssertNoException();
		}

		[Fact]
		public void AMatchedBoostJellyGrowsTheJelliesAroundAndTheFatOnesPopInACascadeOfOneMove()
		{
			StartLevelAsPlayerWith(2, LevelOneWon);
			// the level drops a grow-boost jelly now and then; a match with it charges the boost
			for (int i = 0; i < 18 && !Stats.BoostsUsed.ContainsKey(BoostType.Grow); i++)
			{
				Move(g => g.Count >= 3 && g.Any(p => p.HasModifier(ModifierType.GrowBoost)));
			}
			Assert.Equal(1, Stats.BoostsUsed[BoostType.Grow]);
			Assert.Equal(Stats.MovesStarted, Stats.MovesFinished);
			TapTipAway();

			LevelPlayModel model = ((LevelPlayService)ServiceLocator.Get<ILevelPlayService>()).LevelPlayModel;
			List<IPuzzlePiece> chain = Board.LivingJelliesOnBoard.Where(p => p.CanHandlePop()).ToList()
				.Select(p => model.ConnectPieces(p, q => q.GetPopRadius(), (a, b) => b.CanHandlePop()))
				.First(c => c.Count > 3);
			int moves = Stats.MovesFinished;
			int pops = Stats.PopCount;
			Game.Touch(Game.At(chain[0]));
			Game.RunUntil(() => Stats.MovesFinished == moves + 1, "the move's end");

			// two pops at once, the next after a drop of new jellies
			Assert.True(Stats.PopCount - pops >= 3);
			Assert.True(Stats.MostCascadesInSingleMove >= 1);
			Assert.Equal(Stats.MovesStarted, Stats.MovesFinished);
			Game.AssertNoException();
		}

		[Fact]
		public void WithNoBoostsTheBoostButtonOffersAPackThatTooFewCoinsCannotBuy()
		{
			Game.StartFirstLevel();
			Game.PlayTutorial();
			IPlayerStateService player = ServiceLocator.Get<IPlayerStateService>();

			SelectBoost(BoostType.Grow);
			Game.RunUntil(() => Game.Top == SceneState.BuyBoostPopup, "the boost pack offer");
			Game.Run("tap BuyBoostPopupRoot.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.Shop, "the coin shop");

			Assert.Equal(0, player.GetBoostAmount(BoostType.Grow));
			Assert.Equal(0, player.GetCurrentResourceAmount(ResourceType.HardCurrency));
			Game.AssertNoException();
		}

		[Fact]
		public void MeteorsFromTheBoostBarKnockBlockersDownHitByHitAndBreakingTheLastOneWinsTheLevel()
		{
			// a player who has won levels 1 and 2, which unlocks the meteors, and owns four
			StartLevelAsPlayerWith(2, "'1': {'LastTierFinished': 1}, '2': {'LastTierFinished': 1}", "meteorBoost", 4);
			UIBoostHUDBoostView meteorButton = GameObject.Find("MeteorBoost").GetComponent<UIBoostHUDBoostView>();
			Assert.False(meteorButton.Lock.gameObject.activeSelf);
			Assert.Equal("4", meteorButton.AmountLabel.text);
			IPlayerStateService player = ServiceLocator.Get<IPlayerStateService>();
			Assert.Equal("4", Hud.UIObjectives[0].Text.text);

			for (int meteors = 3; meteors >= 0; meteors--)
			{
				SelectBoost(BoostType.Meteor);
				Game.Run("frames 15");
				// a meteor strikes the blockers around the one aimed at, after a short countdown
				Game.Touch(Game.At(Board.NonJellyPiecesOnBoard.First()));
				Game.RunUntil(() => player.GetBoostAmount(BoostType.Meteor) == meteors, "the meteor's strike");
				Game.Run("frames 30");
				if (meteors == 3)
				{
					// the blocker aimed at and the one beside it; each takes two hits
					Assert.Equal(new[] { 1, 1, 2, 2 }, Board.NonJellyPiecesOnBoard.Select(p => p.HitpointsRemaing()).OrderBy(h => h));
				}
			}
			Assert.Empty(Board.NonJellyPiecesOnBoard);
			Assert.Equal("0", meteorButton.AmountLabel.text);
			Assert.Equal(4, Stats.GetCollectedCount(PuzzlePieceType.BlockerSmall));
			Assert.Equal(0, Stats.MovesFinished);
			Assert.Equal(LevelPlayOutcome.Win, ServiceLocator.Get<IObjectivesService>().CurrentObjectiveStatus);
			Game.RunUntil(() => Game.Top == SceneState.SplashTime, "splash time");
			Game.AssertNoException();
		}

		[Fact]
		public void WinningLevel3UnlocksTheGrowBoostNodeOnTheMapWhoseFreePackIsClaimed()
		{
			StartLevelAsPlayerWith(3, "'1': {'LastTierFinished': 1}, '2': {'LastTierFinished': 1}, '3': {}", "hardCurrency", 0);
			// level 3: 1000 points and twelve jellies of the first colour
			for (int i = 0; i < 20 && Game.Top == SceneState.InGameUI; i++)
			{
				Move(g => g.Count >= 3 && g[0].PersistentState.Color == PuzzlePieceColor.First);
			}
			Assert.True(Stats.GetCollectedCount(PuzzlePieceColor.First) >= 12);
			Game.RunUntil(() => Game.Top == SceneState.LevelResult, "the prize screen");
			Game.Run("tap LevelResultUI.OnButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map");

			Game.Node("Boost_Grow", 1).OnButtonClick();
			Game.RunUntil(() => Game.Top == SceneState.BoostPopup, "the boost node's popup");
			Game.Run("tap BoostPopupUI.OnBuyButtonPressed");
			Game.RunUntil(() => Game.Top == SceneState.MetaGameUI, "the map again");

			IPlayerStateService player = ServiceLocator.Get<IPlayerStateService>();
			Assert.Equal(2, player.GetBoostAmount(BoostType.Grow));
			Assert.True(player.GetCurrentPlayerState().NodeStates.GetAnyState("Boost_Grow", 1).BoostNodeState.WasAwarded);
			Game.AssertNoException();
		}

		[Fact]
		public void APlayerWhoPlaysOftenAndIsStuckOnALevelGetsTheChurnGroupsFatJellyAndTheRoundIsTrackedWithTheGroup()
		{
			// stuck: three tries lost on level 3's first tier
			Game.StartWith("{'NodeStates': {'Levels': {'NodeStatesByBranch': {'Levels_0001': {'1': {'LastTierFinished': 1}, '2': {'LastTierFinished': 1},"
				+ " '3': {'TriesOnCurrentTier': 3}}}}}, 'MetaTutorialsSeen': {'MetaTutorialIntro': 99}}");
			// plays often: ten rounds finished and five sessions today
			for (int round = 0; round < 10; round++)
			{
				ServiceLocator.Get<IChurnPredictionService>().TrackFinishLevel();
			}
			for (int session = 0; session < 3; session++)
			{
				Game.Restart(SceneState.Initial);
			}
			PlayFromTheMap(3);

			// the level drops jellies of sizes 1 to 3, and its own fat jelly only on the third move
			for (int i = 0; i < 2 && !Board.LivingJelliesOnBoard.Any(p => p.Size == 5); i++)
			{
				Move();
			}
			Assert.Contains(Board.LivingJelliesOnBoard, p => p.Size == 5);
			Assert.True(Stats.MovesFinished < 3);

			Game.Run("tap InGameUI.OnPauseButton");
			Game.RunUntil(() => Game.Top == SceneState.Pause, "the pause screen");
			Game.Run("tap PauseUIAnimated.OnMapButtonPressed");
			Game.RunUntil(() => ServiceLocator.Get<ISceneLoadService>().IsInMetaGame, "the map");
			Assert.Contains(Game.Log, line => line.StartsWith("Log Tracking round_end") && line.Contains("churn=Rule_Set_Normal") && line.Contains("definition=Level_W1_003_T1"));
			Game.AssertNoException();
		}

		[Fact]
		public void DropsDefinedTwiceForOneStepJoinOnceHoweverOftenTheLevelIsPrepared()
		{
			Game.Start(SceneState.Initial);
			LevelConfig level = ServiceLocator.Get<IConfigService>().LoadLevelForDefinition("Level_W1_003_T1").Value;
			// level 3 drops its own jellies on step 3; a second entry for that step adds as many again
			DefinedDropConfig stepThree = level.DropsDefinitionConfig.DefinedDrops[0];
			int count = stepThree.DefinedDrops.Length;
			level.DropsDefinitionConfig.DefinedDrops = new[] { stepThree, new DefinedDropConfig { step = 3, DefinedDrops = stepThree.DefinedDrops } };
			ISpawnerService spawner = ServiceLocator.Get<ISpawnerService>();

			// prepared again, as for a replay
			spawner.Configure(level, 20, 5, 5);
			spawner.Configure(level, 20, 5, 5);
			Assert.Equal(2 * count, spawner.TryGetDefinedDropForStep(3).DefinedDrops.Length);
		}
	}
}
