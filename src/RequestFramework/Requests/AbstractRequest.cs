/*
 * Base class for the request lifecycle. Request sets the request to pending, raises OnStarted,
 * runs PerformRequest, then runs any queued child requests. It then sets progress to 1 and raises
 * OnFailed or OnSucceeded, depending on whether an error string was set.
 */
using System.Collections;
using System.Collections.Generic;
using elbeRo.General;
using UnityEngine;

namespace RequestFramework.Requests
{
	public abstract class AbstractRequest : IRequest, System.IDisposable
	{
		/// <summary>
		/// Shared read-only-by-convention instances. Writing into them would affect every user.
		/// </summary>
		public static readonly IDictionary<string, object> EmptyBody = new Dictionary<string, object>();
		public static readonly IDictionary<string, string> EmptyHeader = new Dictionary<string, string>();

		#region Events
		public event RequestCallback OnStarted;
		public event RequestCallback OnSucceeded;
		public event RequestCallback OnFailed;
		#endregion

		public RequestStatus Status { get; protected set; }
		public virtual string StatusMessage { get; protected set; }

		public virtual string Error { get; protected set; }
		public bool HasError => !string.IsNullOrEmpty(Error);

		/// <summary>
		/// A request counts as done only once its status has left Pending and its child stack is
		/// empty.
		/// </summary>
		public bool IsDone => Status != RequestStatus.Pending && childRequests.Count == 0;
		public bool IsPending => Status == RequestStatus.Pending;
		public virtual float Progress { get; protected set; }

		/// <summary>
		/// Child requests queued by ContinueWith are popped last-in, first-out.
		/// </summary>
		Stack<IRequest> childRequests;

		protected AbstractRequest()
		{
			// The events start as no-op delegates so they can be invoked without null checks,
			// until Dispose sets them to null.
			OnStarted = delegate(IRequest request)
			{
			};
			OnSucceeded = delegate(IRequest request)
			{
			};
			OnFailed = delegate(IRequest request)
			{
			};

			childRequests = new Stack<IRequest>();
		}

		public virtual IEnumerator Request()
		{
			Progress = 0f;
			Status = RequestStatus.Pending;

			OnStarted(this);
			
			yield return PerformRequest();

			// This is never null after the constructor, so children always run here, even when the
			// parent failed.
			if (childRequests != null)
			{
				yield return RunChildRequests();
			}
			
			Progress = 1f;

			// Failure is based on the error string, so FinishWithError with an empty message still
			// raises OnSucceeded.
			if (HasError)
			{
				OnFailed(this);
			}
			else
			{
				OnSucceeded(this);
			}
		}

		protected virtual IEnumerator PerformRequest()
		{
			StartRequest();
            // This waits until some other code moves Status off Pending, and subclasses finish
            // through FinishWithMessage or FinishWithError.
            while (Status == RequestStatus.Pending)
            {
                yield return null;
            }

			yield break;
		}

		/// <summary>
		/// Children run in reverse order of adding: after A.ContinueWith(B) and then
		/// A.ContinueWith(C), C runs before B.
		/// </summary>
		public IRequest ContinueWith(IRequest request)
		{
			childRequests.Push(request);

			return request;
		}

		/// <summary>
		/// Popping removes each child, so a second run of Request finds none left.
		/// </summary>
		IEnumerator RunChildRequests()
		{
			if (childRequests != null && childRequests.Count > 0)
			{
				do
				{
					IRequest childJob = childRequests.Pop();
					yield return childJob.Request();
				}
				while (childRequests.Count > 0);
				yield break;
			}
			yield break;
		}
		#region Callbacks
		/// <summary>
		/// This clears state and sets Status to None but leaves the child stack untouched.
		/// </summary>
		public virtual void Reset()
		{
			StatusMessage = null;
			Error = null;
			Status = RequestStatus.None;
			Progress = 0f;
		}

		/// <summary>
		/// After Dispose the events are null, so calling Request again throws when it raises
		/// OnStarted.
		/// </summary>
		public virtual void Dispose()
		{
			OnStarted = null;
			OnSucceeded = null;
			OnFailed = null;
		}
		#endregion
		#region Finish
		protected void FinishWithMessage(string message)
		{
			StatusMessage = message;
			Status = RequestStatus.Success;

			UnityEngine.Debug.Log(message);
		}

		protected void FinishWithError(string error)
		{
			StatusMessage = null;
			Error = error;
			Status = RequestStatus.Failed;

			UnityEngine.Debug.LogError(error);
		}
		#endregion
		protected abstract void StartRequest();
	}
}
