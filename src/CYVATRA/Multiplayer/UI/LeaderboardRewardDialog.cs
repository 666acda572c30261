/*
 * Shows the reward from a successful daily league collection and grants it when the dialog's
 * default action runs. Show stores the response, looks up the optional costume by id and then
 * calls ShowInternal. UpdateData fills in the coins, rank, league icon and costume preview.
 * PerformDefaultAction adds the coins and unlocks the costume before calling the base action.
 */
using elbeRo.Serialization;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.UI.Dialogues;
using UnityEngine;
using SelriNex.Unity.Helpers;
using CYVATRA.Game.Costumes;
using elbeRo.AssetVerifier.Attributes;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Attributes;
using elbeRo.Extensions;
using elbeRo.Localization;
using CYVATRA.Multiplayer.Requests;
using CYVATRA.Multiplayer.Requests.Responses;

namespace CYVATRA.Multiplayer.UI
{
    public sealed class LeaderboardRewardDialog : AbstractDialog<LeaderboardRewardDialog>
    {
        [SerializeField, VerifyNotNull]
        private GameObject itemPrizeContainer;

        [SerializeField, VerifyNotNull]
        private GameObject coinPrizeContainer;

        [SerializeField, VerifyNotNull]
        private UISprite costumeSprite;

        [SerializeField, VerifyNotNull]
        private UILabel coinRewardLabel;

        [SerializeField, VerifyNotNull]
        private UISprite leagueIcon;

        [SerializeField, VerifyNotNull]
        private UILabel rankLabel;

        [SerializeField, VerifyNotNull]
        private UIGrid grid;

        [SerializeField, LocalizedString]
        private string leagueRankLoca = "Multiplayer.League.YourRank";

        private CollectRewardResponse response;
        private CostumeItem costume;

        public void Show(CollectRewardResponse response)
        {
            this.response = response;
            // The costume is null when the reward has no CostumeRewardId, and both UpdateData and
            // PerformDefaultAction then skip the costume.
            this.costume = (!response.Reward.CostumeRewardId.HasValue) ? null : CostumeDatabase.GetCostumeItem(response.Reward.CostumeRewardId.Value);
            ShowInternal();
        }

        public override void UpdateData()
        {
            // Costume reward exists, show it!
            this.itemPrizeContainer.SetActive(this.costume != null);
            
            if (this.costume)
            {
                this.costumeSprite.ApplySerializedSprite(this.costume.PreviewImage, false, true);
            }
            
            this.coinRewardLabel.text = this.response.Reward.CoinReward.IntToStringCulture();
            // Built from the localized prefix, a space and the player's rank number.
            this.rankLabel.text = Localizer.Get(this.leagueRankLoca) + " " + this.response.PlayerRank;
            this.leagueIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(this.response.Reward.League), true, false);
            // Repositioned after the item container is toggled, so the grid lays out the children
            // that are left.
            this.grid.Reposition();
        }

        protected override void PerformDefaultAction()
        {
            // Coins are granted here rather than in Show, so the reward is added when the default
            // action runs.
            LocalPlayer.AddCredits(this.response.Reward.CoinReward, MoneyType.Coin, SelriNex.Unity.Helpers.PlayerData.PlayerDataUpdateReasons.BonusFeatures, "Mission Reward");

            if (this.costume != null)
            {
                // The costume is unlocked with a count of 1.
                this.costume.UnlockPrizeItem(1);
            }

            base.PerformDefaultAction();
        }
    }
}
