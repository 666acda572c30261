/*
 * Sessioned POST that fetches the rewards of one league, taken from the description.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetLeagueRewardsRequest : AbstractSessionedHttpPostRequest
	{
		public GetLeagueRewardsRequestDescription Description { get; private set; }

		public GetLeagueRewardsRequest(GetLeagueRewardsRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// The league goes under the lowercase id key, while the leaderboard requests send it
			// as LeagueId.
			body.Add("id", Description.LeagueType);
		}
        public override string UrlPostfix => "/api/Rewards/GetLeagueRewards";
    }
}
