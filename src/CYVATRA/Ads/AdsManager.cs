/*
 * Gates rewarded video ads and the remove-ads flag. ShowRewardedVideo activates the requested ad
 * location, checks video availability and the daily limit, and then either hands off to
 * ShowSpilAds or resets the location to None and shows the no-video dialogue. ShowSpilAds sets
 * IsShowingAd and plays the video through SpilCYVATRA. On completion it calls the caller back and,
 * under the daily limit, counts the view and clears the location. AllAdsDisabled is stored through
 * CloudSave and raises OnDisableAdsChanged, and TryShowCrossPromotion and ShowChartboostMenu are
 * built on these pieces.
 */
using System;
using System.Collections.Generic;

using elbeRo;
using elbeRo.Localization;
using elbeRo.Singleton;
using elbeRo.UI.Window;

using CYVATRA.GameLogic;
using CYVATRA.LevelEditor.UI.Dialogues;
using CYVATRA.ThirdParty;
using CYVATRA.UI.Menu;

namespace CYVATRA.Ads
{
    public class AdsManager : AbstractSingleton<AdsManager>
    {
        /// <summary>
        /// Raised only from the AllAdsDisabled setter, and only when EnableRemoveAds is on.
        /// </summary>
        public static event Action OnDisableAdsChanged;
        
        /// <summary>
        /// Holds the location last passed to ActivateLocation; the ActiveAdLocation setter writes
        /// it directly without going through RewardVideoData.
        /// </summary>
        private static AdLocation activeAdLocation;
        private delegate void WrapperFunction();
        /// <summary>
        /// CloudSave key under which the remove-ads flag is stored.
        /// </summary>
        private static string adsDisabledKey = "Ads.Disabled";

        public static AdLocation ActiveAdLocation
        {
            get { return activeAdLocation; }
            set { activeAdLocation = value; }
        }

        public static bool AllAdsDisabled
        {
            get
            {
                // With EnableRemoveAds off this is false without reading storage; otherwise the
                // resolver ORs the local and cloud values, so a true on either side gives true.
                return GameSettings.EnableRemoveAds ? CloudSave.GetBool(adsDisabledKey, (local, cloud) => local || cloud, false) : false;
            }
            set
            {
                if (GameSettings.EnableRemoveAds)
                {
                    // The resolver ORs the written value with the cloud value, so its result is
                    // true whenever the cloud side holds true, even while false is being set.
                    CloudSave.SetBool(adsDisabledKey, value, (target, cloud) => target || cloud);

                    // Listeners are notified after the value is written, so a handler that reads
                    // AllAdsDisabled sees the new value.
                    if (OnDisableAdsChanged != null)
                    {
                        OnDisableAdsChanged.Invoke();
                    }
                }
            }
        }

        public static DateTime DisableAdsPatchDate
        {
            get { return new DateTime(2017, 4, 28); }
        }

        /// <summary>
        /// Set in ShowSpilAds before the video is requested and cleared at the end of its
        /// completion callback.
        /// </summary>
        public static bool IsShowingAd { get; private set; }

        public static void ShowRewardedVideo(Action<bool> onComplete, AdLocation adLoc = AdLocation.General,
            bool showMessage = false, Dictionary<string, object> eventParams = null, bool withDailyLimit = true,
            Action onShowMessage = null)
        {
            // The location is activated before any check. Each path that shows no video resets it
            // to None, and a shown video resets it in PostVideoOperations only when withDailyLimit
            // is true.
            ActivateLocation(adLoc);
            RewardVideoData.CheckDailyLimitDate();
            
            if (HasRewardedVideo())
            {
                if (withDailyLimit)
                {
                    if (!RewardVideoData.IsDailyLimitReached())
                    {
                        ShowSpilAds(onComplete, showMessage, eventParams, withDailyLimit, onShowMessage);
                    }
                    else
                    {
                        // Over the limit, onComplete is not called; only onShowMessage tells the
                        // caller that no video ran.
                        ActivateLocation(AdLocation.None);
                        ErrorMessageDialogue.Instance.Show("no_video_available_txt", "OK");

                        if (onShowMessage != null)
                        {
                            onShowMessage.Invoke();
                        }
                    }
                }
                else
                {
                    // Without the daily limit the video plays even when the limit is reached, and
                    // no view is counted afterwards.
                    ShowSpilAds(onComplete, showMessage, eventParams, withDailyLimit, onShowMessage);

                }
            }
            else
            {
                ActivateLocation(AdLocation.None);
                ErrorMessageDialogue.Instance.Show("no_video_available_txt", "OK");

                if (onShowMessage != null)
                {
                    onShowMessage.Invoke();
                }
            }
        }

