/*
 * Exposes a help notification count with a change event, and shows the FAQ.
 */
using System;

namespace DorlaRia
{
    public interface IHelpService : IService
    {
        event Action OnNotificationCountUpdated;
        int NotificationCount { get; }
        void ShowFAQ();
    }
}
