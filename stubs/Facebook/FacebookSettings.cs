// Facebook SDK for Unity stand-in: FacebookSettings (no app is configured).
namespace Facebook.Unity
{
	public static class FacebookSettings
	{
		public static string AppId
		{
			get { return string.Empty; }
		}
	}
}
