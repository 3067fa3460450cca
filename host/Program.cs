using System;

namespace DorlaRiaHost
{
	/// <summary>
	/// The start: plays the Unity player's part for the game.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.WriteLine("DorlaRia host: the engine stand-in is not in the build yet.");
			return 0;
		}
	}
}
