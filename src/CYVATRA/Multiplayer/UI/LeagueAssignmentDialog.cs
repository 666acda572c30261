/*
 * Tells the player which league they have been assigned to, by putting the localized league name
 * into a localized text and showing the league's icon. Show fills the label and icon, then calls
 * ShowInternal with an optional onHide callback; LeaderboardMenu uses that callback to load the
 * leaderboard after the dialog closes.
 */
using System.Collections.Generic;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.UI.Dialogues;
using UnityEngine;
using elbeRo.Attributes;
using elbeRo.Extensions;
using elbeRo.Legacy.NGUIExtensions.Extension;
using elbeRo.Localization;

namespace CYVATRA.Multiplayer.UI
{
    public class LeagueAssignmentDialog : AbstractDialog<LeagueAssignmentDialog>
    {
        [SerializeField]
        private UILabel statusLabel;

        [SerializeField]
        private GameObject okButton;

        [SerializeField]
        private UISprite leagueIcon;

        [SerializeField, LocalizedString, Header("Localization")]
        private string assignmentLoca;

        protected override void OnAwake()
        {
            base.OnAwake();

            // Assignment replaces any earlier click handler on the OK button.
            UIEventListener.Get(okButton).onClick = HandleCloseButtonClickedEvent;
        }

        public void Show(LeagueType league, System.Action onHide = null)
        {
            // The "{LEAGUE}" placeholder in the localized text is replaced by the localized league
            // name.
            statusLabel.text = StringExtension.Substitute(Localizer.Get(assignmentLoca), new Dictionary<string, string> { { "{LEAGUE}", MultiplayerUtilities.GetLocalizedLeague(league) } });
            leagueIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(league), true, false);
            ShowInternal(onHide);
        }

        /// <summary>
        /// Left empty because Show sets all the content.
        /// </summary>
        public override void UpdateData()
        {
        }
    }
}
