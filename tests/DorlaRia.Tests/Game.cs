using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DorlaRia;
using DorlaRiaHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorlaRia.Tests
{
	/// <summary>
	/// Starts the game as the host does, on fresh saved data, and reads what it logs.
	/// </summary>
	public static class Game
	{
		public static readonly List<string> Log = new List<string>();

		static Game()
		{
			Application.logMessageReceived += (message, stack, type) => Log.Add(type + " " + message);
		}

		/// <summary>
		/// Clears what a previous run left as the game's own reload does, then starts from the
		/// host's start and runs frames until the given view is on top.
		/// </summary>
		public static void Start(string expectedTop, bool gameSceneOnly = false)
		{
			// the last run saves into its own folder before the next one gets a fresh folder
			EngineHost.Quit();
			string data = Path.Combine(Path.GetTempPath(), "dorlaria-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("DORLARIA_DATA", data);
			Restart(expectedTop, gameSceneOnly);
		}

		/// <summary>
		/// Quits and starts again on the data that the last run saved.
		/// </summary>
		public static void Restart(string expectedTop, bool gameSceneOnly = false)
		{
			EngineHost.Quit();
			Relaunch(expectedTop, gameSceneOnly);
		}

		/// <summary>
		/// Starts again on the saved data without quitting first, as after the app was killed.
		/// </summary>
		public static void Relaunch(string expectedTop, bool gameSceneOnly = false)
		{
			Alsanor.Services.ErrorAnalytics.Log.SetExceptionHandler(null);
			MonoSingletons.ForceCleanup(true);
			ServiceLocator.Clear();
			EngineHost.Reset();
			Log.Clear();
			Program.Start(gameSceneOnly);
			RunUntil(() => Top == expectedTop, "top view " + expectedTop);
		}

		public static string Top
		{
			get
			{
				ISceneLoadService scenes = ServiceLocator.Get<ISceneLoadService>();
				SceneState top = scenes == null ? null : scenes.Peek();
				return top == null ? null : top.Name;
			}
		}

		public static void Run(string command)
		{
			Program.Run(command);
		}

		/// <summary>
		/// Steps frames until the condition holds, 60 seconds of game time at most.
		/// </summary>
		public static void RunUntil(Func<bool> condition, string what)
		{
			for (int frame = 0; frame < 1800 && !condition(); frame++)
			{
				EngineHost.Step(1);
			}
			Assert.True(condition(), "never reached: " + what + "; top view " + Top + "; log:\n" + string.Join("\n", Log));
		}

		public static void AssertNoException()
		{
			Assert.DoesNotContain(Log, line => line.StartsWith("Exception"));
		}

		/// <summary>
		/// Starts on fresh data, puts the given player state (JSON, ' for ") in place of the saved
		/// one, as when the player keeps another device's save, and restarts on it.
		/// </summary>
		public static void StartWith(string playerState)
		{
			Start(SceneState.Initial);
			ServiceLocator.Get<IPlayerStateService>().ReplacePlayerState(JsonWrapper.DeserializeObject<PlayerState>(playerState.Replace('\'', '"')));
			Restart(SceneState.Initial);
		}

		/// <summary>
		/// Taps Play on the start screen and waits for the map, closing the starter pack offer if it
		/// greets the player; tells whether it did.
		/// </summary>
		public static bool OpenMap()
		{
			Run("tap InitialUI.OnMapButtonPressed");
			RunUntil(() => Top == SceneState.MetaGameUI || Top == SceneState.StarterPack, "the map");
			bool offered = Top == SceneState.StarterPack;
			if (offered)
			{
				Run("tap StarterPackUI.OnCloseButton");
				RunUntil(() => Top == SceneState.MetaGameUI, "the map");
			}
			return offered;
		}

		public static MapNodePrefabScript Node(string branch, int index)
		{
			return MonoSingletons.Get<MapNodeMonitor>().Get(branch, index).Value;
		}

		/// <summary>
		/// From the start screen into the first level and out of it through the pause screen, until
		/// the given view tops the map.
		/// </summary>
		public static void QuitFirstLevelToMap(string expectedTop)
		{
			Run("tap InitialUI.OnMapButtonPressed");
			RunUntil(() => Top == SceneState.InGameUI, "the level's HUD");
			Run("tap InGameUI.OnPauseButton");
			RunUntil(() => Top == SceneState.Pause, "the pause screen");
			Run("tap PauseUIAnimated.OnMapButtonPressed");
			RunUntil(() => Top == expectedTop, expectedTop);
		}

		/// <summary>
		/// From the map's welcome banner, past the tutorial's spotlight on level 2, to level 1's
		/// pre-level screen.
		/// </summary>
		public static void OpenFirstLevelPastTheMapsWelcome()
		{
			Run("tap InfoPopupUI.OnCloseButton");
			RunUntil(() => Top == SceneState.Lightbox, "the tutorial's spotlight");
			// the spotlight's reticle takes taps once it has focused
			Run("frames 30");
			Run("tap MapNodeLevel(Clone)#2.OnButtonClick");
			RunUntil(() => Top == SceneState.MetaGameUI, "the map without the spotlight");
			Run("tap MapNodeLevel(Clone)#1.OnButtonClick");
			RunUntil(() => Top == SceneState.PreGame, "the pre-level screen");
		}

		/// <summary>
		/// Touches the first point ("x y"), drags over the others and releases on the last.
		/// </summary>
		public static void Touch(params string[] points)
		{
			Run("touch " + points[0]);
			foreach (string point in points.Skip(1))
			{
				Run("drag " + point);
			}
			Run("release");
		}

		/// <summary>
		/// A move: touch, drag and release, then frames for it to play out.
		/// </summary>
		public static void Drag(params string[] points)
		{
			Touch(points);
			Run("frames 60");
		}

		/// <summary>
		/// Where a piece lies, as Touch and Drag take it.
		/// </summary>
		public static string At(IPuzzlePiece piece)
		{
			Vector3 p = piece.CachedTransform.position;
			return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The first wanted group of touching jellies of one colour on the board, or null.
		/// </summary>
		public static List<IPuzzlePiece> Group(Func<List<IPuzzlePiece>, bool> wanted)
		{
			LevelPlayModel model = ((LevelPlayService)ServiceLocator.Get<ILevelPlayService>()).LevelPlayModel;
			return MonoSingletons.Get<PieceMonitor>().LivingJelliesOnBoard.ToList()
				.Select(p => model.ConnectPieces(p, q => q.Radius + 0.2f, (a, b) => b.IsMergeableInto(a) && a.IsMergeableInto(b)))
				.FirstOrDefault(wanted);
		}

		/// <summary>
		/// The pointer action that the in-level tutorial's step asks for, or null.
		/// </summary>
		public static string TutorialStep
		{
			get { return ServiceLocator.Get<ITutorialService>().CurrentTutorialStep().Select(s => s.PointerAction).FirstOrDefault(); }
		}

		/// <summary>
		/// A new player in level 1 on a seeded board, at its tutorial's first step.
		/// </summary>
		public static void StartFirstLevel()
		{
			Start(SceneState.Initial);
			UnityEngine.Random.InitState(7);
			Run("tap InitialUI.OnMapButtonPressed");
			RunUntil(() => Top == SceneState.InGameUI && TutorialStep == "match" && MonoSingletons.Get<TouchController>().IsActive, "level 1's first tutorial step");
		}

		/// <summary>
		/// Level 1's tutorial board: a match of three, a merge of four, a pop; then the tap on the
		/// tutorial's last step.
		/// </summary>
		public static void PlayTutorial()
		{
			Drag("-1 -1", "-0.5 -1", "0 -1");
			Drag("-1 0.5", "-0.5 0.5", "0 0.5", "0.5 0.5");
			Drag("0.5 0.5");
			Run("frames 40");
			Run("tap GameTutorial.OnWholeScreenTap");
			Run("frames 30");
		}

		/// <summary>
		/// A new player wins level 1: its tutorial, then a group of three or more; up to the prize
		/// screen over the map.
		/// </summary>
		public static void WinFirstLevel()
		{
			StartFirstLevel();
			PlayTutorial();
			RunUntil(() => Group(g => g.Count >= 3) != null, "a group to play");
			Drag(Group(g => g.Count >= 3).Select(At).ToArray());
			RunUntil(() => Top == SceneState.LevelResult, "the prize screen");
		}
	}
}
