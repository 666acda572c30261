using System;
using elbeRo.Platform;
using elbeRo.Singleton;
using CYVATRA.Game.Costumes;
using CYVATRA.Platform.PushNotifications;
using CYVATRA.Platform.PushNotifications.Components;
using CYVATRA.Shop;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Dialogues.PrizeWheel;

namespace CYVATRA
{
    /// <summary>
    /// The rewards given outside the shows: the daily login bonus (the day counts up on each day
    /// played in a row and starts over at 1 after a missed day), then the prize wheel, and the
    /// costume a push notification promises.
    /// </summary>
    public class RewardManager : MonoBehaviourSingleton<RewardManager>
    {
        public const string DayKey = "DailyLoginBonus.Day";
        public const string LastLoginKey = "DailyLoginBonus.LastLogin";

        /// <summary>
        /// The first call of a day counts the day and shows its bonus, then the wheel when it is
        /// ready; later calls that day do nothing.
        /// </summary>
        public void ShowDailyLogin()
        {
            int day;
            if (!TryAdvanceLoginDay(DateTime.Today, out day))
                return;

            if (DailyLoginBonusDialogue.Instance)
                DailyLoginBonusDialogue.Instance.Show(day, () => ShowPrizeWheel(day));
            else
                ShowPrizeWheel(day);
        }

        /// <summary>
        /// False when today was counted already; otherwise day is today's number in the row.
        /// </summary>
        public static bool TryAdvanceLoginDay(DateTime today, out int day)
        {
            DateTime last = PlayerPrefsManager.GetDateTime(LastLoginKey, DateTime.MinValue).Date;
            day = PlayerPrefsManager.GetInt(DayKey, 0);
            if (last == today.Date)
                return false;

            day = last == today.Date.AddDays(-1) ? day + 1 : 1;
            PlayerPrefsManager.SetInt(DayKey, day);
            PlayerPrefsManager.SetDateTime(LastLoginKey, today.Date);
            return true;
        }

        private void ShowPrizeWheel(int day)
        {
            if (UIPrizeWheelDialog.Instance && (UIPrizeWheelDialog.IsWheelAvailable() || PlayerPrefsManager.GetBool(PrizeWheelReward.FreeSpinAvailableKey)))
                UIPrizeWheelDialog.Instance.Show(day);
        }

        /// <summary>
        /// Going to the background schedules the database's notifications from now (one that was shown
        /// goes again only when it is recurring); coming back runs those that came due meanwhile.
        /// </summary>
        private void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                ProcessCostumePushNotifications();
                return;
            }
            PushNotificationManager.CancelAllNotifications();
            foreach (PushNotificationSettings notification in PushNotificationDatabase.GetNotifications(n => true))
            {
                if (notification.WasShown)
                    notification.Reset();
                if (!notification.WasShown)
                    PushNotificationManager.SetupNotification(notification, notification.Duration);
            }
        }

        /// <summary>
        /// Runs the costume notifications that have come due and were not handled yet.
        /// </summary>
        public void ProcessCostumePushNotifications()
        {
            foreach (PushNotificationSettings notification in PushNotificationDatabase.GetNotifications(n => n.GetComponent<CostumeComponent>() != null))
            {
                if (notification.WasShown && !notification.WasBehaviourExecuted)
                    notification.ExecuteBehaviour();
            }
        }

        /// <summary>
        /// The cheapest visible costume the player does not own, or null.
        /// </summary>
        public CostumeItem GetCostumeReward()
        {
            return ShopManager.GetTryOutCostume(true, false);
        }

        public void ShowCostumePushNotificationReward(CostumeItem costume)
        {
            CostumeManager.BuyCostume(costume);
            if (CostumeRewardDialogue.Instance)
                CostumeRewardDialogue.Instance.Show(costume);
        }
    }
}
