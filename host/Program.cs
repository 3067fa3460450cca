using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorlaRiaHost
{
	/// <summary>
	/// The start: plays the Unity player's part. It registers the scenes (Scenes.cs), loads the first
	/// one as the player loads build index 0, steps the frame loop and reads the user's commands from
	/// standard input, one a line.
	/// </summary>
	public static class Program
	{
		static Vector2 _pointer;

		public static int Main(string[] args)
		{
			Start(args.Contains(Scenes.GameScene));
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!Run(line))
				{
					break;
				}
			}
			EngineHost.Quit();
			return 0;
		}

		/// <summary>
		/// Registers every scene and loads StartingScene, or GameScene alone (game-scene-only mode).
		/// </summary>
		public static void Start(bool gameSceneOnly)
		{
			Scenes.Register();
			SceneManager.LoadScene(gameSceneOnly ? Scenes.GameScene : Scenes.StartingScene);
			EngineHost.Step(1);
		}

		/// <summary>
		/// Runs one command; false once the user quits.
		/// </summary>
		public static bool Run(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return true;
			}
			switch (words[0])
			{
				case "frames":
					EngineHost.Step(int.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "tap":
					Tap(words[1]);
					EngineHost.Step(1);
					break;
				case "touch":
				case "drag":
					_pointer = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
					EngineHost.SetPointer(_pointer, true);
					EngineHost.Step(1);
					break;
				case "release":
					EngineHost.SetPointer(_pointer, false);
					EngineHost.Step(1);
					break;
				case "state":
					Console.WriteLine(State());
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("unknown command: " + words[0]);
					break;
			}
			return true;
		}

		/// <summary>
		/// The view stack and the top view, as the scene load service keeps them.
		/// </summary>
		public static string State()
		{
			DorlaRia.ISceneLoadService scenes = DorlaRia.ServiceLocator.Get<DorlaRia.ISceneLoadService>();
			if (scenes == null)
			{
				return "state: no scene load service";
			}
			DorlaRia.SceneState top = scenes.Peek();
			return "state: stack [" + scenes.CurrentlyLoadedScenes() + "] top " + (top == null ? "none" : top.Name);
		}

		/// <summary>
		/// Calls OBJECT.METHOD as a button bound to it would: on the active object of that name, the
		/// first component that has a public method of that name.
		/// </summary>
		static void Tap(string target)
		{
			int dot = target.LastIndexOf('.');
			string objectName = target.Substring(0, dot);
			string methodName = target.Substring(dot + 1);
			GameObject go = GameObject.Find(objectName);
			if (go == null)
			{
				Console.WriteLine("tap: no active object " + objectName);
				return;
			}
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo method = behaviour.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == 0);
				if (method != null)
				{
					try
					{
						method.Invoke(behaviour, null);
					}
					catch (TargetInvocationException e)
					{
						// As a button's handler in Unity: the exception is logged, the player goes on.
						Debug.LogError(e.InnerException.ToString());
					}
					return;
				}
			}
			Console.WriteLine("tap: " + objectName + " has no handler " + methodName);
		}
	}
}
