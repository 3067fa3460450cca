using System;
using System.Collections.Generic;
using System.IO;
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
	}
}
