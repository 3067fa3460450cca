using Alsanor.Services;

namespace DorlaRia
{
    /// <summary>
    /// The SBS backend session. The service counts as authenticated while the SBS user context has
    /// a user id; authentication is tried at Start (when asked for) and again when a retry is
    /// scheduled. Start runs once, although the service is started when registered and again with
    /// all services.
    /// </summary>
    public class SBSCoreService : AbstractService, ISBSCoreService
    {
        private const float AUTH_RETRY_DELAY_IN_SECONDS = 30f;

        private readonly EnvironmentConfig _config;
        private readonly bool _authenticateOnStart;
        private bool _started;
        private int _retryActionID = -1;

        public AuthState state { get; private set; }

        public SBSCoreService(EnvironmentConfig config, bool authenticateOnStart)
        {
            _config = config;
            _authenticateOnStart = authenticateOnStart;
        }

        /// <summary>
        /// Null while no user is authenticated.
        /// </summary>
        public string UserID
        {
            get
            {
                UserContext userContext = SBS.Authentication.GetUserContext();
                return userContext != null ? userContext.user_id : null;
            }
        }

        public override void Start()
        {
            if (_started)
            {
                return;
            }

            _started = true;
            state = AuthState.NotAuthenticated;
            if (_authenticateOnStart)
            {
                Authenticate();
            }
        }

        public override void Cleanup(bool triggeredManually)
        {
            CancelRetry();
            _started = false;
            state = AuthState.NotAuthenticated;
        }

        /// <summary>
        /// Tries to authenticate again after a delay, unless authenticated already. A retry already
        /// waiting is replaced.
        /// </summary>
        public void ScheduleAuthRetry()
        {
            if (state == AuthState.Authenticated || !ServiceLocator.Has<IScheduler>())
            {
                return;
            }

            CancelRetry();
            _retryActionID = ServiceLocator.Get<IScheduler>().ScheduleAction(() =>
            {
                _retryActionID = -1;
                Authenticate();
            }, AUTH_RETRY_DELAY_IN_SECONDS, false);
        }

        private void Authenticate()
        {
            state = string.IsNullOrEmpty(UserID) ? AuthState.NotAuthenticated : AuthState.Authenticated;
            JPDebug.LogInfo(string.Format("SBSCoreService: game {0}, auth state {1}", _config.SBSGameId, state));
        }

        private void CancelRetry()
        {
            if (_retryActionID != -1 && ServiceLocator.Has<IScheduler>())
            {
                ServiceLocator.Get<IScheduler>().CancelAction(_retryActionID);
            }
            _retryActionID = -1;
        }
    }
}
