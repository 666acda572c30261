/*
 * Base class for POST requests that need a logged-in session: after the base headers it adds the
 * login token currently held by MultiplayerManager.
 */
using RequestFramework.Http;
using RequestFramework.Requests;
using System.Collections.Generic;

namespace CYVATRA.Multiplayer.Requests
{
	public abstract class AbstractSessionedHttpPostRequest : AbstractHttpPostRequest
	{
		public AbstractSessionedHttpPostRequest() { }

		protected override void GetRequestHeaders(IDictionary<string, string> headers)
		{
			base.GetRequestHeaders(headers);

			headers.Add(LoginTokenHeader, MultiplayerManager.LoginToken);
		}
	}
}
