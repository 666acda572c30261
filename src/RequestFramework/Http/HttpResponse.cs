using System.Collections.Generic;
using System.Text;

namespace RequestFramework.Http
{
	/// <summary>
	/// What an HTTP request got back: the status code, and on success the headers and body
	/// (null after an error).
	/// </summary>
	public class HttpResponse
	{
		public long Status { get; private set; }
		public IDictionary<string, string> Headers { get; private set; }
		public byte[] Data { get; private set; }

		public string Text => Data != null ? Encoding.UTF8.GetString(Data) : null;

		public HttpResponse(long status, IDictionary<string, string> headers, byte[] data)
		{
			Status = status;
			Headers = headers;
			Data = data;
		}
	}
}
