/*
 * Collects notification configs through AddNotification and schedules local notifications.
 */
using Alsanor.Foundation;

namespace DorlaRia
{
    public interface ILocalNotificationService : IService
    {
        void ScheduleNotifications();
        void AddNotification(NotificationConfig config);
    }
}
