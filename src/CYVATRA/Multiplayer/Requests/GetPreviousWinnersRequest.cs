/*
 * Sessioned POST that fetches the previous winners of the league named in its description.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetPreviousWinnersRequest : AbstractSessionedHttpPostRequest
	{
		public GetPreviousWinnersRequestDescription Description { get; private set; }

		public GetPreviousWinnersRequest(GetPreviousWinnersRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// The league is sent under LeagueId, the same key GetLeaderboardRequest uses.
			body.Add("LeagueId", Description.LeagueType);
		}

        public override string UrlPostfix => "/api/Leaderboard/GetPreviousWinners";
    }
}
