/*
 * A request runs as a coroutine through the IEnumerator from Request(), and reports its state as
 * None, Pending, Success or Failed, with a status message, an error text and progress from 0 to 1.
 * ContinueWith links another request to this one, and RequestCallback passes a request back to a
 * listener.
 */
using System;
using System.Collections;

namespace RequestFramework.Requests
{
	public delegate void RequestCallback(IRequest request);

	public enum RequestStatus
	{
		None,
		Pending,
		Success,
		Failed,
	}

	public interface IRequest : IDisposable
	{
		RequestStatus Status { get; }
		string StatusMessage { get; }
		string Error { get; }

		bool IsDone { get; }
		bool IsPending { get; }
		bool HasError { get; }

		/// <summary> Progress from 0.0 to 1.0 </summary>
		float Progress { get; }

		IEnumerator Request();

		IRequest ContinueWith(IRequest request);

		void Reset();
	}
}
