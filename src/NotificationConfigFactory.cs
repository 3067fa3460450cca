/*
 * Builds the title, body and fire time for each local notification type from localized text and
 * GameConfig delays.
 */
using PathologicalGames;
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace DorlaRia
{
    /// <summary>
    /// Immutable value passed from the factory to the notification service; Time is an absolute
    /// local time.
    /// </summary>
    public struct NotificationConfig
    {
        public readonly string Title;
        public readonly string Body;
        public readonly DateTime Time;

        public NotificationConfig(string title, string body, DateTime time)
        {
            this.Title = title;
            this.Body = body;
            this.Time = time;
        }
    }

    public static class NotificationConfigFactory
    {
        /// <summary>
        /// In hours, which is 72 seconds; the floor for every computed delay.
        /// </summary>
        public const float MIN_ETA = 0.02f;

        public static NotificationConfig CreateNotificationConfig(NotificationType type, Option<string> playerName, float preponeByHours)
        {
            string title = LocalizationHelper.GetNotificationTitle(type);
            string body = LocalizationHelper.GetNotificationBody(type, playerName);
            float hoursUntilNotification;

            Option<GameConfig> maybeConfig = ServiceLocator.Get<IConfigService>().GetConfig<GameConfig>();

            // The switch reads maybeConfig.Value for every listed type, so a GameConfig must be
            // registered.
            JPDebug.Assert(maybeConfig.HasValue, "NotificationConfigFactory: No gameconfig found.");

            // Each type reads its own hour setting from GameConfig minus preponeByHours; types
            // without a case fire after MIN_ETA.
            switch (type)
			{
                case NotificationType.FactoryFull:
                    hoursUntilNotification = maybeConfig.Value.FactoryNotificationInHours - preponeByHours;
                    break;
                case NotificationType.LivesFull:
                    hoursUntilNotification = maybeConfig.Value.LivesNotificationInHours - preponeByHours;
                    break;
                case NotificationType.SevenDays:
                    hoursUntilNotification = maybeConfig.Value.RetentionOneNotificationInHours - preponeByHours;
                    break;
                case NotificationType.FourteenDays:
                    hoursUntilNotification = maybeConfig.Value.RetentionTwoNotificationInHours - preponeByHours;
                    break;
                default:
                    hoursUntilNotification = MIN_ETA;
                    break;
            }

            // Negative or tiny delays are raised to MIN_ETA. LivesNotificationInHours 5 with
            // preponeByHours 1 gives 4 hours from now, but preponeByHours 6 gives -1, which is
            // clamped to 72 seconds.
            DateTime notificationStartTime = DateTime.Now.AddHours(Mathf.Max(hoursUntilNotification, MIN_ETA));

            return new NotificationConfig(title, body, notificationStartTime);
        }
    }
}
