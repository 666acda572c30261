/*
 * Builds a GET to ServerURL plus UrlPostfix. Headers are collected through GetRequestHeaders into
 * a pooled dictionary, and no body is sent.
 */
using CYVATRA.Multiplayer.Utilities;
using RequestFramework.Http;

namespace RequestFramework.Requests
{
	public abstract class AbstractHttpGetRequest : AbstractHttpRequest
	{
		public AbstractHttpGetRequest() { }

		protected override IHttpRequest CreateHttpRequest()
		{
			var headers = elbeRo.Pooling.CachedDictionary<string, string>.Get();

			GetRequestHeaders(headers);

			var requestInstance = new HttpGetRequest(Settings.ServerURL + UrlPostfix, headers);

			return requestInstance;
		}
	}
}
