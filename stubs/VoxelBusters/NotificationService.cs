// Voxel Busters Cross Platform Native Plugins stand-in: NPBinding and its NotificationService. A scheduled
// local notification is kept in a list (by id) that can be read back and cancelled; nothing is shown, but
// each one scheduled or cancelled is written as one log line.
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		private static readonly NotificationService _notificationService = new NotificationService();

		public static NotificationService NotificationService
		{
			get { return _notificationService; }
		}
	}

	public class NotificationService
	{
		private int _nextId;
		private readonly Dictionary<string, CrossPlatformNotification> _scheduled = new Dictionary<string, CrossPlatformNotification>();

		/// <summary>The notifications scheduled and not cancelled, by the id that scheduling returned.</summary>
		public IReadOnlyDictionary<string, CrossPlatformNotification> ScheduledLocalNotifications
		{
			get { return _scheduled; }
		}

		public string ScheduleLocalNotification(CrossPlatformNotification notification)
		{
			_nextId++;
			string id = _nextId.ToString();
			_scheduled.Add(id, notification);
			UnityEngine.Debug.Log("Notification " + id + " scheduled for " + notification.FireDate.ToString("yyyy-MM-dd HH:mm:ss") + ": " + notification.AndroidProperties.ContentTitle + " / " + notification.AlertBody);
			return id;
		}

		public void CancelLocalNotification(string notificationID)
		{
			if (_scheduled.Remove(notificationID))
			{
				UnityEngine.Debug.Log("Notification " + notificationID + " cancelled");
			}
		}

		public void CancelAllLocalNotification()
		{
			foreach (string id in _scheduled.Keys)
			{
				UnityEngine.Debug.Log("Notification " + id + " cancelled");
			}
			_scheduled.Clear();
		}
	}
}
