// Stand-in for Simple Android Notifications: pending reminders are kept in memory and printed, not posted to Android.
using System;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications.Enums {
    public enum NotificationIcon { Event }
}

namespace Assets.SimpleAndroidNotifications {
    public record PendingNotification(DateTime due, string title, string message, Color smallIconColor, NotificationIcon icon);

    public static class NotificationManager {
        private static readonly List<PendingNotification> list = new List<PendingNotification>();

        public static IReadOnlyList<PendingNotification> pending => list;

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon icon) {
            // Entries stay listed after their due time; nothing in this stub posts them then or
            // removes them except CancelAll.
            list.Add(new PendingNotification(DateTime.Now + delay, title, message, smallIconColor, icon));
            Debug.Log("Notification scheduled in " + delay + ": " + title + " - " + message);
        }

        public static void CancelAll() {
            list.Clear();
        }
    }
}
