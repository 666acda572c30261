/*
 * Sessioned POST with no body fields that fetches the rating bounds for each league.
 */
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetLeagueRatingsRequest : AbstractSessionedHttpPostRequest
	{
		public GetLeagueRatingsRequest()
		{
		}

		public override string UrlPostfix => "/api/DailyChallenge/GetLeagueRatings";
	}
}
