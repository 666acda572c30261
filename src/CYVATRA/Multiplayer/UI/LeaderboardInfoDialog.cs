/*
 * Shows one league's rewards and previous winners through a LeaderboardPrizeDisplay. Show records
 * the league, subscribes to both response events, requests both data sets and opens the dialog.
 * Data is read from Cache under keys made of the request name plus the league. UpdateData
 * refreshes the background, winners and prizes together, while each handler refreshes only its own
 * part and only for the selected league.
 */
using UnityEngine;
using elbeRo.EventSystems;

using CYVATRA.Multiplayer.Requests;
using CYVATRA.Multiplayer.Caching;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.Requests.Events;
using CYVATRA.UI.Dialogues;

namespace CYVATRA.Multiplayer.UI
{
	public class LeaderboardInfoDialog : AbstractDialog<LeaderboardInfoDialog>
	{
		[SerializeField]
		private LeaderboardPrizeDisplay prizeDisplay;

		/// <summary>
		/// Used both to build cache keys and to filter incoming responses.
		/// </summary>
		private LeagueType selectedLeague;

		public void Show(LeagueType league)
		{
			selectedLeague = league;

			EventSystem.Instance.AddListener<RequestResponseEvent<GetLeagueRewardsResponse>>(HandleLeagueRewardsUpdatedEvent);
			EventSystem.Instance.AddListener<RequestResponseEvent<GetPreviousWinnersResponse>>(HandlePreviousWinnersUpdatedEvent);

			MultiplayerManager.GetLeagueRewards(selectedLeague);
			MultiplayerManager.GetPreviousWinners(selectedLeague);

			ShowInternal();
		}

		public override bool Hide(System.Action onComplete = null)
		{
			EventSystem.Instance.RemoveListener<RequestResponseEvent<GetLeagueRewardsResponse>>(HandleLeagueRewardsUpdatedEvent);
			EventSystem.Instance.RemoveListener<RequestResponseEvent<GetPreviousWinnersResponse>>(HandlePreviousWinnersUpdatedEvent);

			return base.Hide(onComplete);
		}

		public override void UpdateData()
		{
			// The key is the request name followed by the league's enum text. A missing entry
			// yields null, which the prize display shows as dash placeholders.
			var rewardsResponse = Cache.GetObject<GetLeagueRewardsResponse>("GetLeagueRewards" + selectedLeague);
			var winnersResponse = Cache.GetObject<GetPreviousWinnersResponse>("GetPreviousWinners" + selectedLeague);

			prizeDisplay.UpdateData(selectedLeague, rewardsResponse, winnersResponse);
		}

		private void UpdateLeagueRewards()
		{
			var response = Cache.GetObject<GetLeagueRewardsResponse>("GetLeagueRewards" + selectedLeague);

			prizeDisplay.UpdatePrizeDisplays(response);
		}

		private void UpdatePreviousWinners()
		{
			var response = Cache.GetObject<GetPreviousWinnersResponse>("GetPreviousWinners" + selectedLeague);

			prizeDisplay.UpdatePreviousWinners(response);
		}

		#region Event Handlers
		/// <summary>
		/// Reads the data from the cache rather than from the event's response object.
		/// </summary>
		private void HandleLeagueRewardsUpdatedEvent(RequestResponseEvent<GetLeagueRewardsResponse> @event)
		{
			// Responses for other leagues are ignored, so a late reply for a previously selected
			// league cannot overwrite the current one.
			if (@event.Response != null && @event.Response.League == selectedLeague)
			{
				UpdateLeagueRewards();
			}
		}

		private void HandlePreviousWinnersUpdatedEvent(RequestResponseEvent<GetPreviousWinnersResponse> @event)
		{
			if (@event.Response != null && @event.Response.League == selectedLeague)
			{
				UpdatePreviousWinners();
			}
		} 
		#endregion
	} 
}
