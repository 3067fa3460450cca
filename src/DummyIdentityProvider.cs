/*
 * Hands back a preset identity: SetPassport stores an Identity whose passport reports this
 * provider's fixed id "game_center", and each Authenticate call passes that stored identity to the
 * handler, wrapped in a Maybe.
 */
using Alsanor.Services.Identity;
using Alsanor.Lambda.Control;

namespace DorlaRia
{
	public class DummyIdentityProvider : IIdentityProvider
	{
		Identity _identity;

		public DummyIdentityProvider()
		{
		}

		public void SetPassport(string userId, string userName)
		{
			_identity = new Identity
			{
				IdentityProvider = this,
				Passport = new Passport
				{
					UserId = userId,
					UserName = userName,
					ProviderId = Id
				}
			};
		}

		public string Id 
		{ 
			get { return "game_center"; } 
		}
		
		public void Authenticate (AuthenticationResultHandler resultHandler)
		{
			// Returns whatever SetPassport last stored, so before the first SetPassport call the
			// value wrapped here is null.
			resultHandler(Monad.Maybe.Return(_identity));
		}
	}
}
