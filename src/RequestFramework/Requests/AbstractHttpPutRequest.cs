/*
 * Builds a PUT the same way the POST base does. A JSON body is gathered from GetRequestBody,
 * serialized to UTF-8, and sent with pooled headers to ServerURL plus UrlPostfix.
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
	public abstract class AbstractHttpPutRequest : AbstractHttpRequest
	{
		public AbstractHttpPutRequest() { }

		protected override IHttpRequest CreateHttpRequest()
		{
			var body = elbeRo.Pooling.CachedDictionary<string, object>.Get();

			GetRequestBody(body);

			// The body is serialized before the pooled dictionary is disposed, since it is not
			// read afterward.
			string bodyJson = JsonConvert.SerializeObject(body);

			body.Dispose();
			var bodyRaw = Encoding.UTF8.GetBytes(bodyJson);

			var headers = elbeRo.Pooling.CachedDictionary<string, string>.Get();

			GetRequestHeaders(headers);

			var requestInstance = new HttpPutRequest(Settings.ServerURL + UrlPostfix, headers, bodyRaw, "application/json");
			// Headers are released right after HttpPutRequest is built.
			headers.Dispose();

			return requestInstance;
		}

		/// <summary>
		/// No fields by default. Overrides call base first, then add their keys.
		/// </summary>
		protected virtual void GetRequestBody(IDictionary<string, object> body)
		{

		}
	}
}
