using System.Collections.Generic;
using UnityEngine.Networking;

namespace RequestFramework.Http
{
	/// <summary>
	/// An HTTP GET to a URL with the given headers, sent through UnityWebRequest.
	/// </summary>
	public class HttpGetRequest : IHttpRequest
	{
		public string Url { get; private set; }
		public IDictionary<string, string> Headers { get; private set; }

		public HttpGetRequest(string url, IDictionary<string, string> headers)
		{
			Url = url;
			// Copied, as callers hand in pooled dictionaries.
			Headers = new Dictionary<string, string>(headers);
		}

		protected virtual UnityWebRequest CreateWebRequest()
		{
			return UnityWebRequest.Get(Url);
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var webRequest = CreateWebRequest();
			foreach (var header in Headers)
			{
				// A header without a value (no login token yet) is left out.
				if (header.Value != null)
				{
					webRequest.SetRequestHeader(header.Key, header.Value);
				}
			}
			return webRequest.SendWebRequest();
		}
	}
}
