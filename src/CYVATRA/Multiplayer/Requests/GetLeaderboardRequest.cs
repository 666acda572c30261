/*
 * Sessioned POST that fetches one league's leaderboard. It sends the league from the description
 * together with a fixed rank range.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetLeaderboardRequest : AbstractSessionedHttpPostRequest
	{
		public GetLeaderboardRequestDescription Description { get; private set; }

		public GetLeaderboardRequest(GetLeaderboardRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			body.Add("LeagueId", Description.LeagueType);
			// The range is fixed at 0 to 50, and the description has no field that changes it.
			body.Add("StartRange", 0);
			body.Add("EndRange", 50);
		}

		public override string UrlPostfix => "/api/Leaderboard/GetLeaderboard";
	}
}
