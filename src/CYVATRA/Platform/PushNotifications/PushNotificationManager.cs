/*
 * Schedules and cancels local notifications through PlatformUtils. The id the platform returns is
 * kept in player prefs under the settings' Id, so SetupNotification must run before
 * CancelNotification can target that notification.
 */
using System;
using System.Collections.Generic;
using elbeRo;
using elbeRo.Localization;
using elbeRo.Platform;
using elbeRo.Singleton;
using UnityEngine;

namespace CYVATRA.Platform.PushNotifications
{
    public sealed class PushNotificationManager : MonoBehaviourSingleton<PushNotificationManager>
    {
        protected override void OnAwake()
        {
            base.OnAwake();
        }

        public static void SetupNotification(PushNotificationSettings notification, TimeSpan timeFromNow)
        {
            // The delay is cast to whole seconds and any fraction is dropped, so 90.9 seconds
            // schedules at 90.
            int id = PlatformUtils.ScheduleNotification(
				(long) timeFromNow.TotalSeconds,
				Localizer.Get(notification.Title),
				notification.LocalizedMessage,
				"default",
				string.Empty,
				string.Empty,
				"small_icon",
				"large_icon"
			);

            // Records the local due time that PushNotificationSettings.WasShown later compares
            // against.
            notification.TimeScheduled = DateTime.Now + timeFromNow;

            StoreNotificationId(notification.Id, id);
        }

        public static void CancelNotification(PushNotificationSettings notification)
        {
            // If no id was stored, the lookup yields -1 and that value is passed to the platform
            // as is; TimeScheduled is left unchanged.
            PlatformUtils.CancelNotification(RetrieveNotificationId(notification.Id));
        }

        public static void CancelAllNotifications()
        {
            List<PushNotificationSettings> notifications = PushNotificationDatabase.GetNotifications(
                n => true
            );

            for (int i = 0; i < notifications.Count; i++)
            {
                PlatformUtils.CancelNotification(RetrieveNotificationId(notifications[i].Id));
            }
        }

        private static void StoreNotificationId(string key, int value)
        {
            PlayerPrefsManager.SetInt(key, value);
        }

        private static int RetrieveNotificationId(string key)
        {
            return PlayerPrefsManager.GetInt(key, -1);
        }
    }
}
