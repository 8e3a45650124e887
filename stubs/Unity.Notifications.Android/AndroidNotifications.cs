// Stand-in for Unity Mobile Notifications (Android): keeps the registered channels and the
// scheduled notifications in memory so they can be read back; nothing is shown.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance
    {
        None,
        Low,
        Default,
        High,
    }

    public class AndroidNotificationChannel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Importance Importance { get; set; }
    }

    public class AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
        public DateTime FireTime { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        public static readonly Dictionary<string, AndroidNotificationChannel> Channels = new Dictionary<string, AndroidNotificationChannel>();
        public static readonly List<AndroidNotification> Scheduled = new List<AndroidNotification>();

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            Channels[channel.Id] = channel;
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            Scheduled.Add(notification);
            UnityEngine.Debug.Log("[Notification] " + channelId + " at " + notification.FireTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + notification.Title);
            // The id returned is the count of scheduled notifications, so ids repeat after
            // CancelAllNotifications; the real package gives each notification its own id.
            return Scheduled.Count;
        }

        public static void CancelAllNotifications()
        {
            Scheduled.Clear();
        }
    }
}
