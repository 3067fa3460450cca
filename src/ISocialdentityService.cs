using System;
using Alsanor.Services.Identity;

namespace DorlaRia
{
    /// <summary>
    /// The player's social identity (Google Play and Facebook sign-in) and the conflict between
    /// two accounts that a sign-in can raise. ("Socialdentity" is spelled so at every use.)
    /// </summary>
    public interface ISocialdentityService : IService
    {
        event Action<LoginState> LoginStateChanged;
        event Action<IdentityResult> ConflictResolutionComplete;

        LoginState LoginState { get; }
        IdentityConflict IdentityConflict { get; }

        void SilentResignIn();
        void TryFirstSignIn();
        void Login();
        void Logout();
        void AssociateFacebookId(string id, string userName, string token = null);
        void ResolveStay();
        void ResolveChange();
    }
}
