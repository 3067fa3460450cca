// Google Play Games plugin stand-in: PlayGamesPlatform, never authenticated.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform _instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance
		{
			get { return _instance; }
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		public void SignOut()
		{
		}
	}
}
