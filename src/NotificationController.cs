/*
 * Schedules local device notifications for daily challenges and a launch sale once the player has
 * opted in through a popup. startNotificationCycle asks for pending notifications asynchronously;
 * the callback cancels those due too soon and schedules a new daily challenge notification unless
 * one is already far enough ahead. Until the player accepts, setupNotifications offers the opt-in
 * popup, then skips two calls before offering it again. Acceptance initializes notifications,
 * schedules both kinds and saves player data. Each notification stores its kind under the
 * CHALLENGE_TYPE key of its user info, which is how pending ones are told apart.
 */
using EasyMobile;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationController : CnCController 
{
    /// <summary>
    /// In hours: a pending non-sale notification due sooner than this is cancelled.
    /// </summary>
    public const int MAX_TIME_AFTER_OPEN_CAN_BE_NOTIFIED = 4;
    /// <summary>
    /// In hours: the sale notification fires this long before the sale ends, and is not scheduled
    /// if less time is left.
    /// </summary>
    public const int MIN_TIME_SALE_LEFT_TO_NOTIFY = 6;

    public const string CHALLENGE_TYPE = "CHALLENGE_TYPE";

    public const string DAILY_CHALLENGE_NOTIFICATION_KEY = "DAILY_CHALLENGE";
    public const string LAUNCH_SALE_KEY = "LAUNCH_SALE";

    /// <summary>
    /// Starts true and is cleared when the pending scan finds a daily challenge notification still
    /// far enough off; it decides whether a new one is scheduled.
    /// </summary>
    bool m_prepareDailyChallengeNotification;
    GenericPopupChoice m_optInNotificationsPopup;
    string[] DAILY_CHALLENGE_TITLES = new string[]{ "Delicious New Challenges",
                                                "New Daily Challenges Available"};
    string[] DAILY_CHALLENGE_BODYS = new string[]{ "We just took some fresh new challenges out of the oven! 🍪",
                                                    "These new challenges sure are sugary! 🍡",
                                                    "Can you complete all the daily challenges today? 🍫",
                                                    "We donut want you to miss out on these challenges today! 🍩"};

    public override void initialize()
    {
        base.initialize();

        // Notifications are initialized here only for players who already opted in; the others get
        // it in acceptedOptInNotifications.
        if (m_dataController.playerData.initialNotificationOptInGiven)
        {
            Notifications.Init();
        }
    }

    /// <summary>
    /// Start Notification, check if pending and then schedule
    /// </summary>
    public void startNotificationCycle()
    {
        m_prepareDailyChallengeNotification = true;
        // The result arrives later in OnPendingNotificationsRecieved, which does the scheduling.
        Notifications.GetPendingLocalNotifications(OnPendingNotificationsRecieved);
    }

    /// <summary>
    /// Deal with Pending Notifications
    /// </summary>
    /// <param name="pendingRequests">The Current Pending Notifications</param>
    private void OnPendingNotificationsRecieved(NotificationRequest[] pendingRequests)
    {
        m_prepareDailyChallengeNotification = true;
        for (int i = 0; i < pendingRequests.Length; i++)
        {
            NotificationRequest tNR = pendingRequests[i];
            // Each pending notification is expected to carry a CHALLENGE_TYPE entry; both kinds
            // built in this class add one.
            string tChallenge = tNR.content.userInfo[CHALLENGE_TYPE].ToString();
            bool tIsLaunchSale = tChallenge.Equals(LAUNCH_SALE_KEY);
            // Launch sale notifications are kept whatever their trigger time.
            if (tIsLaunchSale)
            {
                continue;
            }

            bool tIsDailyChallengeNotif = tChallenge.Equals(DAILY_CHALLENGE_NOTIFICATION_KEY);
            var t_hoursAway = (tNR.nextTriggerDate - DateTime.Now).TotalHours;
            // Triggers already past give negative hours and are cancelled too; for example, one
            // due in 3 hours is cancelled and one due in 20 hours is kept.
            if (t_hoursAway < MAX_TIME_AFTER_OPEN_CAN_BE_NOTIFIED)
            {
                Notifications.CancelPendingLocalNotification(tNR.id);
            }
            else if (tIsDailyChallengeNotif)
            {
                // A daily challenge notification that is kept means no duplicate gets scheduled.
                m_prepareDailyChallengeNotification = false;
            }
        }
        if (m_prepareDailyChallengeNotification)
        {
            prepareDailyChallengeNotification();
        }
    }

    void prepareDailyChallengeNotification()
    {
        NotificationContent challenges = new NotificationContent();
        challenges.title = DAILY_CHALLENGE_TITLES[UnityEngine.Random.Range(0, DAILY_CHALLENGE_TITLES.Length)];
        challenges.body = DAILY_CHALLENGE_BODYS[UnityEngine.Random.Range(0, DAILY_CHALLENGE_BODYS.Length)];
        challenges.userInfo = new Dictionary<string, object>();
        challenges.userInfo.Add(CHALLENGE_TYPE, DAILY_CHALLENGE_NOTIFICATION_KEY);
        DateTime a_date = DateTime.Now.AddDays(1);
        // Fires at 11:00 local time the next day: at 23:30 on the 5th it is set for 11:00 on the
        // 6th.
        DateTime t_time = new DateTime(a_date.Year, a_date.Month, a_date.Day, 11, 00, 00);
        Notifications.ScheduleLocalNotification(t_time, challenges);
    }

    void prepareLaunchSaleNotification()
    {
        LaunchSaleData o_data = m_dataController.playerData.launchSaleData;
        if (!o_data.purchased && !o_data.disabled) {
            // timeLeft is used as the absolute tick time at which the sale ends, so this is the
            // remaining time in ticks.
            long t_difference = o_data.timeLeft - DateTime.Now.Ticks;
            if (t_difference >= MIN_TIME_SALE_LEFT_TO_NOTIFY * TimeSpan.TicksPerHour)
            {
                NotificationContent a_notification = new NotificationContent();
                a_notification.title = "Launch Sale Ending!";
                a_notification.body = "Login now to get 50% off!";
                a_notification.userInfo = new Dictionary<string, object>();
                a_notification.userInfo.Add(CHALLENGE_TYPE, LAUNCH_SALE_KEY);
                // Equals the sale end minus 6 hours: with 10 hours left the notification fires in
                // 4 hours, and with 5 hours left the check above skips it.
                DateTime t_time = new DateTime(DateTime.Now.Ticks + t_difference - MIN_TIME_SALE_LEFT_TO_NOTIFY * TimeSpan.TicksPerHour);
                Notifications.ScheduleLocalNotification(t_time, a_notification);
            }
        }
    }

	public void setupNotifications()
    {
        if (!m_dataController.playerData.initialNotificationOptInGiven)
        {
            // With the counter at 0 the popup opens and the counter is reset to 2; the next two
            // calls count down to 0, so the popup opens again on the third call after that.
            if (m_dataController.playerData.nextTimeAskForNotificationPopup > 0)
            {
                m_dataController.playerData.nextTimeAskForNotificationPopup--;
            }
            else
            {
                m_dataController.playerData.nextTimeAskForNotificationPopup = 2;
                m_optInNotificationsPopup = m_viewController.open<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE);
                m_optInNotificationsPopup.setPopupInfo("EVENT NOTIFICATIONS", "Get notified when daily challenges and spooky events are available to play!", false);
                m_optInNotificationsPopup.closeAction += refuseOptInNotifications;
                m_optInNotificationsPopup.continueAction += acceptedOptInNotifications;
            }
        }
    }

    void refuseOptInNotifications()
    {
        // Handlers are removed on either answer so that reopening the popup does not stack them;
        // the opt-in flag stays unset, so the player is asked again later.
        m_optInNotificationsPopup.closeAction -= refuseOptInNotifications;
        m_optInNotificationsPopup.continueAction -= acceptedOptInNotifications;
    }

    void acceptedOptInNotifications()
    {
        Notifications.Init();
        m_optInNotificationsPopup.closeAction -= refuseOptInNotifications;
        m_optInNotificationsPopup.continueAction -= acceptedOptInNotifications;
        // Setting and saving this flag makes initialize call Notifications.Init on later starts
        // and stops the popup being offered.
        m_dataController.playerData.initialNotificationOptInGiven = true;
        prepareDailyChallengeNotification();
        prepareLaunchSaleNotification();
        m_dataController.save();
    }
}
