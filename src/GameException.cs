using System;

namespace DorlaRia {

	/// <summary>
	/// An error reported to the player through the exception reporter.
	/// </summary>
	public class GameException : Exception{
		public GameException (string message):
		base(message){
		}
	}
}
