/*
 * Describes an HTTP request by URL and headers, and starts it through UnityWebRequest, returning
 * the async operation so the caller can poll or yield on it.
 */
using System.Collections.Generic;

using UnityEngine.Networking;

namespace RequestFramework.Http
{
	public interface IHttpRequest
	{
		string Url { get; }
		IDictionary<string, string> Headers { get; }

		UnityWebRequestAsyncOperation SendWebRequest();
	}
}
