/*
 * Sets the contract between the local-notification layer and its platform clients. A client is
 * initialized with settings and a listener, then schedules, lists and cancels notifications. The
 * listener raises events when a local or remote notification is opened, and it exposes handlers
 * that take raw string data for foreground and background arrival.
 */
using System;

namespace EasyMobile.Internal.Notifications
{
    internal interface ILocalNotificationClient
    {
        void Init(NotificationsSettings settings, INotificationListener listener);
        bool IsInitialized();
        void ScheduleLocalNotification(string id, DateTime triggerDate, NotificationContent content);
        void ScheduleLocalNotification(string id, TimeSpan delay, NotificationContent content);
        void ScheduleLocalNotification(string id, TimeSpan delay, NotificationContent content, NotificationRepeat repeat);
        /// <summary>
        /// Results arrive through the callback rather than as a return value.
        /// </summary>
        void GetPendingLocalNotifications(Action<NotificationRequest[]> callback);
        void CancelPendingLocalNotification(string id);
        void CancelAllPendingLocalNotifications();
        void RemoveAllDeliveredNotifications();
    }

    internal interface INotificationListener
    {
        event Action<LocalNotification> LocalNotificationOpened;
        event Action<RemoteNotification> RemoteNotificationOpened;
        string Name { get; }
        NativeNotificationHandler NativeNotificationFromForegroundHandler { get; }
        NativeNotificationHandler NativeNotificationFromBackgroundHandler { get; }
    }

    internal delegate void NativeNotificationHandler(string data);
}
