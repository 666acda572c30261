/*
 * Builds the POST that creates a player, sending only the name from its description. It derives
 * from the plain POST base, so unlike the sessioned requests it sends no login token header.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Requests;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class CreatePlayerRequest : AbstractHttpPostRequest
	{
		public CreatePlayerRequestDescription Description { get; private set; }

		public CreatePlayerRequest(CreatePlayerRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// Description is read only here, when the request is sent, and must not be null by
			// then.
			body.Add("Name", Description.Name);
		}

        public override string UrlPostfix => "/api/Player/CreatePlayer";
    }
}
