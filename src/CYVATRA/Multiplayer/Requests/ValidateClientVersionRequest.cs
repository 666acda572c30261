/*
 * GET whose URL path ends with the running application's version string. It has no body and no
 * login token header.
 */
using RequestFramework.Requests;
using UnityEngine.Networking;

namespace CYVATRA.Multiplayer.Requests
{
	public sealed class ValidateClientVersionRequest : AbstractHttpGetRequest
	{
		public ValidateClientVersionRequest() : base()
		{

		}

		public override string UrlPostfix => "/api/SeverConfiguration/" + UnityEngine.Application.version;
	}
}
