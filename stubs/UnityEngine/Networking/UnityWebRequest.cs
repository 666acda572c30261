// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest with its upload/download handlers: the
// request is made for real with one shared HttpClient on a background task; isDone turns true when
// that task ends (as in Unity, not before the frame after the send), and the response (code, headers, body, error) is read as in Unity.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> responseHeaders;
        private CancellationTokenSource cancel;
        private Task task;
        private bool aborted;
        private int sentFrame;

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 waits as long as it takes.</summary>
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public bool isDone { get { return task != null && task.IsCompleted && Time.frameCount > sentFrame; } }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

        public Dictionary<string, string> GetResponseHeaders() { return responseHeaders; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call sends nothing and just returns a new operation on the same request;
            // Unity instead throws when a request that was already sent is sent again.
            if (task == null)
            {
                cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
                sentFrame = Time.frameCount;
                task = Task.Run(Transfer);
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        public void Abort()
        {
            if (cancel == null || isDone) return;
            aborted = true;
            cancel.Cancel();
        }

        public void Dispose()
        {
            Abort();
            if (uploadHandler != null) uploadHandler.Dispose();
            if (downloadHandler != null) downloadHandler.Dispose();
        }

        private async Task Transfer()
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url))
                {
                    byte[] body = uploadHandler != null ? uploadHandler.data : null;
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        if (!string.IsNullOrEmpty(uploadHandler.contentType))
                            message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (var header in requestHeaders)
                    {
                        if (message.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                        if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                        message.Content.Headers.Remove(header.Key);
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    using (var response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                    {
                        byte[] data = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var header in response.Headers) headers[header.Key] = string.Join(", ", header.Value);
                        foreach (var header in response.Content.Headers) headers[header.Key] = string.Join(", ", header.Value);
                        responseHeaders = headers;
                        responseCode = (long)response.StatusCode;
                        if (downloadHandler != null) downloadHandler.Receive(data);
                        if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                isNetworkError = true;
                error = timeout > 0 && !aborted ? "Request timeout" : "Request aborted";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest) { this.webRequest = webRequest; }

        public UnityWebRequest webRequest { get; private set; }

        internal override bool ExternallyDone() { return webRequest != null && webRequest.isDone; }
    }

    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
            contentType = "application/octet-stream";
        }
    }

    public abstract class DownloadHandler : IDisposable
    {
        public byte[] data { get; private set; }
        public string text { get { return data != null ? Encoding.UTF8.GetString(data) : ""; } }
        internal void Receive(byte[] bytes) { data = bytes; }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
