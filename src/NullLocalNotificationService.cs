/*
 * Satisfies the local notification service while ignoring both scheduling and added notification
 * configs.
 */
namespace DorlaRia
{
	public class NullLocalNotificationService : NullServiceBase, ILocalNotificationService
	{
		public NullLocalNotificationService()
		{
		}

		public void ScheduleNotifications()
		{
		}

		public void AddNotification(NotificationConfig config)
		{
		}
	}
}
