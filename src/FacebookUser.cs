/*
 * Holds one Facebook user's id, name, flags and optional PlayerState, and answers high-score
 * lookups through that state.
 */
namespace DorlaRia
{
	public class FacebookUser
	{
		public string FacebookId { get; set; }
		public string FirstName { get; set; }
		public bool IsPlayingGame { get; set;} 
		public bool IsLocalPlayer {get; set;}
		public PlayerState PlayerState {get; set; }

		public FacebookUser(string facebookId)
		{
			FacebookId = facebookId;
		}

		/// <summary>
		/// Returns None when no PlayerState has been attached, for example before friend scores
		/// arrive.
		/// </summary>
		public Option<int> GetHighScore(string branchName, int index)
		{
			if(PlayerState != null)
			{
				return PlayerState.GetHighScore(branchName,index);
			}
			return Option.None;
		}

		public override string ToString()
		{
			return "[Name: " + FirstName + " ID: " + FacebookId + "]";
		}
	}
}
