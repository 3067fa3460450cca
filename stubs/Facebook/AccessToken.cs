// Facebook SDK for Unity stand-in: AccessToken (there is never a current token, as no one is logged in).
namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken
		{
			get { return null; }
		}

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
	}
}
