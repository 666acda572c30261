/*
 * Shows a leaderboard opponent and lets the player start a match against that opponent's recorded
 * ghost. Show stores the entry, clears any earlier ghost, subscribes to ghost-data responses,
 * requests the ghost for the entry's player and opens the dialog. Until a ghost arrives,
 * UpdateData shows only the loading indicator and message. A response with data is deserialized
 * into GhostData and fills the opponent panel, while a null response or missing data swaps the
 * message for the failure text. Hide unsubscribes, and the challenge button hands the entry and
 * ghost on to start the level.
 */
using UnityEngine;
using elbeRo.Extensions;
using elbeRo.Utilities;
using elbeRo.EventSystems;
using elbeRo.Localization;
using elbeRo.Serialization;

using CYVATRA.Game.Costumes;
using CYVATRA.UI.Dialogues;
using CYVATRA.Multiplayer.Requests;
using CYVATRA.Multiplayer.ViewModels;
using CYVATRA.Multiplayer.Level;
using CYVATRA.Multiplayer.Requests.Events;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.Utilities;
using CYVATRA.UI;
using elbeRo.Legacy.NGUIExtensions.Extension;

namespace CYVATRA.Multiplayer.UI
{
	public class LeaderboardChallengeDialog : AbstractDialog<LeaderboardChallengeDialog>
	{
		[SerializeField]
		[Header("Opponent")]
		private UILabel opponentLabel;
		[SerializeField]
		private UILabel speedLabel;
		[SerializeField]
		private UILabel airtimeLabel;
		[SerializeField]
		private UISprite costumeIcon;
		[SerializeField]
		private UILabel ratingLabel;
		[SerializeField]
		private UISprite ratingIcon;

		[SerializeField]
		private GameObject opponentContainer;

		[SerializeField]
		[Header("Bonus")]
		private GameObject bonusContainer;
		[SerializeField]
		private UISprite trophyIcon;

		[SerializeField]
		private GameObject challengeButton;

		[SerializeField]
		[Header("Loading")]
		private GameObject loadingIndicator;
		[SerializeField]
		private UILabel messageLabel;

		[SerializeField]
		[Header("Localization")]
		[elbeRo.Attributes.LocalizedString]
		private string loadingLoca;
		[SerializeField]
		[elbeRo.Attributes.LocalizedString]
		private string failedLoca;

		/// <summary>
		/// Set by Show; its Rating and League fill the opponent panel, and it is handed to
		/// MultiplayerManager when the player challenges.
		/// </summary>
		private LeaderboardEntryViewModel entry;
		/// <summary>
		/// Stays null until a valid response is deserialized, and its null state decides which
		/// containers UpdateData shows.
		/// </summary>
		private GhostData opponentGhost;

		protected override void OnAwake()
		{
			base.OnAwake();

			if (challengeButton)
			{
				UIEventListener.Get(challengeButton).onClick = HandleChallengeButtonClickEvent;
			}
		}

		public void Show(LeaderboardEntryViewModel entry)
		{
			this.entry = entry;
			// Reset so a ghost from a previously shown opponent is neither displayed nor used for
			// the new entry.
			opponentGhost = null;

			// Subscribed before the request is sent so the handler is already in place for the
			// reply.
			EventSystem.Instance.AddListener<RequestResponseEvent<GetGhostDataResponse>>(HandleGhostDataDownloadedEvent);
			MultiplayerManager.GetGhostData(entry.PlayerId);
			ShowInternal();
		}

		/// <summary>
		/// Removing the listener stops later ghost responses from updating or deserializing into a
		/// closed dialog.
		/// </summary>
		public override bool Hide(System.Action onComplete = null)
		{
			EventSystem.Instance.RemoveListener<RequestResponseEvent<GetGhostDataResponse>>(HandleGhostDataDownloadedEvent);

			return base.Hide(onComplete);
		}

		public override void UpdateData()
		{
			// Update Status
			messageLabel.text = Localizer.Get(loadingLoca);

			// While the ghost is null, only the loading indicator is active; once it is set, the
			// loading indicator turns off and the opponent, bonus and challenge button turn on.
			loadingIndicator.SetActive(opponentGhost == null);

			opponentContainer.SetActive(opponentGhost != null);

			bonusContainer.SetActive(opponentGhost != null);

			challengeButton.SetActive(opponentGhost != null);

			// Update Bonus Info
			trophyIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(MultiplayerManager.PlayerLeague), true, false);

			if (opponentGhost != null)
			{
				var costume = CostumeDatabase.GetCostumeItem(opponentGhost.CostumeId);

				// Update Opponent Info
				opponentLabel.text = opponentGhost.Username;
				costumeIcon.ApplySerializedSprite(costume.PreviewImage);
				// "P0" formats the value as a whole percentage, so 0.853 shows as about 85%.
				speedLabel.text = opponentGhost.Speed.ToString("P0");
				airtimeLabel.text = opponentGhost.AirTime.ToString("P0");
				ratingLabel.text = entry.Rating.ToString();
				ratingIcon.ApplySerializedSprite(MultiplayerUtilities.GetLeagueIcon(entry.League));
			}
		}

		#region Event Handlers
		private void HandleGhostDataDownloadedEvent(RequestResponseEvent<GetGhostDataResponse> @event)
		{
			// A response counts only when both the response and its serialized ghost string are
			// present.
			if (@event.Response != null && @event.Response.GhostData != null)
			{
				opponentGhost = CustomSerializer.DeserializeFromString<GhostData>(@event.Response.GhostData);

				UpdateData();
			}
			else
			{
				// Only the message changes here; opponentGhost stays null, so the loading
				// indicator stays on and the challenge button stays hidden.
				messageLabel.text = Localizer.Get(failedLoca);
			}
		}

		private void HandleChallengeButtonClickEvent(GameObject go)
		{
			// The chosen entry and challenge flag are recorded on MultiplayerManager before the
			// level is started with the ghost.
			MultiplayerManager.OpponentEntry = entry;
			MultiplayerManager.ChallengedOpponent = true;

			MultiplayerUtilities.StartMultiplayerLevel(opponentGhost);
			Hide();
		}
		#endregion
	} 
}
