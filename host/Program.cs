using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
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
				// the player ends where the game quits
				if (!Run(line) || EngineHost.QuitRequested)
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
			string[] words = Words(line);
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
					Tap(words[1], words.Length > 2 ? words[2] : null);
					EngineHost.Step(1);
					break;
				case "click":
					Click(words[1]);
					EngineHost.Step(1);
					break;
				case "key":
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
					EngineHost.SetKey(key, true);
					EngineHost.Step(1);
					EngineHost.SetKey(key, false);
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
				case "look":
					Console.WriteLine(Look());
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
		/// The words of a command; a part in double quotes, spaces and all, belongs to one word.
		/// </summary>
		static string[] Words(string line)
		{
			List<string> words = new List<string>();
			StringBuilder word = null;
			bool quoted = false;
			foreach (char c in line.Trim() + " ")
			{
				if (c == '"')
				{
					quoted = !quoted;
					word = word ?? new StringBuilder();
				}
				else if (c == ' ' && !quoted)
				{
					if (word != null)
					{
						words.Add(word.ToString());
					}
					word = null;
				}
				else
				{
					word = (word ?? new StringBuilder()).Append(c);
				}
			}
			return words.ToArray();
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
		/// What the top view shows: its active and enabled texts, on the map where its camera looks,
		/// and, while a level is played, each piece on the board.
		/// </summary>
		public static string Look()
		{
			DorlaRia.ISceneLoadService scenes = DorlaRia.ServiceLocator.Get<DorlaRia.ISceneLoadService>();
			DorlaRia.SceneState top = scenes == null ? null : scenes.Peek();
			GameObject view = top == null ? null : GameObject.Find(top.Name);
			StringBuilder screen = new StringBuilder("look: " + (top == null ? "none" : top.Name));
			if (view != null)
			{
				foreach (Behaviour text in view.GetComponentsInChildren<UnityEngine.UI.Text>().Cast<Behaviour>().Concat(view.GetComponentsInChildren<TMPro.TMP_Text>()).Where(t => t.enabled))
				{
					string shown = text is TMPro.TMP_Text tmp ? tmp.text : ((UnityEngine.UI.Text)text).text;
					if (!string.IsNullOrEmpty(shown))
					{
						screen.Append("\n  " + (text.transform.parent == null ? "" : text.transform.parent.name + "/") + text.name + ": " + shown.Replace("\n", " "));
					}
				}
			}
			if (DorlaRia.MonoSingletons.Has<DorlaRia.MapCameraControl>())
			{
				Vector3 camera = Camera.main.transform.position;
				screen.Append(string.Format(CultureInfo.InvariantCulture, "\n  map camera at {0:0.0} {1:0.0}", camera.x, camera.y));
			}
			DorlaRia.PieceMonitor board = top != null && top.Name == DorlaRia.SceneState.InGameUI ? DorlaRia.MonoSingletons.Get<DorlaRia.PieceMonitor>() : null;
			foreach (DorlaRia.IPuzzlePiece piece in board == null ? new DorlaRia.IPuzzlePiece[0] : board.LivingJelliesOnBoard.Concat(board.NonJellyPiecesOnBoard).ToArray())
			{
				Vector3 p = piece.CachedTransform.position;
				string modifiers = string.Join(",", piece.Modifiers.Select(m => m.Type));
				screen.Append(string.Format(CultureInfo.InvariantCulture, "\n  piece {0} {1} size {2} at {3:0.0} {4:0.0}{5}", piece.PersistentState.Type,
					piece.PersistentState.Color, piece.Size, p.x, p.y, modifiers.Length > 0 ? " [" + modifiers + "]" : ""));
			}
			return screen.ToString();
		}

		/// <summary>
		/// The active object of that name, the Nth in hierarchy order for NAME#N (from 1).
		/// </summary>
		static GameObject FindActive(string name)
		{
			int hash = name.LastIndexOf('#');
			int n;
			if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n))
			{
				n = 1;
				hash = name.Length;
			}
			string objectName = name.Substring(0, hash);
			GameObject found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(Hierarchy)
				.Where(t => t.name == objectName).Skip(n - 1).Select(t => t.gameObject).FirstOrDefault();
			if (found == null)
			{
				Console.WriteLine("no active object " + name);
			}
			return found;
		}

		static IEnumerable<Transform> Hierarchy(Transform parent)
		{
			return new[] { parent }.Concat(parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).SelectMany(Hierarchy));
		}

		/// <summary>
		/// Calls OBJECT.METHOD [ARG] as a button bound to it would: on the active object of that name,
		/// the first component that has a public method of that name taking no argument, or the one
		/// argument given (a number, a flag, a text, or the object of that name).
		/// </summary>
		static void Tap(string target, string argument)
		{
			int dot = target.LastIndexOf('.');
			string methodName = target.Substring(dot + 1);
			GameObject go = FindActive(target.Substring(0, dot));
			if (go == null)
			{
				return;
			}
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo method = behaviour.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
				if (method != null)
				{
					Handle(() => method.Invoke(behaviour, argument == null ? null : new[] { Argument(argument, method.GetParameters()[0].ParameterType) }));
					return;
				}
			}
			Console.WriteLine("tap: " + go.name + " has no handler " + methodName);
		}

		static object Argument(string argument, Type type)
		{
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				GameObject go = FindActive(argument);
				return type.IsAssignableFrom(typeof(GameObject)) ? (object)go : go.GetComponent(type);
			}
			return Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Clicks the Button on the active object of that name, or flips its Toggle.
		/// </summary>
		static void Click(string name)
		{
			GameObject go = FindActive(name);
			UnityEngine.UI.Button button = go == null ? null : go.GetComponent<UnityEngine.UI.Button>();
			UnityEngine.UI.Toggle toggle = go == null ? null : go.GetComponent<UnityEngine.UI.Toggle>();
			if (button != null)
			{
				Handle(() => button.onClick.Invoke());
			}
			else if (toggle != null)
			{
				Handle(() => toggle.isOn = !toggle.isOn);
			}
			else if (go != null)
			{
				Console.WriteLine("click: " + name + " has no button or toggle");
			}
		}

		/// <summary>
		/// Runs a UI handler as the engine does, inside a frame: an exception is logged, the player
		/// goes on.
		/// </summary>
		static void Handle(Action handler)
		{
			EngineHost.RunUIEvent(() =>
			{
				try
				{
					handler();
				}
				catch (Exception e)
				{
					Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
				}
			});
		}
	}
}
