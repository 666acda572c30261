/*
 * Sessioned POST that fetches ghost data by id. Its body holds only the lowercase id key, taken
 * from the description, and the login token travels as a header.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetGhostDataRequest : AbstractSessionedHttpPostRequest
	{
		public GetGhostDataDescription Description { get; private set; }

		public GetGhostDataRequest(GetGhostDataDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// Description is read at send time, not at construction, so changes made to it before
			// sending are included.
			body.Add("id", Description.Id);
		}

        public override string UrlPostfix => "/api/DailyChallenge/GetGhostData";
    }
}
