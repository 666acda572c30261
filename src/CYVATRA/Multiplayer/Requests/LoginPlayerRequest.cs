/*
 * Unsessioned POST that logs a player in by id. It derives from the plain POST base, so no login
 * token header is added.
 */
using CYVATRA.Multiplayer.Requests.Descriptions;
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Requests;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class LoginPlayerRequest : AbstractHttpPostRequest
	{
		public LoginPlayerRequestDescription Description { get; private set; }

        public LoginPlayerRequest(LoginPlayerRequestDescription description)
		{
			Description = description;
		}

		protected override void GetRequestBody(IDictionary<string, object> body)
		{
			base.GetRequestBody(body);

			// The id comes from the description at send time, and a null description throws here.
			body.Add("id", Description.Id);
		}

        public override string UrlPostfix => "/api/Login/LoginPlayer";
    }
}
