/*
 * Builds a POST whose JSON body is gathered from GetRequestBody into a pooled dictionary. It
 * serializes that body to UTF-8 bytes, collects headers the same way, and targets ServerURL plus
 * UrlPostfix.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using CYVATRA.Multiplayer.Utilities;
using Newtonsoft.Json;
using RequestFramework.Http;

namespace RequestFramework.Requests
{
	public abstract class AbstractHttpPostRequest : AbstractHttpRequest
	{
		public AbstractHttpPostRequest() { }

		protected override IHttpRequest CreateHttpRequest()
		{
			var body = elbeRo.Pooling.CachedDictionary<string, object>.Get();

			GetRequestBody(body);

			// The body must be serialized before Dispose, because the pooled dictionary is not
			// read after that point.
			string bodyJson = JsonConvert.SerializeObject(body);

			body.Dispose();
			var bodyRaw = Encoding.UTF8.GetBytes(bodyJson);

			var headers = elbeRo.Pooling.CachedDictionary<string, string>.Get();

			GetRequestHeaders(headers);

			var requestInstance = new HttpPostRequest(Settings.ServerURL + UrlPostfix, headers, bodyRaw, "application/json");

			// The headers are disposed as soon as the request object is built, so HttpPostRequest
			// must not read them later.
			headers.Dispose();
			return requestInstance;
		}

		/// <summary>
		/// Adds nothing by default. Overrides call base first and then add their own keys.
		/// </summary>
		protected virtual void GetRequestBody(IDictionary<string, object> body)
		{

		}
	}
}