        public static bool HasRewardedVideo()
        {
            return SpilCYVATRA.Instance.IsRewardedVideoAvailable;
        }

        public static bool IsDailyLimitReached(AdLocation location)
        {
            return RewardVideoData.IsDailyLimitReached(location);
        }

        public static void ActivateLocation(AdLocation location)
        {
            RewardVideoData.ActivateFor(location);
            activeAdLocation = location;
        }

        public static string GetRewardedVideoStartDate()
        {
            return RewardVideoData.GetDateForLocation(AdLocation.General);
        }

        private static void ShowSpilAds(Action<bool> onComplete, bool showMessage, Dictionary<string, object> eventParams = null,
            bool withDailyLimit = true, Action onShowMessage = null)
        {
            IsShowingAd = true;

            // message stays null unless showMessage is set, and it is passed to SpilCYVATRA along
            // with the completion callback.
            Action message = null;

            if (showMessage)
            {
                message = () =>
                {
                    if (onShowMessage != null)
                    {
                        onShowMessage.Invoke();
                    }

                    ErrorMessageDialogue.Instance.Show("no_video_available_txt", "OK");
                };
            }

            // The daily count rises and the location resets only when onComplete is non-null and
            // withDailyLimit is true, whatever success was. IsShowingAd is cleared in every case.
            SpilCYVATRA.Instance.ShowRewardedVideo((success) =>
            {
                if (onComplete != null)
                {
                    onComplete.Invoke(success);

                    if (withDailyLimit)
                    {
                        PostVideoOperations();
                    }
                }

                IsShowingAd = false;
            }, message);

            UnityEngine.Debug.Log("Spil event params: " + eventParams);
        }

        private static Action WrapCallbackFunction(Action callback, WrapperFunction function)
        {
            return () =>
            {
                if (callback != null)
                {
                    callback();
                }

                function();
            };
        }

        /// <summary>
        /// Counts one more rewarded view for the day and deactivates the ad location; reached only
        /// from the completion callback in ShowSpilAds.
        /// </summary>
        private static void PostVideoOperations()
        {
            RewardVideoData.IncreaseDailyCount();
            ActivateLocation(AdLocation.None);
        }

        /// <summary>
        /// Plays a rewarded video and then shows the video menu ("ChartboostVideo") with the
        /// result, which credits the coins on success; parameters go with the video's tracking.
        /// </summary>
        public static void ShowChartboostMenu(Dictionary<string, string> parameters)
        {
            // The string values are copied into an object-valued dictionary, the type
            // ShowRewardedVideo takes.
            var eventParams = new Dictionary<string, object>();
            foreach (var parameter in parameters)
            {
                eventParams[parameter.Key] = parameter.Value;
            }
            // Runs at AdLocation.General with no message and with the daily limit on.
            ShowRewardedVideo(success =>
            {
                var menu = MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("ChartboostVideo") as UIChartboostVideoMenu;
                // The as cast yields null when the menu is missing or of another type, and the
                // menu is then not shown.
                if (menu)
                {
                    menu.UpdateMenu(success);
                    MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(menu, null, MenuDeactivationType.Deactivate);
                }
            }, AdLocation.General, false, eventParams);
        }

        public static void TryShowCrossPromotion(Action onComplete = null)
        {
            // Fires on every LevelsForCrossPromotion-th started level. With 5, a StartedLevelCount
            // of 4, 9 or 14 leaves remainder 4 and qualifies, while 5 leaves 0 and does not.
            if (!AllAdsDisabled && GameSettings.EnableCrossPromotion &&
                LocalPlayer.StartedLevelCount%GameSettings.LevelsForCrossPromotion ==
                GameSettings.LevelsForCrossPromotion - 1)
            {
                var menu =
                    MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("CrossPromotionMenu") as CrossPromotionMenu;
                // onComplete is handed to the menu here instead of being invoked directly, as the
                // other branch does.
                menu.Show(onComplete);
            }
            else
            {
                if (onComplete != null)
                {
                    onComplete.Invoke();
                }
            }
        }
    }
}
