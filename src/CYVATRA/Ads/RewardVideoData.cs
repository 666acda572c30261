/*
 * Counts rewarded videos watched per ad location per day, in cloud-saved counters whose keys
 * include the location name. ActivateFor must run first: it sets the static keys and daily limit
 * that the other methods read. A call for one location therefore replaces the state of the
 * previous one. IsDailyLimitReached first starts a new day when the saved start date differs from
 * today's short date string, then compares the stored count with the limit.
 */
using System.Collections.Generic;
using CYVATRA.GameLogic;
using UnityEngine;

namespace CYVATRA.Ads
{
    public static class RewardVideoData
    {
        private static string videoCountKey = string.Empty;
        private static string videoCountStartDateKey = string.Empty;
        private static int videoDailyLimit = 0;
        private static AdLocation adLocation = AdLocation.None;
        private static string savedDate = string.Empty;

        public static void ActivateFor(AdLocation location)
        {
            // Clearing the cached date makes the next date check read the new location's start
            // date.
            savedDate = string.Empty;
            adLocation = location;

            // Keys take the form Ads.RewardedVideo.<location>.Count and
            // Ads.RewardedVideo.<location>.StartDate.
            videoCountKey = "Ads.RewardedVideo." + location.ToString() + ".Count";
            videoCountStartDateKey = "Ads.RewardedVideo." + location.ToString() + ".StartDate";

            List<RewardedVideoLimits> videoLimitsList = GameSettings.RewardedVideoLimits;
            videoDailyLimit = videoLimitsList.Find(limit => limit.adLocation == adLocation).dailyLimit;
        }

        public static bool IsDailyLimitReached()
        {
            CheckDailyLimitDate();

            int currentCount = CloudSave.GetInt(videoCountKey, (local, cloud) => cloud);
            // A limit of zero or less means no limit. For example, limit 3 with count 3 gives
            // true, and limit 0 gives false for any count.
            return videoDailyLimit > 0 && currentCount >= videoDailyLimit;
        }

        public static bool IsDailyLimitReached(AdLocation location)
        {
            ActivateFor(location);
            return IsDailyLimitReached();
        }

        public static void IncreaseDailyCount()
        {
            int currentCount = CloudSave.GetInt(videoCountKey, (local, cloud) => cloud);
            CloudSave.SetInt(videoCountKey, currentCount + 1, Mathf.Max);
        }

        public static void ResetDailyLimit()
        {
            CloudSave.SetInt(videoCountKey, 0, (target, cloud) => target);
            CloudSave.SetString(videoCountStartDateKey, System.DateTime.Now.ToShortDateString());
            savedDate = string.Empty;
        }

        public static void CheckDailyLimitDate()
        {
            var currentDate = System.DateTime.Now.ToShortDateString();

            // The start date is read from the cloud only while the cache is empty; ActivateFor and
            // ResetDailyLimit empty it.
            if (savedDate == string.Empty) savedDate = CloudSave.GetString(videoCountStartDateKey, string.Empty);

            // Any mismatch, including a date that was never saved, sets the count to 0 and stores
            // today's date.
            if (savedDate != currentDate) ResetDailyLimit();
        }

        public static string GetDateForLocation(AdLocation adLocation)
        {
            ActivateFor(adLocation);
            return CloudSave.GetString(videoCountStartDateKey, string.Empty);
        }
    }
}
