using System.Collections.Generic;
using UnityEngine.Networking;

namespace RequestFramework.Http
{
	/// <summary>
	/// An HTTP POST of a raw body with its content type and the given headers.
	/// </summary>
	public class HttpPostRequest : HttpGetRequest
	{
		public byte[] Body { get; private set; }
		public string ContentType { get; private set; }

		public HttpPostRequest(string url, IDictionary<string, string> headers, byte[] body, string contentType) : base(url, headers)
		{
			Body = body;
			ContentType = contentType;
		}

		protected virtual string Method => "POST";

		protected override UnityWebRequest CreateWebRequest()
		{
			var upload = new UploadHandlerRaw(Body) { contentType = ContentType };
			return new UnityWebRequest(Url, Method, new DownloadHandlerBuffer(), upload);
		}
	}
}
