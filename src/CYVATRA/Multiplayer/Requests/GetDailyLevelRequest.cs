/*
 * Sessioned POST with no body fields that fetches the daily challenge level.
 */
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetDailyLevelRequest : AbstractSessionedHttpPostRequest
	{
		public GetDailyLevelRequest() { }

		public override string UrlPostfix => "/api/DailyChallenge/GetDailyChallengeLevel";
	}
}
