/*
 * Fills one leaderboard row from a LeaderboardEntryViewModel: name, one-based rank, rating,
 * costume preview, bonus icon, rank-change arrows and a striped background. The local player's row
 * shows the local player name and a highlight colour, and it hides the bonus icon and challenge
 * button. The challenge listener is attached while the row is enabled and removed when it is
 * disabled; a click opens the challenge dialog for this entry. Every UI reference is checked
 * before use.
 */
using elbeRo.Singleton;
using CYVATRA.Game.Costumes;
using elbeRo.Legacy.NGUIExtensions.Extension;
using CYVATRA.Multiplayer.ViewModels;
using UnityEngine;

namespace CYVATRA.Multiplayer.UI
{
    public class LeaderboardEntryItem : UIGridItem
    {
        [Header("Settings")]
        [SerializeField]
        private Color evenColor;

        [SerializeField]
        private Color oddColor;

        [SerializeField]
        private Color playerColor;

        [Header("UI references")]
        [SerializeField]
        private UILabel rankLabel;

        [SerializeField]
        private UILabel rankChangeLabel;

        [SerializeField]
        private UILabel usernameLabel;

        [SerializeField]
        private UILabel userRatingLabel;

        [SerializeField]
        private UISprite backgroundSprite;

        [SerializeField]
        private UISprite costumeSprite;

        [SerializeField]
        private GameObject rankUpSprite;

        [SerializeField]
        private GameObject rankNeutralSprite;

        [SerializeField]
        private GameObject rankDownSprite;

        [SerializeField]
        private UISprite bonusIcon;

        [SerializeField]
        private GameObject challengeButton;

        /// <summary>
        /// Set by UpdateData(entry); the parameterless UpdateData reads it, so it must be set
        /// first.
        /// </summary>
        public LeaderboardEntryViewModel Entry
        {
            get;
            private set;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (challengeButton)
            {
                UIEventListener.Get(challengeButton).onClick += HandleChallengeButtonClickedEvent;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            if (challengeButton)
            {
                UIEventListener.Get(challengeButton).onClick -= HandleChallengeButtonClickedEvent;
            }
        }

        public void UpdateData(LeaderboardEntryViewModel entry)
        {
            Entry = entry;
            UpdateData();
        }

        public override void UpdateData()
        {
            // A row belongs to the local player when the ids match; with no local player, no row
            // is treated as the player's.
            bool isPlayer = MultiplayerManager.LocalPlayer != null && MultiplayerManager.LocalPlayer.ID == Entry.PlayerId;

            if (usernameLabel)
            {
                usernameLabel.text = isPlayer ? LocalPlayer.CurrentPlayerData.PlayerName : Entry.Username;
            }

            // UIs
            if (rankLabel)
            {
                // Entry ranks start at zero, so rank 0 shows as 1.
                rankLabel.text = (Entry.Rank + 1).ToString();
            }

            if (userRatingLabel)
            {
                userRatingLabel.text = Entry.Rating.ToString();
            }

            // load costume
            if (costumeSprite)
            {
                CostumeItem costumeItem = CostumeDatabase.GetCostumeItem(Entry.CostumeId);

                if (costumeItem)
                {
                    costumeSprite.ApplySerializedSprite(costumeItem.PreviewImage, false, true);
                }
                else
                {
                    Debug.LogError("Costume with id " + Entry.CostumeId + " not found!");
                }
            }

            if (bonusIcon)
            {
                bonusIcon.cachedGameObject.SetActive(!isPlayer);
                // The bonus icon sprite is chosen by the entry's rank.
                bonusIcon.ApplySerializedSprite(Utilities.MultiplayerUtilities.GetBonusRewardIcon(Entry.Rank), true);
            }

            if (challengeButton)
            {
                // The challenge button appears only for another player in the local player's
                // league, and only while time remains.
                challengeButton.SetActive(!isPlayer && MultiplayerManager.LocalPlayer != null && Entry.League == MultiplayerManager.LocalPlayer.League && MultiplayerManager.RemainingTime.TotalSeconds > 0);
            }

            UpdateRankDisplay(Entry.PreviousRank, Entry.Rank);
            UpdateBackgroundColor();
        }

        public void UpdateBackgroundColor()
        {
            if (backgroundSprite)
            {
                // Stripes alternate by rank: ranks 0 and 2 take evenColor, ranks 1 and 3 take
                // oddColor, and the player's own row overrides both.
                Color targetColor = (Entry.Rank % 2 == 0) ? evenColor : oddColor;

                if (MultiplayerManager.LocalPlayer != null && MultiplayerManager.LocalPlayer.ID == Entry.PlayerId)
                {
                    targetColor = playerColor;
                }

                backgroundSprite.color = targetColor;
            }
        }

        private void UpdateRankDisplay(int previousRank, int newRank)
        {
            // A positive change means a rise: previous rank 5 and new rank 2 give 3, which shows
            // the up arrow. A previous rank of 0 or below counts as no change, so a row that was
            // first shows neutral.
            int change = (previousRank > 0 ? previousRank - newRank : 0);

            if (rankChangeLabel)
            {
                // The label shows the old one-based rank, e.g. previous rank 5 reads 6, and is
                // hidden when nothing changed.
                rankChangeLabel.text = (previousRank + 1).ToString();
                rankChangeLabel.cachedGameObject.SetActive(change != 0);
            }

            if (rankUpSprite)
            {
                rankUpSprite.SetActive(change > 0);
            }

            if (rankNeutralSprite)
            {
                rankNeutralSprite.SetActive(change == 0);
            }

            if (rankDownSprite)
            {
                rankDownSprite.SetActive(change < 0);
            }
        }

        private void HandleChallengeButtonClickedEvent(GameObject go)
        {
            LeaderboardChallengeDialog.Instance.Show(Entry as LeaderboardEntryViewModel);
        }
    }
}
