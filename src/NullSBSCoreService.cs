namespace DorlaRia
{
    /// <summary>
    /// SBS core service of a game-scene-only run: never authenticated, no user, no retries.
    /// </summary>
    public class NullSBSCoreService : NullServiceBase, ISBSCoreService
    {
        public NullSBSCoreService()
        {
        }

        public AuthState state
        {
            get { return AuthState.NotAuthenticated; }
        }

        public string UserID
        {
            get { return string.Empty; }
        }

        public void ScheduleAuthRetry()
        {
        }
    }
}
