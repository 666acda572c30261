/*
 * Drives a rewarded-video button. UpdateButtonStatus reads the daily limit for adLocation. When
 * the limit is reached, it desaturates the button and shows timeLabel, which UpdateTimer fills
 * with the time left until one day after the stored start date. The status is refreshed on enable,
 * and every frame only while the active ad location is Crossroad. A click while enabled goes
 * through the parental gate, then plays a rewarded video. The result is passed to the video menu,
 * which is then activated, and the click is tracked when trackEvent is set.
 */
using UnityEngine;
using elbeRo.General;
using CYVATRA.GameLogic;
using System;
using CYVATRA.Ads;
using CYVATRA.UI.Dialogues;
using CYVATRA.UI.Menu;
using elbeRo.Singleton;
using elbeRo.UI.Window;
using CYVATRA.ThirdParty;
using elbeRo.Legacy.NGUIExtensions.Extension;

namespace CYVATRA.UI
{
    /// <summary>
    /// A labeltimer that handles the rewarded video collection.
    /// </summary>
    public sealed class RewardedVideoChecker : CachedMonoBehaviour
    {

        [SerializeField] private UILabel timeLabel;
        [SerializeField] private AdLocation adLocation = AdLocation.General;
        [SerializeField] private string trackEvent = "earn_20000";
        [SerializeField] private string location;
        [SerializeField] private UILabel coinAmountLabel;

        private bool isDisabled;
        /// <summary>
        /// Starts as true, and OnEnable passes ignorePreviousState, so the label and saturation are
        /// applied on the first update whatever the limit state is.
        /// </summary>
        private bool previousDisabledState = true;


        private static Action<bool> OnRewardVideoWatched;

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateButtonStatus(true);
        }


        public void Update()
        {
            // Outside Crossroad, the button status changes only when the component is re-enabled.
            if (AdsManager.ActiveAdLocation == AdLocation.Crossroad)
            {
                UpdateButtonStatus();
            }

            if (isDisabled)
            {
                UpdateTimer();
            }
        }

        private void UpdateButtonStatus(bool ignorePreviousState = false)
        {
            isDisabled = AdsManager.IsDailyLimitReached(adLocation);
            // Label visibility and saturation are touched only when the disabled state changes, or
            // when the caller forces it.
            if (isDisabled != previousDisabledState || ignorePreviousState)
            {
                if (timeLabel != null)
                {
                    NGUITools.SetActive(timeLabel.cachedGameObject, isDisabled);
                }
                // Full saturation when enabled, none when the daily limit is reached.
                UIBaseSaturationExtension.SetSaturation(cachedGameObject, !isDisabled ? 1f : 0);
                previousDisabledState = isDisabled;
            }

            if (coinAmountLabel)
            {
                coinAmountLabel.text = GameSettings.RewardedVideoCoins.ToString("n0");
            }
        }

        private void UpdateTimer()
        {
            if (isDisabled)
            {
                var rewardedVideoStartDate = AdsManager.GetRewardedVideoStartDate();
                // With no stored start date, the daily limit is reset and the date is read again
                // before it is parsed.
                if (string.IsNullOrEmpty(rewardedVideoStartDate))
                {
                    RewardVideoData.ResetDailyLimit();
                    rewardedVideoStartDate = AdsManager.GetRewardedVideoStartDate();
                }

                var startDate = Convert.ToDateTime(rewardedVideoStartDate);
                var nextRewardedVideoDate = startDate.AddDays(1);
                var difference = nextRewardedVideoDate - DateTime.Now;

                // Shows the time left until start plus one day. Example: 3 h 20 min after the
                // start it reads "20:40:00".
                timeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", difference.Hours, difference.Minutes, difference.Seconds);
            }
        }

        private void OnClick()
        {
            if (!isDisabled)
            {
                // Gate block name per location, for example "RewardedVideo_General".
                var block = string.Concat("RewardedVideo_", adLocation);
                MonoBehaviourSingleton<UIParentalGate>.Instance.ShowIOS(block, false, null, null, () =>
                {
                    Action<bool> callback = (success) =>
                   {
                       var chartboostMenu = MonoBehaviourSingleton<MenuManager>.Instance.GetMenu("ChartboostVideo") as UIChartboostVideoMenu;
                       chartboostMenu.UpdateMenu(success);
                       MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(chartboostMenu, null, MenuDeactivationType.Deactivate);
                   };

                   var data = new System.Collections.Generic.Dictionary<string, object> { { "location", location } };

                    AdsManager.ShowRewardedVideo(callback, eventParams: data, adLoc: AdLocation.General);
                   if (!string.IsNullOrEmpty(trackEvent))
                   {
                       DaltavikCYVATRA.Instance.TrackRewardButtonClick(trackEvent);
                   }
               }, null);
            }
        }
    }
}
