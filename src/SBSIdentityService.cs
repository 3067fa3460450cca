/*
 * Manages the player's social sign-in. Google Play is the primary identity provider and Facebook a
 * secondary one, and both run through an IdentityService that answers HandleIdentityCallback with
 * either a result or a conflict. Login, SilentResignIn, TryFirstSignIn and AssociateFacebookId can
 * each lead to ValidateIdentities, which records whether the attempt was user-forced. The callback
 * uses that flag to persist a rejected first login and to track logins. A conflict waits in
 * IdentityConflict until ResolveStay or ResolveChange. Start must run before any validation,
 * because it loads persisted data and builds the providers.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using Alsanor.CoreServices.Identity;
using Alsanor.Lambda.Control;
using Alsanor.Lambda.Control.Monad;
using Alsanor.ScreenFlowService;
using Alsanor.Services;
using Alsanor.Services.Identity;
using static Alsanor.ThreadSafe.Unity3D;

namespace DorlaRia
{
    public class SBSIdentityService : AbstractService, ISocialdentityService
    {
        /// <summary>
        /// Last state set by an identity result or by Logout; the public getter also reports
        /// LoggedIn whenever Play Games is authenticated.
        /// </summary>
        private LoginState _loginState;

        private GooglePlayIdentityProvider _googlePlayIdentityProvider;
        private IIdentityProvider _primaryIdentityProvider;
        private FacebookIdentityProvider _facebookIdentityProvider;
        private IdentityService _identityService;

        /// <summary>
        /// Set for non-silent validations and cleared when a result, not a conflict, arrives, so
        /// later silent results neither persist a rejection nor track a login.
        /// </summary>
        private bool _currentValidationForced;
        /// <summary>
        /// Makes SilentResignIn validate at most once per service instance.
        /// </summary>
        private bool _didFirstTry;

        private DataStore<SBSIdentityServiceData> _store;
        private SBSIdentityServiceData _persistentData;

        #region ISocialdentityService implementation

        private event Action<LoginState> _LoginStateChanged = (a) => { };

        public event Action<LoginState> LoginStateChanged
        {
            add { _LoginStateChanged += value; }
            remove { _LoginStateChanged -= value; }
        }

        public LoginState LoginState
        {
            // Reports LoggedIn if either the stored state says so or the Play Games platform is
            // authenticated; otherwise LoggedOut.
            get { return _loginState == LoginState.LoggedIn || GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() ? LoginState.LoggedIn : LoginState.LoggedOut; }
            private set { _loginState = value; }
        }

        #endregion

        #region AbstractService implementation

        public override void Start()
        {
            LoadPersistentData();
            SetupIdentity();
        }

        /// <summary>
        /// Resets providers and event handlers but keeps the stored login state, persisted data and
        /// any pending IdentityConflict.
        /// </summary>
        public override void Cleanup(bool triggeredManually)
        {
            _googlePlayIdentityProvider = null;
            _primaryIdentityProvider = null;
            _facebookIdentityProvider = null;
            _identityService = null;

            _LoginStateChanged = (a) => { };
            _ConflictResolutionComplete = (a) => { };
        }

        #endregion

        #region ISocialdentityService implementation

        /// <summary>
        /// Does nothing unless the core service is authenticated, and validates silently only on
        /// the first qualifying call.
        /// </summary>
        public void SilentResignIn()
        {
            if(CanValidate() == false)
                return;

            if(_didFirstTry == false)
            {
                _didFirstTry = true;
                ValidateIdentities(silent: true);
            }
        }

        /// <summary>
        /// Skipped when core authentication is missing, a forced login was rejected earlier
        /// (persisted across sessions), or the player is already logged in.
        /// </summary>
        public void TryFirstSignIn()
        {
            if(CanValidate() == false)
                return;

            if(_persistentData.FirstLoginRejected == true)
                return;

            if(this.LoginState == LoginState.LoggedIn)
                return;

            Login();
        }

        /// <summary>
        /// Forced validation without the CanValidate check the other entry points make.
        /// </summary>
        public void Login()
        {
            ValidateIdentities(silent: false);
        }

        /// <summary>
        /// Signs out of Play Games, stores LoggedOut, notifies subscribers and tracks the logout.
        /// </summary>
        public void Logout()
        {
            JPDebug.AddBreadcrumb("SOCIAL ID SERVICE : SIGNING OUT ...");
            PlayGamesPlatform.Instance.SignOut();
            this.LoginState = LoginState.LoggedOut;
            _LoginStateChanged(this.LoginState);
            ServiceLocator.Get<ITrackingService>().TrackMetaState(
                new MetaStateTrackingData(string.Empty,
                    "identity",
                    "active",
                    "logout"));
        }

        private bool CanValidate()
        {
            return ServiceLocator.Get<ISBSCoreService>().state == AuthState.Authenticated;
        }

        /// <summary>
        /// Validates silently after setting the Facebook user, so the attempt does not count as
        /// forced.
        /// </summary>
        public void AssociateFacebookId(string id, string userName, string token = null)
        {
            _facebookIdentityProvider.setFacebookUser(id, userName, token);
            ValidateIdentities(silent: true);
        }

        /// <summary>
        /// Keeps the current identity by continuing with null; ResolveChange instead continues with
        /// the conflict's NewPassport. Both clear the pending conflict and do nothing when none is
        /// pending.
        /// </summary>
        public void ResolveStay()
        {
            if(this.IdentityConflict != null) {
                this.IdentityConflict.ContinueWith(null);
                this.IdentityConflict = null;
            }
        }

        public void ResolveChange()
        {
            if(this.IdentityConflict != null) {
                this.IdentityConflict.ContinueWith(IdentityConflict.NewPassport);
                this.IdentityConflict = null;
            }
        }

        private event Action<IdentityResult> _ConflictResolutionComplete = (a) => { };

        public event Action<IdentityResult> ConflictResolutionComplete
        {
            add { _ConflictResolutionComplete += value; }
            remove { _ConflictResolutionComplete -= value; }
        }

        #endregion

        private void SetupIdentity()
        {
            _googlePlayIdentityProvider = new GooglePlayIdentityProvider();
            _primaryIdentityProvider = _googlePlayIdentityProvider;
            _facebookIdentityProvider = new FacebookIdentityProvider();

            _identityService = new IdentityService(
                identityServiceIntegration: Alsanor.Services.SBS.IdentityServiceIntegration,
                primaryIdentityProvider: new PrimaryIdentityProvider(_primaryIdentityProvider),
                providers: new List<IIdentityProvider> { _facebookIdentityProvider },
                result: HandleIdentityCallback,
                persistentDataPath: Alsanor.ThreadSafe.Unity3D.Paths.ApplicationDataPath
            );
        }

        private void ValidateIdentities(bool silent)
        {
            JPDebug.LogInfo("SOCIAL ID SERVICE: validating");
            // Silent stays on the Google provider until ContinueWithIdentityResult sets it back to
            // true.
            _googlePlayIdentityProvider.Silent = silent;
            _currentValidationForced = !silent;
            _identityService.ValidateIdentities();
        }

        private void HandleIdentityCallback(Monad.Either<IdentityResult, IdentityConflict> resultOrConflict)
        {
            // Dispatches to the result branch or the conflict branch, depending on which side the
            // callback holds.
            resultOrConflict.From(
                result => ContinueWithIdentityResult(result),
                conflict => ResolveConflicts(conflict)
            );
        }

        private Alsanor.Lambda.Data.Unit ResolveConflicts(IdentityConflict conflict)
        {
            JPDebug.AddBreadcrumb("SOCIAL ID SERVICE: SHOULD RESOLVE CONFLICTS " + conflict.ConflictType);
            IdentityConflict = conflict;
            // The conflict stays pending until ResolveStay or ResolveChange is called.
            DorlaRia.API.LifeCycle.TryResolveIdentityConflict();
            return Alsanor.Lambda.Data.Unit.Default;
        }
        

        private Alsanor.Lambda.Data.Unit ContinueWithIdentityResult(IdentityResult result)
        {
            JPDebug.AddBreadcrumb("SOCIAL ID SERVICE: CONTINUE WITH SBS USER ID " + Alsanor.Services.SBS.Authentication.GetUserContext().user_id);
            this._googlePlayIdentityProvider.Silent = true;
            // Subscribers receive the result before the login state is updated.
            _ConflictResolutionComplete(result);

            // Example: the player presses login and the identity is unverified, so
            // FirstLoginRejected is saved and TryFirstSignIn stops prompting in later sessions.
            if(_currentValidationForced)
            {
                if(result == IdentityResult.IdentityUnverified || result == IdentityResult.NoPrimaryIdentity)
                {
                    JPDebug.AddBreadcrumb("SOCIAL ID SERVICE: FIRST LOGIN REJECTED -> PERSIST");
                    _persistentData.FirstLoginRejected = true;
                    _store.WriteData(_persistentData);
                }
            }

            // Only IdentityVerified is tracked as a login; the first-time and changed results are
            // not.
            if (_currentValidationForced && result == IdentityResult.IdentityVerified)
            {
                ServiceLocator.Get<ITrackingService>().TrackMetaState(
                    new MetaStateTrackingData(string.Empty,
                        "identity",
                        "active",
                        "login"));
            }

            _currentValidationForced = false;

            SetLoginStatus(result);

            return Alsanor.Lambda.Data.Unit.Default;
        }

        /// <summary>
        /// Results outside both lists leave the stored state unchanged, yet the event still fires
        /// with the current state.
        /// </summary>
        private void SetLoginStatus(IdentityResult result)
        {
            switch (result)
            {
                case IdentityResult.IdentityVerified:
                case IdentityResult.IdentityVerifiedFirstTime:
                case IdentityResult.IdentityChanged:
                case IdentityResult.IdentityChangedToNew:
                case IdentityResult.IdentityChangedFromNone:
                    this.LoginState = LoginState.LoggedIn;
                    break;
                case IdentityResult.IdentityUnverified:
                case IdentityResult.NoPrimaryIdentity:
                    this.LoginState = LoginState.LoggedOut;
                    break;
            }

            JPDebug.AddBreadcrumb("SOCIAL ID SERVICE: RESULT = " + result + " -> STATE = " + this.LoginState);

            _LoginStateChanged(this.LoginState);
        }

        private void LoadPersistentData()
        {
            _store = new DataStore<SBSIdentityServiceData>(SBSIdentityServiceData.BUCKET_NAME, SBSIdentityServiceData.VERSION);
            _persistentData = _store.ReadData();
            // When the store returns nothing, defaults are used, so FirstLoginRejected starts
            // false.
            if(_persistentData == null) {
                  _persistentData = new SBSIdentityServiceData();
            }        
        }

        /// <summary>
        /// Pending conflict from the last validation, or null when none is waiting.
        /// </summary>
        public IdentityConflict IdentityConflict { get; private set; }

        /// <summary>
        /// Saved through DataStore under this bucket name and version.
        /// </summary>
        private class SBSIdentityServiceData
        {
            public const int VERSION = 1;
            public const string BUCKET_NAME = "SBSIdentityServiceData";
            public bool FirstLoginRejected = false;
        }
    }
}
