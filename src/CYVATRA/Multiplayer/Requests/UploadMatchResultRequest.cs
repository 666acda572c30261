/*
 * Sessioned POST that uploads a match result. The body holds the serialized result from the
 * description and the day identifier read from the cache.
 */
using CYVATRA.Multiplayer.Caching;
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Requests.Responses;
using CYVATRA.Multiplayer.Utilities;
using Newtonsoft.Json;
using RequestFramework.Http;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class UploadMatchResultRequest : AbstractSessionedHttpPostRequest
	{
		public UploadMatchResultRequestDescription Description { get; private set; }

        public UploadMatchResultRequest(UploadMatchResultRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// A GetDayIdentifierResponse must already be cached under DayIdentifierKey when this
			// body is built, because its DayIdentifier is read without a check.
			var dayIdentifierResponse = Cache.GetObject<GetDayIdentifierResponse>(MyDolphinShowServer.DayIdentifierKey);

			// The result is serialized to a JSON string, so it travels as a string value nested
			// inside the outer JSON body.
			body.Add("Result", JsonConvert.SerializeObject(Description.Result));
			body.Add("DayIdentifier", dayIdentifierResponse.DayIdentifier);
		}

		public override string UrlPostfix => "/api/Leaderboard/UploadMatchResult";
	}
}
