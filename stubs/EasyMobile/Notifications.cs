// Stand-in for EasyMobile's local Notifications: the pending requests are kept in memory, as the system keeps them, until their trigger date passes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EasyMobile
{
    public class NotificationContent
    {
        public string title;
        public string body;
        public Dictionary<string, object> userInfo;
    }

    /// <summary>A scheduled notification that the system has not delivered yet.</summary>
    public class NotificationRequest
    {
        public readonly string id;
        public readonly NotificationContent content;
        public readonly DateTime nextTriggerDate;

        internal NotificationRequest(string id, NotificationContent content, DateTime nextTriggerDate)
        {
            this.id = id;
            this.content = content;
            this.nextTriggerDate = nextTriggerDate;
        }
    }

    /// <summary>The module's settings (only named by the notification client interface).</summary>
    public class NotificationsSettings
    {
    }

    /// <summary>A delivered local notification the user opened (only named by the listener interface).</summary>
    public class LocalNotification
    {
    }

    /// <summary>A delivered remote notification the user opened (only named by the listener interface).</summary>
    public class RemoteNotification
    {
    }

    public static class Notifications
    {
        private static readonly List<NotificationRequest> s_pending = new List<NotificationRequest>();
        private static int s_nextId = 1;

        public static void Init()
        {
            Debug.Log("Notifications: initialized, the player allows notifications");
        }

        /// <summary>Schedules a notification at triggerDate (local time) and returns its id.</summary>
        public static string ScheduleLocalNotification(DateTime triggerDate, NotificationContent content)
        {
            // The system keeps its own copy of the content.
            NotificationContent copy = new NotificationContent
            {
                title = content.title,
                body = content.body,
                userInfo = content.userInfo == null ? new Dictionary<string, object>() : new Dictionary<string, object>(content.userInfo)
            };
            string id = (s_nextId++).ToString();
            s_pending.Add(new NotificationRequest(id, copy, triggerDate));
            Debug.Log("Notifications: '" + content.title + "' scheduled for " + triggerDate.ToString("yyyy-MM-dd HH:mm") + " (id " + id + ")");
            return id;
        }

        /// <summary>Gives the callback the requests whose trigger date has not passed; the others were delivered.</summary>
        public static void GetPendingLocalNotifications(Action<NotificationRequest[]> callback)
        {
            s_pending.RemoveAll(r => r.nextTriggerDate <= DateTime.Now);
            callback(s_pending.ToArray());
        }

        public static void CancelPendingLocalNotification(string id)
        {
            s_pending.RemoveAll(r => r.id == id);
        }
    }
}
