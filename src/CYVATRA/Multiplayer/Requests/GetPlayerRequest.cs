/*
 * Sessioned POST that fetches a player by the id held in its description.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class GetPlayerRequest : AbstractSessionedHttpPostRequest
	{
		public GetPlayerRequestDescription Description { get; private set; }

		public GetPlayerRequest(GetPlayerRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// The id is read when the body is built, so the description must be set and not null
			// by then.
			body.Add("id", Description.Id);
		}

        public override string UrlPostfix => "/api/Player/Get";
    }
}
