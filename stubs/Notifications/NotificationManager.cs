// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications.NotificationManager): nothing is
// shown; each notification sent is kept in a static list of scheduled notifications, and CancelAll clears it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        /// <summary>
        /// The notifications sent and not cancelled, oldest first.
        /// </summary>
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        static int lastId;

        /// <summary>
        /// The icon is the project's NotificationIcon enum (declared in the game's code), taken here as an Enum.
        /// </summary>
        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, Enum smallIcon)
        {
            Scheduled.Add(new ScheduledNotification
            {
                Id = ++lastId,
                Delay = delay,
                Title = title,
                Message = message,
                SmallIconColor = smallIconColor,
                SmallIcon = smallIcon
            });
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }

    /// <summary>
    /// One notification as it was sent.
    /// </summary>
    public class ScheduledNotification
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public Color SmallIconColor;
        public Enum SmallIcon;
    }
}
