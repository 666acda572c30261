/*
 * Sessioned POST with no body fields that asks the daily challenge service for a random opponent.
 */
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetMatchingOpponentRequest : AbstractSessionedHttpPostRequest
	{
		public GetMatchingOpponentRequest()
		{
		}

		public override string UrlPostfix => "/api/DailyChallenge/GetRandomOpponent";
	}
}
