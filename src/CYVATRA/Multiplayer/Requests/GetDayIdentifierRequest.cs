/*
 * Sessioned POST with no body fields that asks the daily challenge service for the current day
 * identifier.
 */
using CYVATRA.Multiplayer.Requests.Responses;
using RequestFramework.Http;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetDayIdentifierRequest : AbstractSessionedHttpPostRequest
	{
		public GetDayIdentifierRequest() { }

		public override string UrlPostfix => "/api/DailyChallenge/GetDayIdentifier";
	}
}
