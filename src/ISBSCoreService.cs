/*
 * Exposes the core service's auth state and user id, and schedules auth retries.
 */
using static Alsanor.Services.SBS;

namespace DorlaRia
{
    public interface ISBSCoreService : IService
    {
        AuthState state { get; }
        string UserID { get; }
        void ScheduleAuthRetry();
    }
}
