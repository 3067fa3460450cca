// Alsanor framework stand-in: the SBS backend's entry point. No run reaches the server: the user is
// never authenticated, the key-value store answers offline, the identity integration has no identity,
// and the config service serves the configs shipped with the game.
using Alsanor.Services.ConfigService;
using Alsanor.Services.KeyValueStore;

namespace Alsanor.Services
{
	public static class SBS
	{
		private static SbsConfigService _configService;

		public static ISbsKeyValueStore KeyValueStore { get; } = new SbsKeyValueStore();

		public static SbsIdentityIntegration IdentityServiceIntegration { get; } = new SbsIdentityIntegration();

		public static SbsAuthentication Authentication { get; } = new SbsAuthentication();

		public static SbsConfigService GetConfigService()
		{
			if (_configService == null)
				_configService = new SbsConfigService();
			return _configService;
		}
	}

	/// <summary>
	/// Never authenticated: the user context has no user id.
	/// </summary>
	public class SbsAuthentication
	{
		public UserContext GetUserContext()
		{
			return new UserContext();
		}
	}

	public class UserContext
	{
		public string user_id;
	}

	/// <summary>
	/// The link between the identity service and the SBS backend; offline it knows no identity.
	/// </summary>
	public class SbsIdentityIntegration
	{
	}
}
