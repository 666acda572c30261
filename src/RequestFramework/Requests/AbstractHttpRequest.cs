/*
 * Base class for HTTP requests. It builds a request through the subclass's CreateHttpRequest,
 * sends it, and polls one frame at a time until it completes. It then stores an HttpResponse and
 * sets the status through FinishWithMessage or FinishWithError.
 */
using System.Collections;
using System.Collections.Generic;
using RequestFramework.Http;
using UnityEngine;
using UnityEngine.Networking;

namespace RequestFramework.Requests
{
	public abstract class AbstractHttpRequest : AbstractRequest
	{
		public HttpResponse Response { get; private set; }

		/// <summary>
		/// Header name under which the sessioned requests send the login token.
		/// </summary>
		public readonly string LoginTokenHeader = "Login-Token";

		public AbstractHttpRequest() : base() { }

		protected virtual void GetRequestHeaders(IDictionary<string, string> headers)
		{

		}

		protected abstract IHttpRequest CreateHttpRequest();

		/// <summary>
		/// Left empty because PerformRequest is overridden here and never calls it.
		/// </summary>
		protected override void StartRequest()
		{
		}

		/// <summary>
		/// Replaces the base polling loop. A network or HTTP error takes the error path, and
		/// anything else takes the success path, which then decides whether Request raises OnFailed
		/// or OnSucceeded.
		/// </summary>
		protected override IEnumerator PerformRequest()
		{
			var httpRequest = CreateHttpRequest();
			var asyncOperation = httpRequest.SendWebRequest();
			Debug.Log("Starting " + GetType().Name + " (" + httpRequest.Url + ")");

			while (!asyncOperation.isDone)
			{
				yield return null;
			}
			
			if (asyncOperation.webRequest.isNetworkError || asyncOperation.webRequest.isHttpError)
			{
				HandleWebRequestError(asyncOperation.webRequest);
			}
			else
			{
				HandleWebRequestSuccess(asyncOperation.webRequest);
			}
		}

		abstract public string UrlPostfix { get; }

		private void HandleWebRequestSuccess(UnityWebRequest unityWebRequest)
		{
			var status = unityWebRequest.responseCode;
			// Response headers are copied into a new dictionary that this response owns.
			var headers = new Dictionary<string, string>(unityWebRequest.GetResponseHeaders());
			var data = unityWebRequest.downloadHandler.data;

			Response = new HttpResponse(status, headers, data);

			FinishWithMessage(GetType().Name + " returned: " + unityWebRequest.responseCode + " - " + unityWebRequest.downloadHandler.text);
		}

		private void HandleWebRequestError(UnityWebRequest unityWebRequest)
		{
			var status = unityWebRequest.responseCode;

			// On error only the status code is kept, and the headers and data are null.
			Response = new HttpResponse(status, null, null);

			// The error text includes the type name, response code, body text and Unity's error
			// string, so HasError becomes true.
			FinishWithError(GetType().Name + " returned: " + unityWebRequest.responseCode + " - " + unityWebRequest.downloadHandler.text + " (" + unityWebRequest.error + ")");
		}
	}
}
