/*
 * Sessioned POST that fetches one player's leaderboard entry. The player id comes from the
 * description.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetLeaderboardEntryRequest : AbstractSessionedHttpPostRequest
	{
		public GetLeaderboardEntryRequestDescription Description { get; private set; }

		public GetLeaderboardEntryRequest(GetLeaderboardEntryRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// This key is Pascal-case PlayerId, while the other id-based requests here use
			// lowercase id.
			body.Add("PlayerId", Description.PlayerId);
		}

        public override string UrlPostfix => "/api/Leaderboard/GetLeaderboardEntry";
    }
}
