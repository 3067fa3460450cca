/*
 * Schedules the game's local notifications through the cross-platform native notification binding.
 * ScheduleNotifications cancels every pending local notification, then builds three one-shot
 * configs through NotificationConfigFactory. It hands each config to AddNotification, which
 * converts it to a platform notification and schedules it.
 */
using PathologicalGames;
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace DorlaRia
{
    public class LocalNotificationService : AbstractService, ILocalNotificationService
    {
        /// <summary>
        /// Both constants are set only on the Android-specific properties of each notification.
        /// </summary>
        public const string NOTIFICATION_TAG = "superblastpop";
        public const string LARGE_ICON = "large_notification_icon.png";

        public LocalNotificationService()
        { }

        public override void Start()
        { }

        public override void Cleanup(bool triggeredManually)
        { }

        public void AddNotification(NotificationConfig config)
        {
            CrossPlatformNotification notification = CreateNotification(config.Title, config.Body,
                config.Time);
            NPBinding.NotificationService.ScheduleLocalNotification(notification);
        }

        public void ScheduleNotifications()
        {
            // Cancelling first keeps repeated calls from stacking duplicate notifications.
            ClearNotifications();

            Option<string> playerName = GetPlayerName();

            // Zero keeps each notification at exactly the hours taken from GameConfig.
            float preponeByHours = 0;

            AddNotification(NotificationConfigFactory.CreateNotificationConfig(NotificationType.LivesFull, playerName, preponeByHours));
            AddNotification(NotificationConfigFactory.CreateNotificationConfig(NotificationType.SevenDays, playerName, preponeByHours));
            AddNotification(NotificationConfigFactory.CreateNotificationConfig(NotificationType.FourteenDays, playerName, preponeByHours));
        }

        /// <summary>
        /// Yields the first name only when the Facebook service exists, is logged in and has a main
        /// player; otherwise it returns None.
        /// </summary>
        private Option<string> GetPlayerName()
        {
            IFacebookService facebookService = ServiceLocator.Get<IFacebookService>();

            if (facebookService != null && facebookService.LoginState == LoginState.LoggedIn && facebookService.MainPlayer != null)
            {
                return facebookService.MainPlayer.FirstName;
            }

            return Option.None;
        }

        private void ClearNotifications()
        {
            NPBinding.NotificationService.CancelAllLocalNotification();
        }

        /// <summary>
        /// The title reaches only the Android content title, while the body serves as both the
        /// shared alert body and the Android ticker text. RepeatInterval NONE makes each
        /// notification fire once.
        /// </summary>
        private CrossPlatformNotification CreateNotification(string title, string body, DateTime time)
        {
            CrossPlatformNotification.AndroidSpecificProperties androidProps = new CrossPlatformNotification.AndroidSpecificProperties();
            androidProps.ContentTitle = title;
            androidProps.TickerText = body;
            androidProps.LargeIcon = LARGE_ICON;
            androidProps.Tag = NOTIFICATION_TAG;

            CrossPlatformNotification notification = new CrossPlatformNotification();
            notification.AlertBody = body;
            notification.FireDate = time;
            notification.RepeatInterval = eNotificationRepeatInterval.NONE;
            notification.AndroidProperties = androidProps;
            

            return notification;
        }
    }
}
