/*
 * Reward screen that shows a thank-you text, a reward text and the coin amount each time it is
 * enabled, and credits the coins once per instance.
 */
using elbeRo.EventSystems;
using elbeRo.EventSystems.Events;
using elbeRo.Extensions;
using elbeRo.Localization;
using CYVATRA.GameLogic;
using UnityEngine;
using SelriNex.Unity.Helpers.PlayerData;

namespace CYVATRA.UI.Menu {
    public sealed class UIRewardScreenMenu : UIMDSMenu {

        [SerializeField] private UILabel messageLabel;
        [SerializeField] private UILabel finishedCoinsLabel;
        [SerializeField, TextArea(1, 2)] private string thankYouLocaId;
        [SerializeField, TextArea(1, 2)] private string rewardLocaId;

        /// <summary>
        /// Held only in memory, so it starts false again whenever this component is created anew.
        /// </summary>
        private bool rewardGranted;

        protected override void OnEnable() {
            base.OnEnable();
            // FacebookButtonCoins is credited only on the first enable of this screen.
            UpdateData();
        }

        private void UpdateData() {
            // The labels are refreshed before the guard, so the text still shows when the reward
            // was already granted.
            messageLabel.text = Localizer.Get(thankYouLocaId) + "\n" + Localizer.Get(rewardLocaId);
            finishedCoinsLabel.text = "+ " + GameSettings.FacebookButtonCoins.IntToStringCulture();
            if (rewardGranted) {
                return;
            }
            // Set before crediting, so a failing AddCredits call is not retried on a later enable.
            rewardGranted = true;
            LocalPlayer.AddCredits(GameSettings.FacebookButtonCoins, MoneyType.Coin,
                PlayerDataUpdateReasons.RewardAds, "Facebook Reward");
        }
    }
}
