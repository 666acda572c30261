using System.Collections.Generic;

namespace RequestFramework.Http
{
	/// <summary>
	/// The same as HttpPostRequest, sent as PUT.
	/// </summary>
	public class HttpPutRequest : HttpPostRequest
	{
		public HttpPutRequest(string url, IDictionary<string, string> headers, byte[] body, string contentType) : base(url, headers, body, contentType)
		{
		}

		protected override string Method => "PUT";
	}
}
