using System;

namespace DorlaRia {

	/// <summary>
	/// Base type for gameplay errors, so callers can catch round-task and objective failures
	/// together.
	/// </summary>
	public class GamePlayException : Exception{
		public GamePlayException (string message):
		base(message){
		}
	}

    // At Runtime if a UI element is not found or the UI is not done properly
	public class UIException : Exception{
		public UIException (string message):
		base(message){
		}
	}

    // While parsing configs, the game is bad dsigned
    public class ConfigException : Exception{
		public ConfigException (string message):
		base(message){
		}
	}

	public class RoundTaskExecutionException : GamePlayException{
		public RoundTaskExecutionException (string message):
		base(message){
		}
	}

	public class ObjectiveException : GamePlayException{
		public ObjectiveException(string message):
		base(message){
		}
	}
}
