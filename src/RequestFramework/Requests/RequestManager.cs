using elbeRo.General;
using System;

namespace RequestFramework.Requests
{
    /// <summary>
    /// Runs a request's Request enumerator on an elbeRo coroutine and invokes an optional callback
    /// when that job completes.
    /// </summary>
    public static class RequestManager
    {
        public static void SendRequest(IRequest request, Action<IRequest> onCompleted = null)
        {
            var requestCoroutine = Coroutine.Create(request.Request(), false, null);
            // The callback runs even when the job was killed, because wasKilled is ignored, so
            // callers should check the request's Status or HasError.
            requestCoroutine.OnJobComplete += (wasKilled) =>
            {
                if (onCompleted != null)
                {
                    onCompleted(request);
                }
            };
            requestCoroutine.Start();
        }

        /// <summary>
        /// This generic overload hands the request back typed as T, so callers can read the
        /// subclass's Response without a cast.
        /// </summary>
        public static void SendRequest<T>(T request, Action<T> onFinished = null) where T : IRequest
        {
            var requestCoroutine = Coroutine.Create(request.Request(), false, null);
            requestCoroutine.OnJobComplete += (wasKilled) =>
            {
                if (onFinished != null)
                {
                    onFinished(request);
                }
            };
            requestCoroutine.Start();
        }
    }
}
