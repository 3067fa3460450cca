// Alsanor framework stand-in: the identity service (sign-in providers checked against the SBS
// backend). Offline there is no identity: no provider signs in, and validation reports
// NoPrimaryIdentity (IdentityUnverified if the primary provider did give an identity).
// The type Monad lives here, not in Alsanor.Lambda.Control (where a namespace of that name is), so
// that the game's "Monad.Either" and "Monad.Maybe.Return" bind through "using Alsanor.Services.Identity".
using System;
using System.Collections.Generic;
using Alsanor.Lambda.Control.Monad;

namespace Alsanor.Services.Identity
{
	public delegate void AuthenticationResultHandler(Maybe<Identity> identity);

	public interface IIdentityProvider
	{
		string Id { get; }
		void Authenticate(AuthenticationResultHandler resultHandler);
	}

	public class Passport
	{
		public string UserId;
		public string UserName;
		public string ProviderId;
	}

	public class Identity
	{
		public IIdentityProvider IdentityProvider;
		public Passport Passport;
	}

	public enum IdentityResult
	{
		IdentityVerified,
		IdentityVerifiedFirstTime,
		IdentityUnverified,
		IdentityChanged,
		IdentityChangedToNew,
		IdentityChangedFromNone,
		NoPrimaryIdentity
	}

	public enum ConflictType
	{
		OldIdStateVsNewId,
		OldIdStateVsNewIdState,
		OldStateVsNewIdState
	}

	/// <summary>
	/// Two identities with different saved states; only the backend reports one, so offline none
	/// arises.
	/// </summary>
	public class IdentityConflict
	{
		public ConflictType ConflictType;
		public Maybe<Passport> CurrentPassport;
		public Maybe<string> NewStateId;
		public Passport NewPassport;

		/// <summary>
		/// Would tell the backend which identity to keep (null: the current one).
		/// </summary>
		public void ContinueWith(Passport passport)
		{
		}
	}

	public static class Monad
	{
		public class Either<L, R>
		{
			private readonly bool _isLeft;
			private readonly L _left;
			private readonly R _right;

			private Either(bool isLeft, L left, R right)
			{
				_isLeft = isLeft;
				_left = left;
				_right = right;
			}

			internal static Either<L, R> Left(L left)
			{
				return new Either<L, R>(true, left, default(R));
			}

			internal static Either<L, R> Right(R right)
			{
				return new Either<L, R>(false, default(L), right);
			}

			public TResult From<TResult>(Func<L, TResult> left, Func<R, TResult> right)
			{
				return _isLeft ? left(_left) : right(_right);
			}
		}

		public static class Maybe
		{
			public static Maybe<T> Return<T>(T value)
			{
				return Alsanor.Lambda.Control.Monad.Maybe.Return(value);
			}
		}
	}

	public class PrimaryIdentityProvider
	{
		public readonly IIdentityProvider Provider;

		public PrimaryIdentityProvider(IIdentityProvider provider)
		{
			Provider = provider;
		}
	}

	/// <summary>
	/// Holds the Facebook user it is given; it signs in as that user.
	/// </summary>
	public class FacebookIdentityProvider : IIdentityProvider
	{
		private Identity _identity;

		public string Id
		{
			get { return "facebook"; }
		}

		public void setFacebookUser(string id, string userName, string token)
		{
			_identity = new Identity
			{
				IdentityProvider = this,
				Passport = new Passport { UserId = id, UserName = userName, ProviderId = Id }
			};
		}

		public void Authenticate(AuthenticationResultHandler resultHandler)
		{
			resultHandler(Maybe.Return(_identity));
		}
	}

	public class IdentityService
	{
		private readonly PrimaryIdentityProvider _primaryIdentityProvider;
		private readonly Action<Monad.Either<IdentityResult, IdentityConflict>> _result;

		public IdentityService(SbsIdentityIntegration identityServiceIntegration, PrimaryIdentityProvider primaryIdentityProvider,
			List<IIdentityProvider> providers, Action<Monad.Either<IdentityResult, IdentityConflict>> result, string persistentDataPath)
		{
			_primaryIdentityProvider = primaryIdentityProvider;
			_result = result;
		}

		/// <summary>
		/// Asks the primary provider; no backend can verify what it gives.
		/// </summary>
		public void ValidateIdentities()
		{
			_primaryIdentityProvider.Provider.Authenticate(identity =>
				_result(Monad.Either<IdentityResult, IdentityConflict>.Left(
					Maybe.ValueOr(identity, null) == null ? IdentityResult.NoPrimaryIdentity : IdentityResult.IdentityUnverified)));
		}
	}
}

namespace Alsanor.CoreServices.Identity
{
	using Alsanor.Services.Identity;

	/// <summary>
	/// Google Play Games sign-in: never signed in, silent or not.
	/// </summary>
	public class GooglePlayIdentityProvider : IIdentityProvider
	{
		public bool Silent { get; set; }

		public string Id
		{
			get { return "google_play"; }
		}

		public void Authenticate(AuthenticationResultHandler resultHandler)
		{
			resultHandler(Monad.Maybe.Return<Alsanor.Services.Identity.Identity>(null));
		}
	}
}
