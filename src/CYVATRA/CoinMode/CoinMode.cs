/*
 * Gates a coin-earning mode behind an unlock and a cooldown kept in player prefs. TryStartCoinMode
 * checks the unlock and the cooldown, passes a parental gate and then a rewarded video. On success
 * it saves the next level index, starts the cooldown and starts the level. The cooldown is an end
 * time stored under TimeStampKey. Availability and the remaining-time text are both computed from
 * that end time against the local clock.
 */
using System.Linq;
using elbeRo.Platform;
using CYVATRA.Ads;
using CYVATRA.GameLogic;
using elbeRo.Utilities;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.Level;
using System;
using System.Collections.Generic;

using CYVATRA.UI.Dialogues;
namespace CYVATRA.CoinMode
{
	public static class CoinMode
	{
        /// <summary>
        /// Holds the first CoinModeWorld from the world database; a null result is not kept, so the
        /// lookup repeats on each access until a world exists.
        /// </summary>
        private static CoinModeWorld cachedCoinWorld;
        public static bool IsUnlocked => CoinWorld.IsUnlocked;

        public static CoinModeWorld CoinWorld
        {
            get
            {
                if (cachedCoinWorld == null)
                {
                    cachedCoinWorld = World.WorldDatabase.GetWorldsOfType<CoinModeWorld>().FirstOrDefault();
                }
                return cachedCoinWorld;
            }
        }

        public static int LastPlayedCoinLevel
        {
            get
            {
                // Index of the last coin level started; -1 when nothing is saved, which makes
                // NextCoinLevelIndex start at 0.
                return PlayerPrefsManager.GetInt("LastPlayedCoinLevel", -1);
            }
            set
            {
                PlayerPrefsManager.SetInt("LastPlayedCoinLevel",value);
            }
        }

        /// <summary>
        /// Player-prefs key for the moment the cooldown ends, written by ActivateTimer.
        /// </summary>
        public static string TimeStampKey = "CoinModeCooldownTimeStamp";
        public static bool IsCoinModeAvailable
        {
            get
            {
                var now = DateTime.Now;
                var stamp = PlayerPrefsManager.GetDateTime(TimeStampKey);
                var dif = stamp - now;
                // Available when the stored end time equals DateTime.MinValue, is already past, or
                // is exactly now.
                if (stamp == DateTime.MinValue || stamp < now || dif.TotalSeconds == 0)
                {
                    return true;
                }
                return false;
            }
        }

        public static string RemainingTime
        {
            get
            {
                var now = DateTime.Now;
                var stamp = PlayerPrefsManager.GetDateTime(TimeStampKey);
                var dif = stamp - now;
                // Hours appear only when at least an hour remains: 1h05m09s gives "01:05:09",
                // while 4m07s gives "04:07".
                if (dif.TotalHours >= 1)
                {
                    return string.Format("{0:D2}:{1:D2}:{2:D2}", dif.Hours, dif.Minutes, dif.Seconds);
                }
                return string.Format("{0:D2}:{1:D2}", dif.Minutes, dif.Seconds);
            }
        }

        public static int NextCoinLevelIndex
        {
            get
            {
                int nextIndex = LastPlayedCoinLevel + 1;
                // Wraps past the end of the list: with three levels and 2 last played, index 3 is
                // out of range, so the next index is 0.
                if (nextIndex >= CoinWorld.LevelDataList.Count)
                {
                    nextIndex = 0;
                }
                return nextIndex;
            }
        }

        public static CoinModeLevelData GetNextCoinLevel
        {
            get
            {
                return CoinWorld.LevelDataList[NextCoinLevelIndex];
            }
        }

        public static void TryUnlockCoinMode()
        {
            // Unlocking goes one way here; nothing in this method sets IsUnlocked back to false.
            if (CoinWorld.UnlockRequirementsFulfilled)
            {
                CoinWorld.IsUnlocked = true;
            }
        }

        public static void ActivateTimer()
        {
            DateTime now = DateTime.Now;
            // The stored value is the end of the cooldown, now plus GameSettings.CoinModeCooldown,
            // not its start.
            now += GameSettings.CoinModeCooldown;
            PlayerPrefsManager.SetDateTime(TimeStampKey, now);
        }

        public static void TryStartCoinMode(System.Action<bool> callback = null)
        {
            if (IsUnlocked)
            {
                if (IsCoinModeAvailable)
                {
                    UIParentalGate.Instance.ShowIOS("CoinMode", onSuccess:() =>
                    {
                        // Runs after the rewarded video with its success flag; the caller's
                        // callback receives that same flag.
                        Action<bool> actionCallback = (bool success) =>
                        {
                            if (success)
                            {
                                // The level is read before LastPlayedCoinLevel changes, so it
                                // matches the index saved next; reversing these steps would skip a
                                // level.
                                var level = GetNextCoinLevel;
                                LastPlayedCoinLevel = NextCoinLevelIndex;
                                ActivateTimer();
                                LevelManager.StartLevel(level);
                            }
                            if (callback != null)
                            {
                                callback(success);
                            }
                        };
                        AdsManager.ShowRewardedVideo(actionCallback, AdLocation.ShopInterstitial, true, new Dictionary<string, object>() { { "location", "Coin Mode" } },true);
                    }, onFailure:() =>
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                    });
                }
                else if (callback != null)
                {
                    // Unlocked but still cooling down: report failure without showing a dialogue.
                    callback(false);
                }
            }
            else
            {
                // Locked: show the world's unlock message, then report failure.
                ErrorMessageDialogue.Instance.Show(CoinWorld.UnlockWorldLoca, "OK");
                if (callback != null)
                {
                    callback(false);
                }
            }
        }


    }
}
